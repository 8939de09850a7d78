/*
 * Runs the garden. It loads plant types from Resources, restores hotbar slot properties and placed
 * plants through SaveScript, and ticks every placed plant at a fixed interval. In PLANT mode a
 * left click plants on PlantableGround, and in ERASE mode it removes a GrowablePlant. It saves
 * slot properties and plants on a timer and tracks the game mode and the active slot. It keeps the
 * spinning preview and the slot renderers showing each slot's final-stage mesh and materials, with
 * the slot count fixed at five in the save and render loops.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrowablePlantsManager : MonoBehaviour
{
    public GameObject growablePlantPrefab;
    public GameObject plantDestroyParticlePrefab;

    /// <summary>
    /// Start appends the Resources plants to whatever the Inspector already holds; the edit panel
    /// cycles through this list by index.
    /// </summary>
    public List<Plant> allPlantFiles;

    /// <summary>
    /// A value of .1 minutes means a save every 6 seconds.
    /// </summary>
    [Header("Save/Load")]
    public float minutesBetweenSaves = .1f;

    public float tickDurationSeconds;

    /// <summary>
    /// Placed plants, which are ticked and saved from this list; erasing removes an entry before
    /// destroying its object, so later ticks skip it.
    /// </summary>
    public List<GameObject> plants;
    
    public GameObject PlantSoundPrefab;
    public GameObject DestroySoundPrefab;
    
    
    public enum Gamemode{EDIT,ERASE,PLANT,IDLE};

    public GrowablePlantProperties defaultProperty;

    /// <summary>
    /// Clicks neither plant nor erase until the mode leaves IDLE.
    /// </summary>
    private Gamemode gameMode = Gamemode.IDLE;

    private float secondsSinceLastTick;

    /// <summary>
    /// Null until a slot is chosen; planting and the preview refresh read from it.
    /// </summary>
    public HotbarSlot activeSlot = null;
    
    public SlotRenderer[] slotRenderers;
    /// <summary>
    /// Expected to hold five slots whose indices line up with slotRenderers and with each slot's
    /// number.
    /// </summary>
    public HotbarSlot[] hotbarSlots;

    public UIController uiController;

    private SpiningPreview previewModel;

    // Start is called before the first frame update
    void Start()
    {
        plants = new List<GameObject>();

        previewModel = FindObjectOfType<SpiningPreview>();

        // Starting at the full interval makes the first FixedUpdate tick at once, so loaded plants
        // show their stage immediately.
        secondsSinceLastTick = tickDurationSeconds;

        Plant[] allPlants = Resources.LoadAll<Plant>("Plants/");

        foreach(Plant plant in allPlants)
        {
            allPlantFiles.Add(plant);
        }

        LoadProperties();
        LoadPlants();
    }

    private void FixedUpdate()
    {


        secondsSinceLastTick += Time.deltaTime;

        if (secondsSinceLastTick > tickDurationSeconds)
        {
            // Reset to zero rather than reduced, so any overshoot past the interval is dropped.
            secondsSinceLastTick = 0f;

            foreach (GameObject plant in plants)
            {
                plant.GetComponent<GrowablePlant>().tick();
            }
        }
    }

    float timeSinceLastSave;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {


            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;


            Physics.Raycast(ray, out hit);

            if (hit.rigidbody != null && hit.rigidbody.gameObject.tag == "PlantableGround" && gameMode == Gamemode.PLANT && activeSlot != null)
            {
                // The slot's properties are cloned with Instantiate before planting, so the plant
                // does not receive the slot's own object.
                GrowablePlantProperties thisproperty = Instantiate(activeSlot.plantProperties);
                    createGrowablePlant(hit.point, thisproperty);
            }

            if (hit.rigidbody != null && hit.rigidbody.gameObject.tag == "GrowablePlant" && gameMode == Gamemode.ERASE)
            {
                // The burst appears .2 units above the plant's position at a fixed .6 scale.
                GameObject thisParticle = Instantiate(plantDestroyParticlePrefab, hit.rigidbody.transform.position + new Vector3(0f, .2f, 0f), new Quaternion());
                thisParticle.transform.localScale = new Vector3(.6f, .6f, .6f);

                plants.Remove(hit.rigidbody.gameObject);
                Instantiate(DestroySoundPrefab, hit.transform.position, new Quaternion());
                Destroy(hit.rigidbody.gameObject);
            }


        }

        timeSinceLastSave += Time.deltaTime;

        // Properties are saved before plants on the same timer.
        if (timeSinceLastSave > minutesBetweenSaves * 60f)
        {
            timeSinceLastSave = 0;

            SaveProperties();
            SavePlants();
        }
    }

    public void SavePlants()
    {
        SaveScript.SaveAllPlants(plants.ToArray());
    }


    public void LoadPlants()
    {
        // Destroy all plants
        foreach(GameObject plant in plants)
        {
            Destroy(plant);
        }

        // Resetting the list after destroying the objects keeps ticks and saves away from
        // destroyed plants.
        plants = new List<GameObject>();

        LoadPlant[] loadedPlants = SaveScript.LoadAllPlants();

        // A null result leaves the garden empty.
        if (loadedPlants != null)
        {

            foreach (LoadPlant loadPlant in loadedPlants)
            {
                // Restored plants get their saved position, rotation and parent; their saved time
                // is positive, so Init gives them the 100 scale.
                GameObject plant = Instantiate(growablePlantPrefab, loadPlant.position, Quaternion.Euler(loadPlant.rotation), transform);
                plant.GetComponent<GrowablePlant>().Init(loadPlant.plant, loadPlant.materials, loadPlant.plantTime);
                plants.Add(plant);
            }
        }
    }

    public void SaveProperties()
    {
        // Exactly the first five hotbar slots are saved.
        GrowablePlantProperties[] properties = new GrowablePlantProperties[5];
        for (int i = 0; i < 5; i++)
        {
            properties[i] = hotbarSlots[i].plantProperties;
        }

            SaveScript.SaveAllProperties(properties);
    }

    public void LoadProperties()
    {
        GrowablePlantProperties[] loadedProperties = SaveScript.LoadAllProperties();
     
        foreach(HotbarSlot slot in hotbarSlots)
        {
            // Every slot is reset to the defaults first, so slots the save lacks, or saved with a
            // null plant, keep the default plant.
            slot.plantProperties.copyProperty(defaultProperty);
        }

        // A non-empty save must hold at least five entries, read by index.
        if (loadedProperties != null && loadedProperties.Length != 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (loadedProperties[i].plant != null)
                {
                    hotbarSlots[i].plantProperties.copyProperty(loadedProperties[i]);
                }
            }
        }

        updateAllRenderTextures();
    }

    public void updatePreviewMesh()
    {
        // The final growth stage is shown; its prefab is instantiated only to read the mesh and is
        // destroyed below.
        GameObject thisPlant = Instantiate(activeSlot.plantProperties.plant.growthStagesMeshes[activeSlot.plantProperties.plant.growthStagesMeshes.Length - 1]);

        previewModel.GetComponent<MeshFilter>().mesh = thisPlant.GetComponent<MeshFilter>().sharedMesh;
        previewModel.GetComponent<MeshRenderer>().materials = activeSlot.plantProperties.materials;

        // The slot renderer is chosen by the active slot's number, not its array position.
        slotRenderers[activeSlot.number].GetComponentInChildren<MeshFilter>().mesh = thisPlant.GetComponent<MeshFilter>().sharedMesh;
        slotRenderers[activeSlot.number].GetComponentInChildren<MeshRenderer>().materials = activeSlot.plantProperties.materials;

        Destroy(thisPlant);
    }

    private void updateAllRenderTextures()
    {
        for (int i = 0; i < 5; i++)
        {
            // Falls back to the defaults so a slot without a plant still renders.
            if(hotbarSlots[i].plantProperties.plant == null)
            {
                hotbarSlots[i].plantProperties.copyProperty(defaultProperty);
            }

            GameObject thisPlant = Instantiate(hotbarSlots[i].plantProperties.plant.growthStagesMeshes[hotbarSlots[i].plantProperties.plant.growthStagesMeshes.Length - 1]);
            slotRenderers[i].GetComponentInChildren<MeshFilter>().mesh = thisPlant.GetComponent<MeshFilter>().sharedMesh;
            slotRenderers[i].GetComponentInChildren<MeshRenderer>().materials = hotbarSlots[i].plantProperties.materials;
            Destroy(thisPlant);
        }
    }

    private void updateRenderCams()
    {
        foreach(SlotRenderer slotRenderer in slotRenderers)
        {
            slotRenderer.updateRenderCam();
        }
    }

    public void clearPreviewMesh()
    {
        previewModel.GetComponent<MeshFilter>().mesh = null;
    }

    public void changeGameMode(Gamemode newMode)
    {
        updateAllRenderTextures();
        updateRenderCams();

        // The UI is updated with the new mode before gameMode is assigned; EDIT also needs an
        // active slot for the preview.
        uiController.UpdateUIElements(newMode);

        gameMode = newMode;

        if (gameMode == Gamemode.EDIT)
        {
            updatePreviewMesh();
        }
        else
        {
            clearPreviewMesh();
        }
    }

    public Gamemode getGameMode()
    {
        return gameMode;
    }

    public void toggleModeButton()
    {
        // Switches between PLANT and IDLE; leaving EDIT or ERASE always goes to PLANT.
        if (gameMode != Gamemode.PLANT)
        {
            gameMode = Gamemode.PLANT;
            
        } else
        {
            gameMode = Gamemode.IDLE;
        }

        updateAllRenderTextures();
        updateRenderCams();
        uiController.UpdateUIElements(gameMode);
    }

    public void changeActiveSlot(HotbarSlot slot)
    {
        activeSlot = slot;

        // Every HotbarSlot in the scene recolours itself against the new activeSlot.
        foreach(HotbarSlot hotbarSlot in FindObjectsOfType<HotbarSlot>())
        {
            hotbarSlot.slotUpdate();
        }
    }

    public void clearActiveslot()
    {
        activeSlot = null;
        foreach (HotbarSlot hotbarSlot in FindObjectsOfType<HotbarSlot>())
        {
            hotbarSlot.slotUpdate();
        }
    }

    private void createGrowablePlant(Vector3 location, GrowablePlantProperties plantProperties)
    {
        GameObject plant = Instantiate(growablePlantPrefab, location, new Quaternion(), transform);

        // Scale is set before Init, so Init's origScale captures 100.
        plant.transform.localScale = new Vector3(100, 100, 100);
        // The -90 X rotation stands the plant up, and a random Y spin varies its facing.
        plant.transform.Rotate(new Vector3(-90, Random.Range(0, 360), 0));

        // Passing -1 keeps the plant's construction time as its planting time.
        plant.GetComponent<GrowablePlant>().Init(plantProperties.plant, plantProperties.materials, -1);

        Instantiate(PlantSoundPrefab, plant.transform.position, new Quaternion());
        
        plants.Add(plant);
    }
}
