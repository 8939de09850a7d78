/*
 * A hotbar slot that holds the properties it plants with and tints its background and overlay by
 * whether it is the manager's active slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotbarSlot : MonoBehaviour
{
    public GrowablePlantProperties plantProperties;

    public RawImage slotBackground;
    public RawImage slotOverlay;
    public int number;

    private GrowablePlantsManager manager;

    public Color selectedColor;
    public Color unselectedColor;

    // Start is called before the first frame update
    void Start()
    {

        manager = FindObjectOfType<GrowablePlantsManager>();

        slotBackground.color = unselectedColor;
        slotOverlay.color = unselectedColor;
    }

    public void selectPropertySlot()
    {
        // PLANT mode is set first; changeActiveSlot then makes this slot active and recolours
        // every slot.
        manager.changeGameMode(GrowablePlantsManager.Gamemode.PLANT);
        manager.changeActiveSlot(this);
    }

    public void slotUpdate()
    {
        if (manager.activeSlot == this)
        {
            slotBackground.color = selectedColor;
            slotOverlay.color = selectedColor;
        }
        else
        {
            slotBackground.color = unselectedColor;
            slotOverlay.color = unselectedColor;
        }
    }
}
