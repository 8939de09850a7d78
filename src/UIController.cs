/*
 * Connects UI buttons to GrowablePlantsManager and shows or hides UI pieces for a game mode. The
 * button handlers forward to the manager found in Start, so they work only after Start has run.
 * UpdateUIElements takes a mode and sets hotbar visibility, eraser tint, edit panel and preview
 * from it.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIController : MonoBehaviour
{
    private GrowablePlantsManager manager;
    public GameObject hotbar;
    public GameObject previewStation;
    public GameObject editPanel;
    public RawImage eraserImage;

    private void Start()
    {
        // Takes the first manager found in the scene; if there is none, every handler below throws
        // on the null reference.
        manager = FindObjectOfType<GrowablePlantsManager>();
    }


    public void SavePlants()
    {
        manager.SavePlants();
    }

    public void LoadPlants()
    {
        manager.LoadPlants();
    }

    public void SaveProperties()
    {
        manager.SaveProperties();
    }

    public void LoadProperties()
    {
        manager.LoadProperties();
    }

    public void clickEditButton(HotbarSlot slot)
    {
        // Active the specific HotbarSlot that got clicked
        manager.changeActiveSlot(slot);
        // Switch into EditMode, Color changing is handled inside EditPanelScript.
        manager.changeGameMode(GrowablePlantsManager.Gamemode.EDIT);
    }

    public void clickEraseButton()
    {
        // clear the active slot in the hotbar
        manager.clearActiveslot();
        // switch into Erase-Modus
        manager.changeGameMode(GrowablePlantsManager.Gamemode.ERASE);
    }

    /// <summary>
    /// Three independent rules: hotbar shown in PLANT or ERASE, eraser red only in ERASE, and edit
    /// panel and preview shown only in EDIT. EDIT therefore hides the hotbar, leaves the eraser
    /// white and shows both panels.
    /// </summary>
    public void UpdateUIElements(GrowablePlantsManager.Gamemode newMode)
    {
        // Editbutton and Hotbar control
        if (newMode == GrowablePlantsManager.Gamemode.PLANT || newMode == GrowablePlantsManager.Gamemode.ERASE)
        {
            // The referenced objects must carry Hotbar, EditPanelScript and PreviewPlatformScript
            // components, or GetComponent returns null and these assignments throw.
            hotbar.GetComponent<Hotbar>().showHotbar = true;
        }
        else
        {
            hotbar.GetComponent<Hotbar>().showHotbar = false;
        }

        // Erase Button
        if(newMode == GrowablePlantsManager.Gamemode.ERASE)
        {
            eraserImage.color = Color.red;
        }
        else
        {
            eraserImage.color = Color.white;
        }

        // Preview Station and Edit Panel control
        if(newMode == GrowablePlantsManager.Gamemode.EDIT)
        {
            editPanel.GetComponent<EditPanelScript>().showEditPanel = true;
            previewStation.GetComponent<PreviewPlatformScript>().showPreview = true;
        } else
        {
            editPanel.GetComponent<EditPanelScript>().showEditPanel = false;
            previewStation.GetComponent<PreviewPlatformScript>().showPreview = false;
        }
    }
}
