/*
 * Turns the sun and moon rig and recolours the light, ambient light, sky atmosphere, shadows and
 * stars from gradients sampled at the day fraction in SystemSettings. The work runs once at start
 * and afterwards only when that time changes.
 */
using UnityEngine;

public class SunMoonScript : MonoBehaviour
{
    public Light light;
    public Transform sun;
    public Transform moon;

    public Gradient lightColor;
    public Gradient ambientLightColor;
    public Gradient shadowInstensity;
    public Gradient atmosphereIntensity;

    public Gradient starColor;
    public Material starMaterial;

    public Material skyMaterial;

    float lastTime;

    SystemSettings system;

    // Start is called before the first frame update
    void Start()
    {
        system = FindObjectOfType<SystemSettings>();
        lastTime = system.currentTime;
        updateTimeObjects(lastTime);
    }

    void FixedUpdate()
    {
        float currTime = system.currentTime;
        if (currTime != lastTime)
        {
            updateTimeObjects(currTime);
            lastTime = currTime;
        }
    }

    private void updateTimeObjects(float time)
    {
        // The day fraction maps to a full turn, so 0.5 gives -180 degrees about X.
        transform.localRotation = Quaternion.Euler(new Vector3(-time * 360, 0, 0));

        // This reads system.currentTime rather than the argument; below .25 or above .75 the light
        // aims at the sun transform, otherwise at the moon.
        if (system.currentTime < .25 || system.currentTime > .75) light.gameObject.transform.LookAt(sun);
        else light.gameObject.transform.LookAt(moon);

        // Each gradient's grayscale turns a colour into a single value for that time.
        skyMaterial.SetFloat("_AtmosphereThickness", atmosphereIntensity.Evaluate(time).grayscale);

        light.color = lightColor.Evaluate(time);
        RenderSettings.ambientLight = ambientLightColor.Evaluate(time);
        float starATime = starColor.Evaluate(time).grayscale;
        light.shadowStrength = shadowInstensity.Evaluate(time).grayscale;
        starMaterial.color = new Color(1, 1, 1, starATime);
    }
}
