/*
 * Holds a plant type and its material list for a hotbar slot or a placed plant. The cycle and
 * colour methods look up the scene's GrowablePlantsManager, change this object, and then ask the
 * manager to refresh the preview from the active slot's properties.
 */
using UnityEngine;

[CreateAssetMenu()]
public class GrowablePlantProperties : ScriptableObject
{
    public Plant plant;

    public Material[] materials;

    private GrowablePlantsManager manager;

    public GrowablePlantProperties(Plant newPlant, Material[] newMaterials)
    {
        plant = newPlant;
        materials = newMaterials;
    }

    private void findManager()
    {
        manager = FindObjectOfType<GrowablePlantsManager>();
    }

    public void copyProperty( GrowablePlantProperties toCopy)
    {
        // The plant asset itself is shared, not copied.
        plant = toCopy.plant;
        // Copies the array, so later colour edits affect this object only.
        materials = (Material[])toCopy.materials.Clone();
    }

    public void nextPlant()
    {
        findManager();

        // The plant is found by name; if it is missing, -1 makes nextPlant land on the first plant
        // and previousPlant on the last.
        int currPlantIndex = findIndexOfPlant(this.plant);

        currPlantIndex++;
        // Wraps past the end: with 3 plants, index 2 becomes 3 and resets to 0.
        if(currPlantIndex > manager.allPlantFiles.Count - 1)
        {
            currPlantIndex = 0;
        }

        plant = manager.allPlantFiles[currPlantIndex];

        manager.updatePreviewMesh();
    }

    public void previousPlant()
    {
        findManager();

        int currPlantIndex = findIndexOfPlant(this.plant);

        currPlantIndex--;
        if (currPlantIndex < 0)
        {
            currPlantIndex = manager.allPlantFiles.Count - 1;
        }

        plant = manager.allPlantFiles[currPlantIndex];

        manager.updatePreviewMesh();
    }

    public void updateColor1(Material material)
    {
        findManager();

        // Colour 1 is the first material and colour 2 the second, so the array needs at least two
        // entries.
        materials[0] = material;

        manager.updatePreviewMesh();
    }

    public void updateColor2(Material material)
    {
        findManager();

        materials[1] = material;

        manager.updatePreviewMesh();
    }

    private int findIndexOfPlant(Plant plant)
    {
        int index = 0;

        foreach(Plant thisPlant in manager.allPlantFiles)
        {
            if (thisPlant.name.Equals(plant.name))
            {
                return index;
            }

            index++;
        }

        return -1;
    }
}
