// Creatures, their bubbles, weather, day and night, the idle showcase, graphics
// settings, sounds and events, scenery and the Houdini types.
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the running world outside conversations: creatures spawning and wandering, thought
/// bubbles, weather, the day and night cycle, the idle showcase on the language menu, graphics
/// toggles, sound and analytics output, moving scenery, and the marshalled layout of the Houdini
/// types. The seed is passed through GameRun to the host, and tests pick particular seeds: 2 for a
/// nearby bubble, 1 for a weather bubble and 7 for snow. Most waits step game time in whole
/// seconds.
/// </summary>
public class LifeTests
{
    static GameRun Playing(int seed = 1, string language = "German")
    {
        var game = new GameRun(seed);
        game.Do("wait 2", "press " + language, "wait 0.5");
        return game;
    }

    /// <summary>
    /// Steps the game one second at a time, up to 120 times, and returns the first creature whose
    /// thought bubble is active, or null. Callers use the result directly, so a timeout shows up as
    /// a null dereference.
    /// </summary>
    static NPCMovement WaitForBubble(GameRun game)
    {
        for (int t = 0; t < 120; t++)
        {
            NPCMovement npc = NPCMovementManager.instance.npcs.FirstOrDefault(n => n.thoughtBubble.activeSelf);
            if (npc != null) return npc;
            game.Do("wait 1");
        }
        return null;
    }

    [Fact]
    public void CreaturesSpawnFarOffAndWander()
    {
        using var game = new GameRun(2);
        game.Do("wait 0.3");
        var creatures = NPCMovementManager.instance.npcs;
        // With seed 2 there are 15 creatures after 0.3 seconds, before any language is chosen.
        Assert.Equal(15, creatures.Count);
        Assert.All(creatures, c =>
        {
            float distance = Vector3.Distance(c.transform.position, PlayerMovement.instance.transform.position);
            // Each creature spawns between 80 and 160 units from the player, and its skin
            // material's name starts with Fur.
            Assert.InRange(distance, 80, 160);
            Transform model = c.transform.GetChild(0);
            Material skin = model.GetChild(0).Find("skin").GetComponent<MeshRenderer>().material;
            Assert.StartsWith("Fur", skin.name);
            // Cows and Turtles are left out of the model scale check, which requires x between 2
            // and 2.5.
            if (!c.name.StartsWith("Cow") && !c.name.StartsWith("Turtle")) Assert.InRange(model.localScale.x, 2, 2.5f);
        });
        game.Do("wait 2", "press German");
        NPCMovement thinking = WaitForBubble(game);
        // The first creature to show a bubble is within 5 units of the player.
        Assert.True(Vector3.Distance(thinking.transform.position, PlayerMovement.instance.transform.position) < 5);
        var near = creatures.Where(c => Vector3.Distance(c.transform.position, PlayerMovement.instance.transform.position) < 80);
        // Distinct and OrderBy reduce the nearby creatures to their sorted set of speeds, so the
        // check ignores how many creatures share each speed.
        Assert.Equal(new[] { 0.5f, 1.5f, 2f, 3.5f }, near.Select(c => c.navMeshAgent.speed).Distinct().OrderBy(speed => speed));
        string thought = thinking.thoughtBubble.GetComponentInChildren<TMPro.TextMeshPro>().text;
        // A thoughtText entry may contain a slash, and only the part before the first one is
        // expected in the bubble. For example, "a/b" shows as "a".
        Assert.Contains(thought, NPCMovementManager.instance.thoughtText.Select(s => s.Split('/')[0]));
        Assert.Contains("Thought Text: " + thought, game.All);
    }

    [Fact]
    public void ClickingABubbleStopsTheCreature()
    {
        using var game = Playing(2);
        NPCMovement npc = WaitForBubble(game);
        // Clicking the bubble freezes the creature in place and records it as the stopped one.
        game.Do("click Thought Bubble");
        Vector3 stoppedAt = npc.transform.position;
        game.Do("wait 1");
        Assert.Equal(stoppedAt, npc.transform.position);
        Assert.NotNull(NPCMovementManager.instance.currentStoppedNPC);
        // Clicking the ground releases the creature and hides its bubble.
        game.Do("click 3 -3", "wait 1");
        Assert.Null(NPCMovementManager.instance.currentStoppedNPC);
        Assert.False(npc.thoughtBubble.activeSelf);
    }

