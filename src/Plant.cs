/*
 * Plant type asset holding growth minutes and one mesh prefab per stage.
 */
using UnityEngine;

[CreateAssetMenu()]
public class Plant : ScriptableObject
{
    public float minutesForFullGrowth;

    public GameObject[] growthStagesMeshes;
}
