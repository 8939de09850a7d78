/*
 * Builds every object of the garden in code, sets the inspector fields its scripts read, and keeps
 * in fields the objects that the command handlers need. Build resets the engine first, so each
 * call starts from an empty scene. BuildScene then makes the camera and ground, the plant and
 * effect prefabs and the manager. It goes on to the canvas with its hotbar, edit panel and
 * buttons, and ends with the sky, the bubbles and the clouds. UI objects are placed by screen
 * pixel on an 800 by 600 screen, and world objects by units. Child, Model, Effect and DayNight
 * hold the steps these parts repeat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the garden's scene in code, as the Unity scene would: the objects, their scripts and the
/// inspector fields that the scripts read. The main camera looks straight down on the ground from
/// above, 30 screen pixels to a unit: pixel (400, 300) is the point (0, 0, 0).
/// </summary>
public partial class Garden
{
    public GrowablePlantsManager manager;
    /// <summary>
    /// The loop in BuildScene fills these five slots. The slot and edit commands index this array,
    /// so its length sets the slot numbers a command may use.
    /// </summary>
    public HotbarSlot[] slots = new HotbarSlot[5];
    public UIController ui;
    public EditPanelScript editPanel;
    /// <summary>
    /// There is one list per colour row, index 0 and 1, matching the ColorSlot set on each colour
    /// canvas. The color1 and color2 commands search these lists.
    /// </summary>
    public List<ColorButton>[] colorButtons = { new List<ColorButton>(), new List<ColorButton>() };
    public SystemSettings settings;
    public SunMoonScript sunMoon;
    public DispenseBubbles dispenser;

    /// <summary>Empties the scene and builds the garden anew.</summary>
    public static Garden Build()
    {
        // Without the reset, objects from an earlier Build would stay in the scene beside the new
        // ones.
        Engine.Reset();
        var garden = new Garden();
        garden.BuildScene();
        return garden;
    }

    void BuildScene()
    {
        // Camera.main finds the camera by this tag.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 10;
        camera.transform.position = new Vector3(0, 20, 0);
        // Turning 90 degrees about X points the camera's forward straight down, so rays from
        // screen pixels fall from y 20 onto the ground.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);

        GameObject ground = new GameObject("Ground") { tag = "PlantableGround" };
        ground.AddComponent<Rigidbody>();
        ground.AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0, -0.5f, 0);
        // A unit box scaled to 20 by 1 by 20 and centred at y -0.5 has its top face at y 0. That
        // face spans -10 to 10 in x and z, so a click's ray meets the ground at height 0.
        ground.transform.localScale = new Vector3(20, 1, 20);

        // The prefab stays out of the scene; only its clones are placed.
        GameObject plant = Engine.Prefab("GrowablePlant");
        plant.tag = "GrowablePlant";
        GrowablePlant growablePlant = plant.AddComponent<GrowablePlant>();
        // The curve falls from 1 at time 0 to 0 at time 1.
        growablePlant.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        growablePlant.growParticlePrefab = Effect<ParticleSystemRenderer>("GrowParticle", 1);
        growablePlant.growSoundPrefab = Effect<AudioSource>("GrowSound", 1);
        plant.AddComponent<MeshFilter>();
        plant.AddComponent<MeshRenderer>();
        plant.AddComponent<MeshCollider>();
        plant.AddComponent<Rigidbody>();
        plant.AddComponent<BendAndSway>();

        manager = new GameObject("GrowablePlantsManager").AddComponent<GrowablePlantsManager>();
        manager.growablePlantPrefab = plant;
        manager.plantDestroyParticlePrefab = Effect<ParticleSystemRenderer>("DestroyParticle", 1);
        manager.PlantSoundPrefab = Effect<AudioSource>("PlantSound", 1);
        manager.DestroySoundPrefab = Effect<AudioSource>("DestroySound", 1);
        manager.allPlantFiles = new List<Plant>();
        manager.tickDurationSeconds = 1;
        // Resources.Load gives null for a missing asset file, so a missing daisy or colour leaves
        // a null in the default properties rather than failing here.
        manager.defaultProperty = new GrowablePlantProperties(Resources.Load<Plant>("Plants/Daisy"),
            new[] { Resources.Load<Material>("ColorMaterials/White"), Resources.Load<Material>("ColorMaterials/Yellow") });

        GameObject canvas = new GameObject("Canvas");
        ui = Child(canvas, "UI").AddComponent<UIController>();
        manager.uiController = ui;
        // The hotbar is centred at x 400, near the bottom edge of the screen.
        ui.hotbar = Child(canvas, "Hotbar", new Vector3(400, 60, 0));
        ui.hotbar.AddComponent<Hotbar>();
        ui.eraserImage = Child(canvas, "EraseButton", new Vector3(760, 560, 0)).AddComponent<RawImage>();
        manager.slotRenderers = new SlotRenderer[5];
        manager.hotbarSlots = slots;
        for (int i = 0; i < 5; i++)
        {
            // Slots sit 100 pixels apart around the hotbar's centre: slot 0 at x 200, slot 2 at
            // 400 and slot 4 at 600.
            slots[i] = Child(ui.hotbar, "Slot " + i, new Vector3(400 + (i - 2) * 100, 60, 0)).AddComponent<HotbarSlot>();
            slots[i].number = i;
            // Each slot starts with no plant and no colours.
            slots[i].plantProperties = new GrowablePlantProperties(null, null);
            slots[i].slotBackground = Child(slots[i].gameObject, "Background").AddComponent<RawImage>();
            slots[i].slotOverlay = Child(slots[i].gameObject, "Overlay").AddComponent<RawImage>();
            slots[i].selectedColor = new Color(1, 0.8f, 0.3f);
            slots[i].unselectedColor = new Color(0.5f, 0.5f, 0.5f);

            SlotRenderer slotRenderer = new GameObject("SlotRenderer " + i).AddComponent<SlotRenderer>();
            // The renderers sit at x 100, 120 and so on up to 180, far outside the ground's -10 to
            // 10, so their models stay clear of the garden.
            slotRenderer.transform.position = new Vector3(100 + i * 20, 0, 0);
            // The renderer is given the same properties value that the slot was given just above.
            slotRenderer.properties = slots[i].plantProperties;
            slotRenderer.mesh = Model(slotRenderer.gameObject, "SlotModel").GetComponent<MeshFilter>();
            slotRenderer.slotCamera = Child(slotRenderer.gameObject, "SlotCamera").AddComponent<Camera>();
            manager.slotRenderers[i] = slotRenderer;
        }

        ui.editPanel = Child(canvas, "EditPanel", new Vector3(650, 300, 0));
        editPanel = ui.editPanel.AddComponent<EditPanelScript>();
        // Colours load in ordinal file-name order; an empty or missing folder gives no buttons.
        Material[] colours = Resources.LoadAll<Material>("ColorMaterials/");
        for (int slot = 0; slot < 2; slot++)
        {
            // There are two rows, the first at y 200 and the second 60 pixels lower at y 140.
            GameObject colorCanvas = Child(ui.editPanel, "Colours " + (slot + 1), new Vector3(650, 200 - slot * 60, 0));
            colorCanvas.AddComponent<ColorCanvas>().ColorSlot = slot;
            for (int i = 0; i < colours.Length; i++)
            {
                // Each button is named after its material, whose name is the asset's file name,
                // and the colour commands find buttons by that name, ignoring case. Buttons step
                // 40 pixels right from x 570.
                GameObject button = Child(colorCanvas, colours[i].name, new Vector3(570 + i * 40, 200 - slot * 60, 0));
                button.AddComponent<Image>().material = colours[i];
                ColorButton colorButton = button.AddComponent<ColorButton>();
                colorButton.material = colours[i];
                colorButtons[slot].Add(colorButton);
            }
        }

        ui.previewStation = new GameObject("PreviewStation");
        ui.previewStation.AddComponent<PreviewPlatformScript>();
        // At z -40 the preview station lies outside the ground, away from the plants.
        ui.previewStation.transform.position = new Vector3(0, 0, -40);
        Model(ui.previewStation, "PreviewModel").AddComponent<SpiningPreview>();

        settings = new GameObject("SystemSettings").AddComponent<SystemSettings>();
        settings.fpsImg = Child(canvas, "FpsButton", new Vector3(700, 560, 0)).AddComponent<RawImage>();

        sunMoon = new GameObject("SunMoon").AddComponent<SunMoonScript>();
        // The light is a separate root object, not a child of SunMoon.
        sunMoon.light = new GameObject("Light").AddComponent<Light>();
        // The sun sits 50 units below the SunMoon object and the moon 50 units above it.
        sunMoon.sun = Child(sunMoon.gameObject, "Sun", new Vector3(0, -50, 0)).transform;
        sunMoon.moon = Child(sunMoon.gameObject, "Moon", new Vector3(0, 50, 0)).transform;
        sunMoon.lightColor = DayNight(new Color(1, 0.95f, 0.8f), new Color(0.25f, 0.3f, 0.5f));
        sunMoon.ambientLightColor = DayNight(new Color(0.6f, 0.6f, 0.6f), new Color(0.05f, 0.05f, 0.15f));
        sunMoon.shadowInstensity = DayNight(Color.white, new Color(0.3f, 0.3f, 0.3f));
        sunMoon.atmosphereIntensity = DayNight(Color.white, new Color(0.2f, 0.2f, 0.2f));
        // Stars are black by day and white by night.
        sunMoon.starColor = DayNight(new Color(0, 0, 0), Color.white);
        sunMoon.starMaterial = new Material("Stars");
        sunMoon.skyMaterial = new Material("Sky");

        dispenser = new GameObject("BubbleDispenser").AddComponent<DispenseBubbles>();
        dispenser.transform.position = new Vector3(-8, 3, 6);
        dispenser.tube = Child(dispenser.gameObject, "Tube").AddComponent<MeshRenderer>();
        dispenser.bubbleGroup = new GameObject("Bubbles").transform;
        GameObject bubble = Engine.Prefab("Bubble");
        bubble.tag = "Bubble";
        bubble.AddComponent<Bubble>();
        bubble.AddComponent<MeshRenderer>();
        bubble.AddComponent<Rigidbody>();
        bubble.AddComponent<BoxCollider>();
        dispenser.bubble = bubble;
        dispenser.bubbleDispenseForce = 40;
        dispenser.popParticlePrefab = Effect<ParticleSystemRenderer>("PopSmoke", 1);
        dispenser.soundPrefab = Effect<AudioSource>("PopSound", 1);
        string[] bubbleColours = { "Blue", "Pink", "Green" };
        // Both arrays follow the order of bubbleColours, so one index gives a bubble material and
        // the smoke of the same colour.
        dispenser.bubbleMaterials = bubbleColours.Select(c => new Material("Bubble" + c)).ToArray();
        dispenser.smokeMaterials = bubbleColours.Select(c => new Material("Smoke" + c)).ToArray();
        dispenser.bubbleButton = Child(canvas, "BubbleButton", new Vector3(640, 560, 0)).AddComponent<RawImage>();

        for (int i = 0; i < 3; i++)
        {
            GameObject cloud = new GameObject("Cloud " + (i + 1));
            cloud.AddComponent<Cloud>();
            cloud.AddComponent<MeshRenderer>().sharedMaterial = new Material("Cloud");
            // The clouds sit at (-6, 10, 8), (0, 10, 1) and (6, 10, -6) and grow from 2 by 3 to 4
            // by 5. They have no collider, so clicks pass through them.
            cloud.transform.position = new Vector3(-6 + i * 6, 10, 8 - i * 7);
            cloud.transform.localScale = new Vector3(2 + i, 1, 3 + i);
        }
    }

    static GameObject Child(GameObject parent, string name, Vector3? position = null)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // The position is set after parenting and is in world coordinates. With no position given,
        // the child sits on its parent.
        child.transform.position = position ?? parent.transform.position;
        return child;
    }

    /// <summary>A plant model at the 100x scale the plants are shown at, stood upright.</summary>
    static GameObject Model(GameObject parent, string name)
    {
        GameObject model = Child(parent, name);
        model.AddComponent<MeshFilter>();
        model.AddComponent<MeshRenderer>();
        // A mesh 0.01 units wide is shown 1 unit wide.
        model.transform.localScale = new Vector3(100, 100, 100);
        model.transform.rotation = Quaternion.Euler(-90, 0, 0);
        return model;
    }

    /// <summary>A one-off effect or sound that removes itself after its lifetime.</summary>
    static GameObject Effect<T>(string name, float seconds) where T : Component
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<T>();
        // Each effect made here is given a lifetime of 1 second.
        prefab.AddComponent<TimedRemoval>().secondstillDestroy = seconds;
        return prefab;
    }

    /// <summary>Night at midnight (0 and 1), day at noon (0.5).</summary>
    static Gradient DayNight(Color day, Color night) => new Gradient
    {
        colorKeys = new[] { new GradientColorKey(night, 0), new GradientColorKey(day, 0.5f), new GradientColorKey(night, 1) }
    };
}
