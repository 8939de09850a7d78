/*
 * Sways the object about its X axis by Perlin noise sampled at its starting X and Y, with a time
 * factor that grows slowly.
 */
using UnityEngine;

public class BendAndSway : MonoBehaviour
{
    public Quaternion origRotation;

    float speedDemp = 20f;
    float depthMult = 5f;

    float posX;
    float posY;

    // Start is called before the first frame update
    void Start()
    {
        posX = transform.position.x;
        posY = transform.position.y;
        origRotation = transform.rotation;
    }

    private void FixedUpdate()
    {
        float speed = Time.realtimeSinceStartup / speedDemp;
        // The noise is centred by subtracting .5 and scaled by 5, giving roughly ±2.5 degrees of
        // tilt; an object at x=0, y=0 always samples the same point and never moves.
        float depth = (Mathf.PerlinNoise(posX * speed, posY * speed) - .5f) * depthMult;
        transform.rotation = origRotation * Quaternion.Euler(depth, 0, 0);
    }
}
