/*
 * Tells child ColorButtons which plant colour they edit; 0 is colour 1.
 */
using UnityEngine;

public class ColorCanvas : MonoBehaviour
{
    public int ColorSlot;
}
