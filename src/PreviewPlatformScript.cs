/*
 * Starts the preview platform 10 units below its placed position and eases it back when
 * showPreview is set, closing 20% of the gap per physics step on the way in and 3% on the way out.
 */
using UnityEngine;

public class PreviewPlatformScript : MonoBehaviour
{
    public bool showPreview = false;
    Vector3 origLocation;

    // Start is called before the first frame update
    void Start()
    {
        origLocation = transform.position;
        transform.position = origLocation + new Vector3(0, -10, 0);
    }

    void FixedUpdate()
    {
        if (showPreview) transform.position = Vector3.Lerp(transform.position, origLocation, .2f);
        else transform.position = Vector3.Lerp(transform.position, origLocation + new Vector3(0, -10, 0), .03f);
    }
}
