/*
 * Destroys its object once it has existed for secondstillDestroy seconds of scaled game time.
 */
using UnityEngine;

public class TimedRemoval : MonoBehaviour
{
    public float secondstillDestroy = 3f;
    float timeAlive;

    // Update is called once per frame
    void Update()
    {
        timeAlive += Time.deltaTime;

        if(timeAlive >= secondstillDestroy)
        {
            Destroy(this.gameObject);
        }
    }
}
