/*
 * Spins the object one degree about local Z each physics step.
 */
using UnityEngine;

public class SpiningPreview : MonoBehaviour
{
    void FixedUpdate()
    {
        transform.Rotate(new Vector3(0, 0, 1));
    }
}
