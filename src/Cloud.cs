/*
 * Moves the cloud toward -Z, faster when its Z scale is larger, and jumps it 24 units forward once
 * it passes -12.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.position += new Vector3(0, 0, (-transform.localScale.z / 60f) * Time.deltaTime);

        if (transform.position.z < -12f)
        {
            transform.position += new Vector3(0, 0, 24f);
        }
    }
}
