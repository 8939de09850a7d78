/*
 * Starts the edit panel 1300 units below its placed position and eases it back when showEditPanel
 * is set, closing 20% of the gap per physics step on the way in and 8% on the way out. Its public
 * methods forward plant and colour changes to the properties of the manager's active hotbar slot.
 */
using UnityEngine;

public class EditPanelScript : MonoBehaviour
{
    private GrowablePlantsManager manager;

    public bool showEditPanel = false;
    Vector3 origLocation;

    // Start is called before the first frame update
    void Start()
    {

        manager = FindObjectOfType<GrowablePlantsManager>();
        origLocation = transform.position;
        transform.position = origLocation + new Vector3(0, -1300, 0);
    }

    void FixedUpdate()
    {
        if (showEditPanel) transform.position = Vector3.Lerp(transform.position, origLocation, .2f);
        else transform.position = Vector3.Lerp(transform.position, origLocation + new Vector3(0, -1300, 0), .08f);
    }

    public void nextPlant()
    {
        // These forwards need an active hotbar slot; the manager's activeSlot starts null.
        manager.activeSlot.plantProperties.nextPlant();
    }

    public void previousPlant()
    {
        manager.activeSlot.plantProperties.previousPlant();
    }

    public void color1(Material material)
    {
        manager.activeSlot.plantProperties.updateColor1(material);
    }

    public void color2(Material material)
    {
        manager.activeSlot.plantProperties.updateColor2(material);
    }
}