    [Fact]
    public void WeatherBubbleOpensTheWeatherWord()
    {
        using var game = Playing(1);
        NPCMovement npc = WaitForBubble(game);
        // With seed 1 the first bubble is a special sentence. Clicking it opens the windy weather
        // sentence as a word and stores its English form.
        Assert.True(npc.specialSentence);
        Assert.Contains("Word: Es ist sehr windig.", game.Do("click Thought Bubble"));
        Assert.Contains("It is very windy.", PlayerManager.instance.saveGameInfo.vocabOriginal);
    }

    [Fact]
    public void SnowWhitensAndRestores()
    {
        using var game = Playing(7);
        SnowBehaviour snow = WeatherBehaviour.instance.snowBehaviour;
        Material leaves = snow.snowyMaterials[0];
        Color green = leaves.GetColor("_Color");
        // Waits up to 60 seconds for snow, which enables the snow behaviour. Ten seconds later the
        // leaves' red channel must be more than 0.05 above its starting value.
        for (int t = 0; t < 60 && !WeatherBehaviour.instance.isSnowing; t++) game.Do("wait 1");
        Assert.True(snow.enabled);
        game.Do("wait 10");
        Assert.True(leaves.GetColor("_Color").r > green.r + 0.05f);
        // Waits up to 120 seconds for the snow to stop, plus 16 more. The snow behaviour must then
        // be off and the leaf colour exactly back to the starting green.
        for (int t = 0; t < 120 && WeatherBehaviour.instance.isSnowing; t++) game.Do("wait 1");
        game.Do("wait 16");
        Assert.False(snow.enabled);
        Assert.Equal(green, leaves.GetColor("_Color"));
    }

    [Fact]
    public void NightComesAndMiddayWakesUp()
    {
        using var game = Playing();
        Light sun = DayNightCycleBehaviour.instance.GetComponent<Light>();
        // At 60 seconds the sun's shadows are weaker and its colour is no longer white. By 140
        // seconds it is night, and the lamp shows its bug and mesh.
        game.Do("wait 60");
        Assert.True(sun.shadowStrength < 0.9f);
        Assert.NotEqual(Color.white, sun.color);
        game.Do("wait 80");
        Assert.Equal(DayNightCycleBehaviour.TimeOfDay.nighttime, DayNightCycleBehaviour.instance.timeOfDay);
        LightBehaviour lamp = GameRun.Find<LightBehaviour>("lamp");
        Assert.True(lamp.bug.activeSelf);
        Assert.True(lamp.meshRen.enabled);
        // By 200 seconds some creatures sleep and at most 11 remain active. Midday brings back
        // daytime, wakes them all and restores the white sun.
        game.Do("wait 60");
        Assert.NotEmpty(NPCMovementManager.instance.sleepingNpcs);
        Assert.True(NPCMovementManager.instance.npcs.Count <= 11);
        game.Do("press Midday", "wait 6");
        Assert.Equal(DayNightCycleBehaviour.TimeOfDay.daytime, DayNightCycleBehaviour.instance.timeOfDay);
        Assert.Empty(NPCMovementManager.instance.sleepingNpcs);
        Assert.Equal(Color.white, sun.color);
    }

    [Fact]
    public void IdleShowcase()
    {
        using var game = new GameRun();
        Canvas menu = ChooseLanguageSceneBehaviour.instance.canvas.GetComponent<Canvas>();
        // A key on the language menu, followed by 2 seconds, starts the showcase. The menu canvas
        // is hidden and the camera moves in closer.
        Assert.Contains("Press Any Key: Press any key", game.Do("key Tab", "wait 2"));
        Assert.False(menu.enabled);
        Assert.True(CameraBehaviour.instance.transform.localPosition.z > -10);
        // Return brings the menu back. It stays for the next 49 seconds and is hidden again by 51
        // seconds.
        game.Do("key Return");
        Assert.True(menu.enabled);
        Assert.True(CameraBehaviour.instance.enabled);
        game.Do("wait 49");
        Assert.True(menu.enabled);
        game.Do("wait 2");
        Assert.False(menu.enabled);
    }

