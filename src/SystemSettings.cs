/*
 * Drives the day clock and the frame-rate cap. Each frame currentTime becomes the fraction of the
 * day given by the local clock unless overrideTime is set. With override and quick time both set,
 * it instead advances by simulationRate per frame, and it is then wrapped into 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemSettings : MonoBehaviour
{
    public float currentTime;
    public float simulationRate = .001f;

    public bool overrideTime;
    public bool simulateQuickTime;

    [SerializeField]
    public int targetFrameRate = 20;

    public RawImage fpsImg;

    private void Start()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = targetFrameRate;
    }


    /// <summary>
    /// Cycles the cap 60 to 40 to 20 and back to 60; any other value goes to 60.
    /// </summary>
    public void swapFpsLimit()
    {
        if (targetFrameRate == 60)
        {
            targetFrameRate = 40;
            fpsImg.color = Color.yellow;
        }
        else if (targetFrameRate == 40)
        {
            targetFrameRate = 20;
            fpsImg.color = Color.red;
        } else
        {
            targetFrameRate = 60;
            fpsImg.color = Color.green;
        }

        Application.targetFrameRate = targetFrameRate;
    }

    private void Update()
    {
        System.DateTime time = System.DateTime.Now;

        if(!overrideTime)
        {
            // 14:30 gives 870 minutes, and 870 / 1440 is about 0.604.
            currentTime = time.Minute + (time.Hour * 60);
            currentTime = currentTime / 1440;
        }
        

        if (simulateQuickTime && overrideTime)
        {
            // The step is per frame, so at .001 and 20 fps a day passes in 50 seconds.
            currentTime += simulationRate;
        }

        // A single add or subtract wraps the value back into 0..1.
        if(currentTime >= 1)
        {
            currentTime--;
        }

        if (currentTime < 0)
        {
            currentTime++;
        }
    }
}
