/*
 * Saves plant layouts and colour properties to disk with BinaryFormatter and rebuilds them on
 * load. Saving turns each plant GameObject or property into a SavePlant or SaveProperty that holds
 * only asset names, position, rotation and planting time. SaveObj then writes the array to
 * plants.sav or properties.sav in the persistent data folder. Loading reads the array back through
 * LoadObj, whose binder admits only the listed types. Each stored name is resolved with
 * Resources.Load from the Plants and ColorMaterials folders into LoadPlant objects or new
 * GrowablePlantProperties.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Load-side result for one plant, built by LoadAllPlants from a SavePlant once its names have been
/// resolved back into assets and its float arrays into Vector3 values.
/// </summary>
[System.Serializable]
public class LoadPlant
{
    // For saving SavePlants will be used due to easy parsing of Material and Plant. This makes saving and loading safe 
    // for changes in the GrowablePlant enums
    public Vector3 position;
    /// <summary>
    /// Euler angles in degrees, as stored by SavePlant.
    /// </summary>
    public Vector3 rotation;
    public long plantTime;

    public Plant plant;
    public Material[] materials;

    public LoadPlant(Plant plantData, Material[] mats, long timeOfPlant, Vector3 pos, Vector3 rot)
    {
        plant = plantData;
        materials = mats;
        plantTime = timeOfPlant;
        position = pos;
        rotation = rot;
    }
}

/// <summary>
/// On-disk form of one placed plant. Vectors are kept as three-element float arrays because the
/// binder admits float[] but not Vector3.
/// </summary>
[System.Serializable]
public class SavePlant
{
    public long plantTime;
    public string plant;
    public string material1;
    public string material2;

    public float[] position = new float[3];
    public float[] rotation = new float[3];

    // Constructor with instances of GrowablePlant
    public SavePlant(GameObject plantObject)
    {
        // The object must carry GrowablePlant and BendAndSway components, and materials must have
        // at least two entries; any material past the second is not saved.
        GrowablePlant growablePlant = plantObject.GetComponent<GrowablePlant>();

        this.plant = growablePlant.plantProperties.plant.name;
        this.material1 = growablePlant.plantProperties.materials[0].name;
        this.material2 = growablePlant.plantProperties.materials[1].name;

        this.position[0] = plantObject.transform.position.x;
        this.position[1] = plantObject.transform.position.y;
        this.position[2] = plantObject.transform.position.z;

        // The stored rotation is the pre-sway orientation, not the current transform, so a plant
        // caught mid-sway is not saved tilted; a 90 degree yaw saves as (0, 90, 0).
        Quaternion origRotation = plantObject.GetComponent<BendAndSway>().origRotation;
        this.rotation[0] = origRotation.eulerAngles.x;
        this.rotation[1] = origRotation.eulerAngles.y;
        this.rotation[2] = origRotation.eulerAngles.z;

        this.plantTime = growablePlant.getPlantedAtTime();
    }
}

/// <summary>
/// Same name-based form as SavePlant, but for a GrowablePlantProperties entry with no placement or
/// time.
/// </summary>
[System.Serializable]
public class SaveProperty
{
    public string plant;
    public string material1;
    public string material2;

    // Constructor with instances of GrowablePlantProperties
    public SaveProperty(GrowablePlantProperties property)
    {
        this.plant = property.plant.name;
        this.material1 = property.materials[0].name;
        this.material2 = property.materials[1].name;
    }
}



public static class SaveScript
{
    /// <summary>
    /// Every save file sits directly in this folder.
    /// </summary>
    static string savePath = Application.persistentDataPath;

    // Only lets the save data types through when reading a save file
    private sealed class SaveBinder : SerializationBinder
    {
        /// <summary>
        /// Lists the save classes, their arrays and their field types; a new field type in
        /// SavePlant or SaveProperty must be added here, or loading that file throws.
        /// </summary>
        private static readonly Type[] allowedTypes =
        {
            typeof(SavePlant), typeof(SavePlant[]),
            typeof(SaveProperty), typeof(SaveProperty[]),
            typeof(float[]), typeof(string), typeof(long), typeof(float)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowed in allowedTypes)
            {
                // Matches on full type name only; the assembly name passed in is not checked.
                if (allowed.FullName == typeName)
                {
                    return allowed;
                }
            }
            // A rejected type aborts the whole Deserialize call, so LoadObj throws rather than
            // returning partial data.
            throw new SerializationException("Type not allowed in save file: " + typeName);
        }
    }

    public static void SaveAllProperties(GrowablePlantProperties[] properties)
    {
        SaveProperty[] toSave = new SaveProperty[properties.Length];
        for(int i = 0; i < properties.Length; i++)
        {
            toSave[i] = new SaveProperty(properties[i]);
        }
        SaveObj(toSave, "properties.sav");
    }

    public static void SaveAllPlants(GameObject[] plants)
    {
        SavePlant[] toSave = new SavePlant[plants.Length];
        for (int i = 0; i < plants.Length; i++)
        {
            toSave[i] = new SavePlant(plants[i]);
        }
        SaveObj(toSave, "plants.sav");
    }

    public static GrowablePlantProperties[] LoadAllProperties()
    {
        SaveProperty[] loadedProperties = LoadObj<SaveProperty[]>("properties.sav");
        // A missing file and an empty array both give null here, whereas LoadAllPlants returns an
        // empty array for an empty file.
        if(loadedProperties == null || loadedProperties.Length < 1)
        {
            //nothing to load
            return null;
        }
        GrowablePlantProperties[] properties = new GrowablePlantProperties[loadedProperties.Length];
        for(int i = 0; i < loadedProperties.Length; i++)
        {
            // Resources.Load returns null when no asset has that name, so a renamed asset leaves a
            // null plant or material instead of raising an error.
            Plant plant = Resources.Load<Plant>("Plants/" + loadedProperties[i].plant);
            Material material1 = Resources.Load<Material>("ColorMaterials/" + loadedProperties[i].material1);
            Material material2 = Resources.Load<Material>("ColorMaterials/" + loadedProperties[i].material2);
            properties[i] = new GrowablePlantProperties(plant, new Material[] {material1, material2});
        }
        return properties;
    }

    public static LoadPlant[] LoadAllPlants()
    {
        SavePlant[] loadedPlants= LoadObj<SavePlant[]>("plants.sav");
        if(loadedPlants == null)
        {
            return null;
        }
        LoadPlant[] plants = new LoadPlant[loadedPlants.Length];

        for(int i = 0; i < loadedPlants.Length; i++)
        {
            Plant plant = Resources.Load<Plant>("Plants/" + loadedPlants[i].plant);
            Material material1 = Resources.Load<Material>("ColorMaterials/" + loadedPlants[i].material1);
            Material material2 = Resources.Load<Material>("ColorMaterials/" + loadedPlants[i].material2);
            // Rebuilds the vector from the three stored components, so [1, 0, -2] becomes (1, 0,
            // -2).
            Vector3 position = new Vector3(loadedPlants[i].position[0], loadedPlants[i].position[1], loadedPlants[i].position[2]);
            Vector3 rotation = new Vector3(loadedPlants[i].rotation[0], loadedPlants[i].rotation[1], loadedPlants[i].rotation[2]);
            long time = loadedPlants[i].plantTime;

            plants[i] = new LoadPlant(plant, new Material[] { material1, material2 }, time, position, rotation);
        }
        return plants;
    }

    public static void SaveObj<T>(T obj, string key)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create overwrites any earlier save under the same key, so saving plants always
        // replaces the previous plants.sav.
        FileStream file = new FileStream(savePath + "/" + key, FileMode.Create);
        bf.Serialize(file, obj);
        file.Close();
    }

    public static T LoadObj<T>(string key)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // The binder must be set before Deserialize, because it is asked to resolve each type
        // named in the stream.
        bf.Binder = new SaveBinder();
        string path = savePath + "/" + key;
        // Stays at its default, which is null for the array types used here, when no file exists;
        // the Load methods treat that as nothing to load.
        T obj = default(T);
        if(File.Exists(path))
        {
            using (FileStream file = new FileStream(path, FileMode.Open))
            {
                obj = (T)bf.Deserialize(file);
            }
        } else
        {
            Debug.LogWarning("No Save File found for Loading " + key);
        }
        return obj;
    }
}