    [Fact]
    public void GraphicsToggles()
    {
        using var game = Playing();
        Light sun = DayNightCycleBehaviour.instance.GetComponent<Light>();
        // Shadows flips the sun between no shadows and hard shadows.
        game.Do("key Escape", "wait 1", "press Shadows");
        Assert.Equal(LightShadows.None, sun.shadows);
        game.Do("press Shadows");
        Assert.Equal(LightShadows.Hard, sun.shadows);
        // Anti-aliasing turns off all three of the camera's jitter, reprojection and velocity
        // components.
        game.Do("press Anti-aliasing");
        Camera camera = PlayerMovement.instance.cam;
        Assert.False(camera.GetComponent<FrustumJitter>().enabled);
        Assert.False(camera.GetComponent<TemporalReprojection>().enabled);
        Assert.False(camera.GetComponent<VelocityBuffer>().enabled);
    }

    [Fact]
    public void SoundsAndEvents()
    {
        using var game = new GameRun();
        string chosen = game.Do("wait 2", "press German", "wait 0.5");
        Assert.Contains("[sound] click", chosen);
        Assert.Contains("[analytics] Language: german", chosen);
        string talk = game.Do("click Bird", "wait 6");
        Assert.Contains("[sound] footsteps (loop)", talk);
        Assert.Contains("[sound] talk", talk);
        // The Level 1 analytics event is logged once the first word is answered.
        Assert.Contains("[analytics] Level 1", game.Do("type girl", "key Return", "wait 1"));
    }

    [Fact]
    public void Scenery()
    {
        using var game = new GameRun();
        game.Do("wait 2", "press Deutsch", "press Englisch", "wait 1");
        Material water = GameRun.Find<MeshRenderer>("sea").material;
        Vector2 offset = water.mainTextureOffset;
        Transform boat = GameRun.Find<Transform>("boat");
        game.Do("wait 3");
        // The sea's texture offset changes over time.
        Assert.NotEqual(offset.x, water.mainTextureOffset.x);
        // The precision argument compares to 1 decimal place, so the boat's x must round to 170.0,
        // while its z stays within 25 to 79 and is below 79 six seconds later.
        Assert.Equal(170, boat.position.x, 1);
        Assert.InRange(boat.position.z, 25, 79);
        game.Do("wait 6");
        Assert.True(boat.position.z < 79);
        Assert.False(GameRun.Find<MeshRenderer>("Collider Mesh").enabled);
        // The collider mesh is not drawn, and the measured frame rate sits between 59 and 60.
        Assert.InRange(FrameRateBehaviour.instance.frameRate, 59, 60);
        Assert.Contains("Menu Title: Pause", game.Do("key Escape", "wait 1"));
    }

    [Fact]
    public void HoudiniTypesKeepTheirNativeLayout()
    {
        // These enum values and marshalled sizes must match the native API. For example,
        // packedPrimInstancingMode sits at byte offset 20 of the 32-byte HAPI_CookOptions.
        Assert.Equal(-1, (int)HAPI_PackedPrimInstancingMode.HAPI_PACKEDPRIM_INSTANCING_MODE_INVALID);
        Assert.Equal(2, (int)HAPI_PackedPrimInstancingMode.HAPI_PACKEDPRIM_INSTANCING_MODE_FLAT);
        Assert.Equal(3, (int)HAPI_PackedPrimInstancingMode.HAPI_PACKEDPRIM_INSTANCING_MODE_MAX);
        Assert.Equal(32, Marshal.SizeOf<HAPI_CookOptions>());
        Assert.Equal(20, (int)Marshal.OffsetOf<HAPI_CookOptions>("packedPrimInstancingMode"));
        Assert.Equal(8, Marshal.SizeOf<HAPI_MaterialInfo>());
        Assert.Equal(28, Marshal.SizeOf<HAPI_CurveInfo>());
        // DEFAULT4 is the same value as RGBA.
        Assert.Equal(HAPI_ImagePacking.HAPI_IMAGE_PACKING_RGBA, HAPI_ImagePacking.HAPI_IMAGE_PACKING_DEFAULT4);
        // OBJ and SOP are distinct bits whose OR is 3.
        Assert.Equal(3, (int)(HAPI_NodeType.HAPI_NODETYPE_OBJ | HAPI_NodeType.HAPI_NODETYPE_SOP));
    }
}
