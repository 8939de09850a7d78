/*
 * Colour swatch that passes its material to the edit panel as colour 1 or colour 2, chosen by the
 * slot number on the parent ColorCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour
{
    public Material material;
    private EditPanelScript editPanel;
    private int colorSlot;

    // Start is called before the first frame update
    void Start()
    {
        editPanel = GetComponentInParent<ColorCanvas>().GetComponentInParent<EditPanelScript>();
        colorSlot = GetComponentInParent<ColorCanvas>().ColorSlot;

        GetComponent<Image>().color = material.color;
        // With the Image material cleared, the swatch shows only the tint copied from the material
        // above.
        GetComponent<Image>().material = null;
    }

    public void OnClick()
    {
        // Slot 0 means colour 1; every other value means colour 2.
        if (colorSlot == 0)
        {
            editPanel.color1(material);
        } else
        {
            editPanel.color2(material);
        }
    }
}
