/*
 * Grows one placed plant through its growth-stage meshes by wall-clock time. Init sets the
 * planting time and builds a table of stage start times spread evenly over the plant's full growth
 * time. The manager calls tick, which picks the latest stage whose start has passed. When that
 * stage changes, tick swaps the mesh, collider and materials, plays a sound and particles, and
 * restarts a short Z-scale wobble that FixedUpdate drives from the curve.
 */
using UnityEngine;

public class GrowablePlant : MonoBehaviour
{

    public GrowablePlantProperties plantProperties;

    /// <summary>
    /// Start time of each stage in milliseconds on the DateTime tick clock, one entry per stage
    /// mesh.
    /// </summary>
    long[] stageTimesMills;

    /// <summary>
    /// Planting time in milliseconds; a loaded plant replaces it with its saved time.
    /// </summary>
    long plantTimeMills = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;

    private Vector3 origScale;
    private float timeSinceGrow = 1f;

    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public MeshCollider meshCollider;

    public void Init(Plant plant, Material[] materials, long plantTime)
    {
        // A positive time marks a plant restored from a save; new plants pass -1, keep the
        // construction-time default and already have their scale set by the caller.
        if (plantTime > 0)
        {
            plantTimeMills = plantTime;
            transform.localScale = new Vector3(100, 100, 100);
        }


            plantProperties = new GrowablePlantProperties(plant, materials);

        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();
        meshCollider = GetComponent<MeshCollider>();

        meshRenderer.materials = plantProperties.materials;

        stageTimesMills = new long[plantProperties.plant.growthStagesMeshes.Length];

        // Stages are spaced evenly from planting to full growth: 10 minutes with 4 stages gives
        // 600000 / 3 = 200000 ms, so the stages start at +0, +200000, +400000 and +600000.
        long stageDurationMills = (long)(((plantProperties.plant.minutesForFullGrowth * 60f) * 1000) / (stageTimesMills.Length - 1));

        for(int i = 0; i < stageTimesMills.Length; i++)
        {
            stageTimesMills[i] = plantTimeMills + stageDurationMills * i;
        }

        // Captured after the load branch so the wobble oscillates around the 100 scale.
        origScale = transform.localScale;
    }

    public long getPlantedAtTime()
    {
        return plantTimeMills;
    }

    public void setPlantedTime(long time)
    {
        plantTimeMills = time;
    }

    private void FixedUpdate()
    {
        timeSinceGrow += Time.deltaTime;

        // updateMesh resets timeSinceGrow to 1, so the wobble lasts one second and samples the
        // curve from 0 to 1.
        if( timeSinceGrow < 2)
        {
            transform.localScale = origScale + new Vector3(0, 0, curve.Evaluate(timeSinceGrow - 1) * ( Mathf.Sin(Time.realtimeSinceStartup * 20f) * 30f));
        }
    }

    public AnimationCurve curve;

    public void tick()
    {
        int properStage = getProperStage();

        // currentStage starts at -1, so the first tick after a load jumps straight to the stage
        // that the elapsed time calls for.
        if (currentStage != properStage)
        {
            currentStage = properStage;
            updateMesh(currentStage);
        }
    }

    private int currentStage = -1;

    private int getProperStage()
    {
        long currTime = currentTimeMills();

        // Scanning from the last stage backward makes the latest started stage win; -1 means the
        // clock is still earlier than the planting time.
        for (int i = stageTimesMills.Length - 1; i >= 0; i--)
        {
            if(currTime >= stageTimesMills[i])
            {
                return i;
            }
        }
        return -1;
    }

    public GameObject growParticlePrefab;
    public GameObject growSoundPrefab;

    private void updateMesh(int stage)
    {

        // The stage prefab is instantiated only so its mesh can be read, and it is destroyed
        // below.
        GameObject objectMesh = Instantiate(plantProperties.plant.growthStagesMeshes[stage]);

        meshFilter.mesh = objectMesh.GetComponent<MeshFilter>().sharedMesh;

        // Nulling and then reassigning makes the MeshCollider rebuild from the new mesh.
        meshCollider.sharedMesh = null;

        meshCollider.sharedMesh = meshFilter.mesh;

        Instantiate(growSoundPrefab, transform.position, new Quaternion());

        Destroy(objectMesh);

        meshRenderer.materials = plantProperties.materials;
        Instantiate(growParticlePrefab, this.transform);

        timeSinceGrow = 1f;
    }

    private long currentTimeMills()
    {
        // Uses wall-clock time, so growth carries on between sessions once the saved planting time
        // is restored.
        return System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
    }
}
