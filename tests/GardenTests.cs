/*
 * Drives a freshly built garden with text commands, as a player would, and then checks the scene,
 * the saves and the settings. Play hands each command to the garden and advances whole engine
 * frames for as many seconds as the command reports. Click turns a world point on the ground into
 * a click command in screen pixels. Find and Plants read results back out of the scene and the
 * plant manager. Tests that restart the garden within one test read back what the garden wrote to
 * the save folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

/// <summary>Each test starts the garden anew, through the scene that example/ builds, with no save file.</summary>
public class GardenTests
{
    /// <summary>
    /// Static, so the whole class shares one temp folder. xUnit runs the tests of one class one
    /// after another, so emptying the folder in the constructor keeps one test's saves out of the
    /// next.
    /// </summary>
    static readonly string saveFolder = Directory.CreateTempSubdirectory("garden-tests").FullName;
    Garden garden;

    public GardenTests()
    {
        // The path is pointed at the folder, and the folder emptied, before Restart builds the
        // garden, which is how each test starts with no save file.
        Application.persistentDataPath = saveFolder;
        foreach (string file in Directory.GetFiles(saveFolder)) File.Delete(file);
        Restart();
    }

    void Restart()
    {
        garden = Garden.Build();
        Engine.Frame();
    }

    /// <summary>Each command, then the frames it waits, one at least.</summary>
    void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            float seconds = garden.Do(command);
            // The bound is worked out again on every pass. For example, "wait 0.1" at a target of
            // 60 gives 6 frames, and a command that reports 0 seconds still gets 1 frame. A
            // command that changes targetFrameRate therefore changes its own frame count.
            for (int i = 0; i < Math.Max(1, seconds * Application.targetFrameRate); i++) Engine.Frame();
        }
    }

    /// <summary>
    /// Maps world x to screen x and world z to screen y at 30 pixels a unit around (400, 300). For
    /// example, (1, 0, 2) gives "click 430 360". The y coordinate is ignored.
    /// </summary>
    static string Click(Vector3 point) => $"click {point.x * 30 + 400} {point.z * 30 + 300}";

    /// <summary>
    /// Searches Transforms because the stub's FindObjectsOfType sees only components. It gives the
    /// first object of that name, or null when there is none.
    /// </summary>
    static GameObject Find(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;

    /// <summary>
    /// Plants come in the manager's list order, which the index-based checks below rely on.
    /// </summary>
    GrowablePlant[] Plants => garden.manager.plants.Select(p => p.GetComponent<GrowablePlant>()).ToArray();

    static string Colours(GrowablePlantProperties properties) => string.Join(" ", properties.materials.Select(m => m.name));

    static string MeshOf(Component component) => component.GetComponentInChildren<MeshFilter>().mesh.name;

    [Fact]
    public void StartWithoutSaveGivesEveryslotTheDefault()
    {
        foreach (HotbarSlot slot in garden.slots)
        {
            Assert.Equal("Daisy", slot.plantProperties.plant.name);
            Assert.Equal("White Yellow", Colours(slot.plantProperties));
            Assert.Equal("DaisyBloom", MeshOf(garden.manager.slotRenderers[slot.number]));
        }
        Assert.Empty(garden.manager.plants);
    }

    [Fact]
    public void ChoosingASlotSelectsItAndShowsTheHotbar()
    {
        Play("slot 2");
        Assert.Equal(GrowablePlantsManager.Gamemode.PLANT, garden.manager.getGameMode());
        Assert.Same(garden.slots[2], garden.manager.activeSlot);
        Assert.All(garden.slots, s => Assert.Equal(s.number == 2 ? s.selectedColor : s.unselectedColor, s.slotBackground.color));
        Assert.True(garden.ui.hotbar.GetComponent<Hotbar>().showHotbar);
    }

    [Fact]
    public void AClickOnTheGroundPlantsTheSlotsPlantThere()
    {
        // "next" turns slot 1 from Daisy to Sunflower, and "color2 Blue" turns White Yellow into
        // White Blue. The click then plants at screen point 430 360.
        Play("edit 1", "next", "color2 Blue", "slot 1", Click(new Vector3(1, 0, 2)));
        // The sound is looked for straight after the click. In the last test it is gone again two
        // seconds later.
        Assert.NotNull(Find("PlantSound(Clone)"));
        Play("wait 1");
        GrowablePlant plant = Assert.Single(Plants);
        Assert.Equal("(1.00, 0.00, 2.00)", plant.transform.position.ToString());
        Assert.Equal("Sunflower", plant.plantProperties.plant.name);
        Assert.Equal("White Blue", Colours(plant.plantProperties));
        Assert.Equal("SunflowerSprout", plant.meshFilter.mesh.name);
    }

    [Fact]
    public void APlantIsPlacedOnlyOnTheGroundInPlantModeWithASlot()
    {
        // "mode" enters plant mode, but no slot is chosen yet. After "slot 0", "mode" turns back
        // to idle. The click at x 12 lands at screen x 760, where no plant is made. Only the last
        // pair of clicks plants, and the second click on the same spot after a second adds no
        // second plant.
        Play("mode", Click(new Vector3(0, 0, 0)));
        Assert.Empty(Plants);
        Play("slot 0", "mode", Click(new Vector3(0, 0, 0)));
        Assert.Empty(Plants);
        Play("mode", Click(new Vector3(12, 0, 0)));
        Assert.Empty(Plants);
        Play(Click(new Vector3(0, 0, 0)), "wait 1", Click(new Vector3(0, 0, 0)));
        Assert.Single(Plants);
    }

    [Fact]
    public void ALoadedPlantTakesTheStageThatItsPlantingTimeGives()
    {
        Play("slot 0", Click(new Vector3(-2, 0, -2)), Click(new Vector3(2, 0, 2)), "save");
        SavePlant[] saved = SaveScript.LoadObj<SavePlant[]>("plants.sav");
        // Moving the saved planting times back by 45000 and 61000 makes the two reloaded plants
        // show the bud and the bloom mesh, as checked below.
        saved[0].plantTime -= 45000;
        saved[1].plantTime -= 61000;
        SaveScript.SaveObj(saved, "plants.sav");
        Restart();
        Play("wait 0.1");
        Assert.Equal(new[] { "DaisyBud", "DaisyBloom" }, Plants.Select(p => p.meshFilter.mesh.name));
        // The reloaded plant keeps the edited planting time rather than a new one.
        Assert.Equal(saved[0].plantTime, Plants[0].getPlantedAtTime());
        Assert.NotNull(Find("GrowSound(Clone)"));
        Assert.NotNull(Find("GrowParticle(Clone)"));
    }

    [Fact]
    public void ErasingRemovesTheClickedPlantOnlyInEraseMode()
    {
        // The second click on the planted spot leaves one plant. Only after "erase" does a click
        // remove it.
        Play("slot 0", Click(new Vector3(3, 0, 3)), "wait 1", Click(new Vector3(3, 0, 3)));
        Assert.Single(Plants);
        Play("erase", Click(new Vector3(3, 0, 3)));
        Assert.Empty(Plants);
        Assert.Null(Find("GrowablePlant(Clone)"));
        Assert.NotNull(Find("DestroyParticle(Clone)"));
        Assert.NotNull(Find("DestroySound(Clone)"));
        Assert.Equal(Color.red, garden.ui.eraserImage.color);
        Assert.Null(garden.manager.activeSlot);
    }

    [Fact]
    public void EditingASlotChangesThatSlotOnly()
    {
        // "next" turns slot 0 into Sunflower, and "color1 Red" turns White Yellow into Red Yellow.
        // The other slots and defaultProperty keep White Yellow, so the slots do not share the
        // default's properties.
        Play("edit 0", "next", "color1 Red");
        Assert.Equal(GrowablePlantsManager.Gamemode.EDIT, garden.manager.getGameMode());
        Assert.True(garden.editPanel.showEditPanel);
        Assert.Equal("Red Yellow", Colours(garden.slots[0].plantProperties));
        Assert.Equal("SunflowerBloom", MeshOf(UnityEngine.Object.FindObjectOfType<SpiningPreview>()));
        Assert.Equal("SunflowerBloom", MeshOf(garden.manager.slotRenderers[0]));
        Assert.Equal("Red, Yellow", string.Join(", ", garden.manager.slotRenderers[0].GetComponentInChildren<MeshRenderer>().materials.Select(m => m.name)));
        Assert.All(garden.slots.Skip(1), s => Assert.Equal("Daisy White Yellow", s.plantProperties.plant.name + " " + Colours(s.plantProperties)));
        Assert.Equal("White Yellow", Colours(garden.manager.defaultProperty));
    }

    [Fact]
    public void NextAndPreviousWrapAtBothEnds()
    {
        // Slot 4 starts as Daisy. "previous" wraps round to the last plant, Tulip, and "next"
        // wraps back to Daisy.
        Play("edit 4", "previous");
        Assert.Equal("Tulip", garden.slots[4].plantProperties.plant.name);
        Play("next");
        Assert.Equal("Daisy", garden.slots[4].plantProperties.plant.name);
    }

    [Fact]
    public void TheModeButtonTurnsBetweenPlantAndIdle()
    {
        Play("mode");
        Assert.Equal(GrowablePlantsManager.Gamemode.PLANT, garden.manager.getGameMode());
        Play("mode");
        Assert.Equal(GrowablePlantsManager.Gamemode.IDLE, garden.manager.getGameMode());
    }

    [Fact]
    public void SlotsAndPlantsComeBackTheSameAfterARestart()
    {
        // The click plants without any save command, so "load" leaves no plants. Slot 3 then
        // becomes Tulip Red Purple and plants at (-1, 4).
        Play("slot 0", Click(new Vector3(2, 0, 2)), "load");
        Assert.Empty(garden.manager.plants);
        Play("edit 3", "previous", "color1 Red", "color2 Purple", "slot 3", Click(new Vector3(-1, 0, 4)), "wait 7");
        GrowablePlant before = Plants[0];
        Restart();
        Assert.Equal("Tulip Red Purple", garden.slots[3].plantProperties.plant.name + " " + Colours(garden.slots[3].plantProperties));
        Play("wait 0.1");
        GrowablePlant after = Assert.Single(Plants);
        Assert.Equal("Tulip Red Purple", after.plantProperties.plant.name + " " + Colours(after.plantProperties));
        Assert.Equal(before.transform.position, after.transform.position);
        Assert.Equal(before.getPlantedAtTime(), after.getPlantedAtTime());
        Quaternion a = before.GetComponent<BendAndSway>().origRotation, b = after.GetComponent<BendAndSway>().origRotation;
        // A quaternion and its negation are the same rotation, so the absolute dot product near 1
        // compares the two rotations regardless of sign and rounding.
        Assert.True(Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.99999f);
    }

    [Fact]
    public void ASaveFileHoldingAnotherTypeIsRefusedWhole()
    {
        Play("slot 0", Click(new Vector3(0, 0, 0)), "save");
        // Rewrites the file as an ArrayList holding the same SavePlant values. Loading it throws,
        // and after a restart no plant at all comes back, not even the ones the list holds.
        SaveScript.SaveObj(new ArrayList(SaveScript.LoadObj<SavePlant[]>("plants.sav")), "plants.sav");
        Assert.Throws<SerializationException>(() => SaveScript.LoadAllPlants());
        Restart();
        Assert.Empty(garden.manager.plants);
    }

    [Fact]
    public void TheSkyFollowsTheTimeOfDay()
    {
        Play("wait 0.1");
        DateTime now = DateTime.Now;
        // currentTime is the fraction of the day, taken from the clock's minutes. For example,
        // 18:00 gives 1080 / 1440 = 0.75, checked to 2 decimals.
        Assert.Equal((now.Hour * 60 + now.Minute) / 1440f, garden.settings.currentTime, 2);
        // With overrideTime set, the times set here are kept. 0.5 must put the sun above the
        // horizon, use light colour key 1 and hide the stars (alpha 0). 0 must put the sun below,
        // use key 0 and show the stars (alpha 1).
        garden.settings.overrideTime = true;
        foreach (float time in new[] { 0.5f, 0f })
        {
            garden.settings.currentTime = time;
            Play("wait 0.1");
            Assert.Equal(time == 0.5f, garden.sunMoon.sun.position.y > 0);
            Assert.Equal(garden.sunMoon.lightColor.colorKeys[time == 0.5f ? 1 : 0].color, garden.sunMoon.light.color);
            Assert.Equal(garden.sunMoon.ambientLightColor.Evaluate(time), RenderSettings.ambientLight);
            Assert.Equal(time == 0.5f ? 0 : 1, garden.sunMoon.starMaterial.color.a, 3);
            Assert.Equal(garden.sunMoon.atmosphereIntensity.Evaluate(time).grayscale, garden.sunMoon.skyMaterial.GetFloat("_AtmosphereThickness"));
        }
    }

    [Fact]
    public void TheFrameRateButtonTurnsThrough60And40And20()
    {
        // The first press already gives 60, and each later press steps down to 40 and then 20,
        // with the button turning green, then yellow, then red.
        foreach ((int rate, Color colour) in new[] { (60, Color.green), (40, Color.yellow), (20, Color.red) })
        {
            Play("fps");
            Assert.Equal(rate, Application.targetFrameRate);
            Assert.Equal(colour, garden.settings.fpsImg.color);
        }
    }

    [Fact]
    public void BubblesComeOutGrowAndPopWithTheirOwnSmoke()
    {
        // One second in there is exactly one bubble, and 0.2 seconds later it is larger. Clicking
        // its position pops it, and the smoke's material must have the same index as the bubble's
        // material.
        Play("wait 1");
        Bubble bubble = Assert.Single(UnityEngine.Object.FindObjectsOfType<Bubble>());
        float size = bubble.transform.localScale.x;
        Play("wait 0.2");
        Assert.True(bubble.transform.localScale.x > size);
        int colour = Array.IndexOf(garden.dispenser.bubbleMaterials, bubble.GetComponent<MeshRenderer>().sharedMaterial);
        Play(Click(bubble.transform.position));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bubble>());
        Assert.Same(garden.dispenser.smokeMaterials[colour], Find("PopSmoke(Clone)").GetComponent<ParticleSystemRenderer>().material);
        Assert.InRange(Find("PopSound(Clone)").GetComponent<AudioSource>().pitch, 0.8f, 1.2f);

        // "bubbles" turns the dispenser off. Six seconds later no bubble is left, the tube is
        // disabled and the button is grey 0.2.
        Play("bubbles", "wait 6");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bubble>());
        Assert.False(garden.dispenser.tube.enabled);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f), garden.dispenser.bubbleButton.color);
    }

    [Fact]
    public void ThingsMoveAsTimePasses()
    {
        Transform cloud = Find("Cloud 1").transform;
        // The cloud starts at z = -11.99 and must pass z = 11 within two seconds, that is more
        // than 22.99 units.
        cloud.position = new Vector3(0, 10, -11.99f);
        Quaternion spin = UnityEngine.Object.FindObjectOfType<SpiningPreview>().transform.rotation;
        Play("slot 0", Click(new Vector3(5, 0, 5)), "edit 0", "wait 2");
        Assert.True(cloud.position.z > 11);
        Assert.NotEqual(spin, UnityEngine.Object.FindObjectOfType<SpiningPreview>().transform.rotation);
        Assert.NotEqual(Plants[0].GetComponent<BendAndSway>().origRotation, Plants[0].transform.rotation);
        Assert.Null(Find("PlantSound(Clone)"));
        // The expected value is 300, and a precision of 0 decimals allows for rounding to the
        // nearest whole number.
        Assert.Equal(new Vector3(650, 300, 0).y, garden.ui.editPanel.transform.position.y, 0);
        // 0.01 × 100 + 0.3 = 1.3, checked to 3 decimals.
        Assert.Equal(0.01f * 100 + 0.3f, garden.manager.slotRenderers[0].slotCamera.orthographicSize, 3);
    }
}
