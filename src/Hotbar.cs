/*
 * Starts the hotbar 300 units below its placed position and eases it back when showHotbar is set,
 * closing 20% of the gap per physics step on the way in and 8% on the way out.
 */
using UnityEngine;

public class Hotbar : MonoBehaviour
{
    public bool showHotbar = false;
    Vector3 origLocation;

    // Start is called before the first frame update
    void Start()
    {
        
        origLocation = transform.position;
        transform.position = origLocation + new Vector3(0, -300, 0);
    }

    void FixedUpdate()
    {
        if (showHotbar) transform.position = Vector3.Lerp(transform.position, origLocation, .2f);
        else transform.position = Vector3.Lerp(transform.position, origLocation + new Vector3(0, -300, 0), .08f);
    }

}
