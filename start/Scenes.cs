/*
 * The game's three scenes, built in code in place of the engine's scene files: only the objects the
 * scripts look up, with the fields and button wiring a scene would set. There is no art: meshes,
 * sprites, sounds and fonts are named placeholders.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Register maps each scene name to the method that builds it in Engine.sceneBuilders, so the loads
/// of "BaseScene", "CityScene" and "ConceptScene" made by BaseSceneBehaviour and Host find the
/// objects built here.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.sceneBuilders["BaseScene"] = BaseScene;
        Engine.sceneBuilders["CityScene"] = CityScene;
        Engine.sceneBuilders["ConceptScene"] = ConceptScene;
    }

    /// <summary>
    /// The position is local, so it is a world position when there is no parent and an offset from
    /// the parent otherwise.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// UI objects created inactive are the panels and hints a script turns on later.
    /// </summary>
    static GameObject UI(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name, true);
        g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// A legacy Text label, the kind Host reads both to print texts and to find buttons by label.
    /// </summary>
    static Text Label(string name, Transform parent, string text)
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text = "", bool active = true)
    {
        TextMeshProUGUI t = UI(name, parent, active).AddComponent<TextMeshProUGUI>();
        t.text = text;
        // The colour is opaque, and Host.PrintTexts skips text whose alpha is zero.
        t.color = Color.black;
        return t;
    }

    /// <summary>
    /// The label becomes a child named after the button plus " Label"; the pause menu later finds
    /// its labels by that suffix. A null label leaves the button without text, and a null action
    /// leaves it to the caller to add a listener.
    /// </summary>
    static Button Button(string name, Transform parent, string label, Action onClick, bool active = true)
    {
        GameObject g = UI(name, parent, active);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        if (label != null) Label(name + " Label", g.transform, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static PopVisible Pops(GameObject g, bool popOnStart, bool menu = false)
    {
        PopVisible p = g.AddComponent<PopVisible>();
        p.popOnStart = popOnStart;
        // dontHide is set for every object given PopVisible here; menus also get no start delay
        // and are disabled when hidden.
        p.dontHide = true;
        if (menu)
        {
            p.startDelay = 0;
            p.disableOnHide = true;
        }
        return p;
    }

    /// <summary>
    /// Both entries ignore the event data and call the given action; Host.PointTo fires them when
    /// the pointer reaches this object or one of its children, and when it leaves.
    /// </summary>
    static void PointerTrigger(GameObject g, Action enter, Action exit)
    {
        EventTrigger trigger = g.AddComponent<EventTrigger>();
        foreach (var (type, call) in new[] { (EventTriggerType.PointerEnter, enter), (EventTriggerType.PointerExit, exit) })
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(data => call());
            trigger.triggers.Add(entry);
        }
    }

    static Material Mat(string name, Color color)
    {
        var m = new Material(null) { name = name };
        // The colour is stored under "_Color", the key CityScene reads back for the snow's
        // original colours.
        m.SetColor("_Color", color);
        return m;
    }

    static MeshRenderer Mesh(GameObject g, params Material[] materials)
    {
        MeshRenderer r = g.AddComponent<MeshRenderer>();
        r.sharedMaterials = materials;
        return r;
    }

    static BoxCollider Box(GameObject g, float sx, float sy, float sz)
    {
        // The centre sits half the height up, so the box stands on the object's origin: a box 2
        // high spans y 0 to 2.
        BoxCollider c = g.AddComponent<BoxCollider>();
        c.size = new Vector3(sx, sy, sz);
        c.center = new Vector3(0, sy / 2, 0);
        return c;
    }

    /// <summary>
    /// A clip with only a name; AudioManagerBehaviour.PlayUiSound finds UI clips by these names,
    /// such as "click".
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioSource Source(string name, Transform parent, AudioClip clip, bool loop = false)
    {
        AudioSource s = Obj(name, parent).AddComponent<AudioSource>();
        s.clip = clip;
        // Footsteps are built to loop, so StartWalking keeps them going until StopWalking.
        s.loop = loop;
        return s;
    }

    /// <summary>
    /// Builds the managers other scripts reach through their static instance fields, then
    /// BaseSceneBehaviour, whose Awake adds CityScene beside this scene.
    /// </summary>
    static void BaseScene()
    {
        Obj("PlayerManager").AddComponent<PlayerManager>();
        Obj("LocalizationManager").AddComponent<LocalizationManager>();
        DialogueManager dialogue = Obj("DialogueManager").AddComponent<DialogueManager>();
        // The story asset goes into a non-public field, so it is set by reflection.
        typeof(DialogueManager).GetField("inkJsonAsset", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(dialogue, Resources.Load<TextAsset>("story"));
        // The Latin font also starts as the current native font.
        dialogue.latinFont = dialogue.currentNativeFont = new TextMeshProFont { name = "Latin" };
        dialogue.cyrillicFont = new TextMeshProFont { name = "Cyrillic" };
        dialogue.chineseFont = new TextMeshProFont { name = "Chinese" };
        dialogue.japaneseFont = new TextMeshProFont { name = "Japanese" };
        dialogue.koreanFont = new TextMeshProFont { name = "Korean" };
        dialogue.greekFont = new TextMeshProFont { name = "Greek" };

        AudioManagerBehaviour audio = Obj("AudioManager").AddComponent<AudioManagerBehaviour>();
        // The UI source starts with no clip because PlayUiSound assigns one of uiClips before each
        // play.
        audio.uiSource = Source("UI Sounds", audio.transform, null);
        audio.talkSource = Source("Talk Sound", audio.transform, Clip("talk"));
        audio.walkingSource = Source("Footsteps", audio.transform, Clip("footsteps"), true);
        audio.uiClips = new List<AudioClip> { Clip("click"), Clip("success"), Clip("failure"), Clip("walkClick") };

        Obj("AnalyticsManager").AddComponent<AnalyticsManager>();
        Obj("AssignDialogue").AddComponent<AssignDialogueBehaviour>();
        Obj("EventSystem").AddComponent<EventSystem>();
        BaseSceneBehaviour baseScene = Obj("BaseScene").AddComponent<BaseSceneBehaviour>();
        baseScene.selectedTexture = new Texture2D { name = "Selected Cursor" };
        baseScene.normalTexture = new Texture2D { name = "Cursor" };
    }

    static void CityScene()
    {
        Material leaves = Mat("Leaves", new Color(0.2f, 0.6f, 0.2f)), roofs = Mat("Roof Tiles", new Color(0.7f, 0.2f, 0.1f));
        Material wood = Mat("Wood", new Color(0.5f, 0.3f, 0.1f)), stone = Mat("Stone", new Color(0.5f, 0.5f, 0.5f));

        // The sun carries both the light and the day-and-night cycle; the bug handed to the cycle
        // is a plain stone-coloured object.
        GameObject sun = Obj("Sun");
        sun.AddComponent<Light>();
        DayNightCycleBehaviour dayNight = sun.AddComponent<DayNightCycleBehaviour>();
        dayNight.dayTimeColor = Color.white;
        dayNight.duskColor = new Color(1, 0.6f, 0.3f);
        dayNight.nightTimeColor = new Color(0.1f, 0.1f, 0.3f);
        dayNight.bug = Obj("Bug");
        Mesh(dayNight.bug, stone);

        // Ground at y -1 with a box 1 high spans y -1 to 0, so its top is the walking level; it
        // covers x -150 to 150 and z -60 to 270.
        Box(Obj("ground", null, 0, -1, 105), 300, 1, 330);
        // The sea spans x 160 to 260, so the foam at x 160 sits on its edge with the ground.
        GameObject sea = Obj("sea", null, 210, -1, 105);
        Box(sea, 100, 1, 330);
        Mesh(sea, Mat("Water", new Color(0.2f, 0.4f, 0.8f)));
        sea.AddComponent<MovingTexture>();
        GameObject foam = Obj("Foam", null, 160, 0, 105);
        foam.AddComponent<MeshFilter>().mesh = new UnityEngine.Mesh { name = "Foam" };
        foam.AddComponent<FoamMovementBehaviour>();
        // The wall stands at x -145, near the ground's western edge at -150.
        GameObject wall = Obj("Collider Mesh", null, -145, 0, 105);
        Mesh(wall, stone);
        wall.AddComponent<ColliderBehaviour>();
        GameObject heightZone = Obj("Camera Height Zone", null, -20, 0, 20);
        // The zone is a trigger, so the player passes through it while ChangeCameraHeightBehaviour
        // reacts to entering it.
        Box(heightZone, 10, 0.2f, 10).isTrigger = true;
        ChangeCameraHeightBehaviour zone = heightZone.AddComponent<ChangeCameraHeightBehaviour>();
        zone.enterY = 15;
        zone.enterZ = -6;

        GameObject player = Obj("Player");
        // The "Player" tag and the collider raised 1 unit let other scripts find and hit the
        // player; PlayerMovement steers through the agent at speed 6.
        player.tag = "Player";
        player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        NavMeshAgent agent = player.AddComponent<NavMeshAgent>();
        agent.speed = 6;
        player.AddComponent<Animator>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.navMeshAgent = agent;

        // The camera starts at (0, 10, -10), the same as its follow offset from a player at the
        // origin, and the offset limits allow 10 units sideways and 5 units forwards or back.
        GameObject cameraObject = Obj("Main Camera", null, 0, 10, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        movement.cam = camera;
        CameraBehaviour follow = cameraObject.AddComponent<CameraBehaviour>();
        follow.player = player.transform;
        follow.offsetPosition = new Vector3(0, 10, -10);
        follow.posSmoothing = 3;
        follow.rotSmoothing = 3;
        follow.minXOffset = -10;
        follow.maxXOffset = 10;
        follow.minZOffset = -5;
        follow.maxZOffset = 5;
        // The bubble camera must remain the camera's first child, because the creature manager
        // below fetches it with GetChild(0).
        Obj("Bubble Camera", cameraObject.transform).AddComponent<Camera>();
        cameraObject.AddComponent<FrustumJitter>();
        cameraObject.AddComponent<TemporalReprojection>();
        cameraObject.AddComponent<VelocityBuffer>();
        SpectatorModeBehaviour spectator = cameraObject.AddComponent<SpectatorModeBehaviour>();
        GameObject popUpCamera = Obj("PopUp Camera");
        popUpCamera.AddComponent<Camera>();
        // The pop-up camera stays off until the pop-up code turns it on.
        popUpCamera.SetActive(false);

        // Each name is the speaker prefix AssignDialogueBehaviour matches before the colon.
        // Sentence counts pair with places: Bird has 3 lines at its first place and 1 at its
        // second, and Crocodile 3 at its only place.
        Character("Bird", new[] { new Vector3(6, 0, 10), new Vector3(-8, 0, 40) }, 3, 1);
        Character("Rabbit", new[] { new Vector3(-6, 0, 14), new Vector3(-12, 0, 30) }, 2, 2);
        Character("Crocodile", new[] { new Vector3(12, 0, 30) }, 3);

        // Each word object is given as name, x and z, and stands on the ground at y 0; the boat at
        // x 170 is out on the sea.
        var things = new (string, float, float, Material)[] {
            ("tree", -4, 6, leaves), ("fence", -8, 2, wood), ("roof", 8, -4, roofs), ("curtain", 10, 2, stone), ("flower", -2, -6, leaves),
            ("book", 3, -8, wood), ("bread", 5, -8, wood), ("bottle", 7, -8, stone), ("glass", 9, -8, stone), ("bench", -6, -4, wood),
            ("door", 12, -4, wood), ("window", 14, -4, stone), ("car", -12, 8, stone), ("bus stop", -14, 0, stone), ("chair", -10, -8, wood),
            ("statue", 0, -12, stone), ("lamp", 4, 2, stone), ("boat", 170, 20, wood)
        };
        var popUps = new Dictionary<string, GameObject>();
        foreach (var (name, x, z, material) in things)
        {
            GameObject g = Obj(name, null, x, 0, z);
            Box(g, 1, 2, 1);
            Mesh(g, material);
            // Only the object named "bus stop" is flagged as the bus stop.
            g.AddComponent<PopUpBehaviour>().isBusStop = name == "bus stop";
            popUps[name] = g;
        }
        // The boat sails from x 170, z 20 to z 80 and returns the way it came.
        FromAToBBehaviour sailing = popUps["boat"].AddComponent<FromAToBBehaviour>();
        sailing.points = new List<Vector3> { new Vector3(170, 0, 80) };
        sailing.comeBackSameWay = true;
        Lamp(popUps["lamp"]);
        Lamp(Obj("Street Lamp", null, -40, 0, 60));

        // Broken and fixed bridges are added in the same order, so index 0 pairs district 1 at z
        // 137.5 and index 1 pairs district 2 at z 227.5; each fixed bridge waits inactive at its
        // broken one's z.
        GateProgressBehaviour gates = Obj("Bridges").AddComponent<GateProgressBehaviour>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject broken = Obj("Broken Bridge " + i, null, 0, 0, i == 1 ? 137.5f : 227.5f);
            broken.AddComponent<BrokenBridgeBehaviour>().districtNumber = i;
            GameObject whole = Obj("Fixed Bridge " + i, null, 0, 0, broken.transform.position.z);
            whole.SetActive(false);
            gates.brokenBridges.Add(broken);
            gates.fixedBridges.Add(whole);
        }

        // Twelve destinations, each row an x and a z.
        float[,] places = { { 3, 3 }, { -3, 4 }, { 4, -3 }, { -4, -2 }, { 15, 20 }, { -20, 35 }, { 100, 0 }, { -100, 20 }, { 0, 110 }, { 80, 80 }, { -80, 70 }, { 60, -70 } };
        for (int i = 0; i < places.GetLength(0); i++)
        {
            GameObject d = Obj("Destination " + i, null, places[i, 0], 0, places[i, 1]);
            d.AddComponent<SpriteRenderer>();
            d.AddComponent<NPCDestination>();
        }
        NPCMaterialManager skins = Obj("NPC Materials").AddComponent<NPCMaterialManager>();
        // Each of the three skin lists gets its own brown and white materials, and each clothing
        // list its own red and blue.
        foreach (var list in new[] { skins.skinMaterials, skins.skinMaterialsBunny, skins.skinMaterialsPinguin })
        {
            list.Add(Mat("Fur Brown", new Color(0.5f, 0.35f, 0.2f)));
            list.Add(Mat("Fur White", Color.white));
        }
        foreach (var list in new[] { skins.clothingMaterials, skins.clothingMaterialsBunny, skins.clothingMaterialsPinguin })
        {
            list.Add(Mat("Cloth Red", new Color(0.8f, 0.1f, 0.1f)));
            list.Add(Mat("Cloth Blue", new Color(0.1f, 0.2f, 0.8f)));
        }
        NPCMovementManager creatures = Obj("Creatures").AddComponent<NPCMovementManager>();
        creatures.bubbleCamera = cameraObject.transform.GetChild(0).GetComponent<Camera>();
        // The four creature templates pair an object name with a model child name, such as "Bunny"
        // with "Rabbit".
        creatures.creaturePrefabs = new List<GameObject> { Creature("Bunny", "Rabbit"), Creature("Penguin", "Penguin"), Creature("Cow", "Cow"), Creature("Turtle", "Turtle") };

        WeatherBehaviour weather = Obj("Weather").AddComponent<WeatherBehaviour>();
        GameObject snow = Obj("Snow", weather.transform);
        weather.rainObjects = new List<ParticleSystem> { Obj("Rain", weather.transform).AddComponent<ParticleSystem>() };
        weather.snowObjects = new List<ParticleSystem> { snow.AddComponent<ParticleSystem>() };
        weather.windObjects = new List<ParticleSystem> { Obj("Wind", weather.transform).AddComponent<ParticleSystem>() };
        // The snow object carries both a particle system and SnowBehaviour. Snowy materials and
        // original colours are listed in the same order, leaves then roofs, and SnowBehaviour
        // starts disabled.
        weather.snowBehaviour = snow.AddComponent<SnowBehaviour>();
        weather.snowBehaviour.snowyMaterials = new List<Material> { leaves, roofs };
        weather.snowBehaviour.orignalColors = new List<Color> { leaves.GetColor("_Color"), roofs.GetColor("_Color") };
        weather.snowBehaviour.enabled = false;

        Transform canvas = UI("Canvas", null).transform;
        // This Canvas is what makes every object under it count as UI for Host.
        canvas.gameObject.AddComponent<Canvas>();
        movement.moveTutorial = Tmp("Move Tutorial", canvas, "Click on the ground to walk there", false).gameObject;
        Label("FPS", canvas, "").gameObject.AddComponent<FrameRateBehaviour>();
        Fader("Scene Fader", canvas, false);

        // The pause button shows "Menu"; its menu starts hidden, opens through
        // PauseMenuBehaviour.Open, and passes pointer entry and exit to the same behaviour.
        PauseMenuBehaviour pause = Button("Pause", canvas, "Menu", null).gameObject.AddComponent<PauseMenuBehaviour>();
        pause.GetComponent<Button>().onClick.AddListener(pause.Open);
        pause.menu = UI("Pause Menu", canvas, false);
        Pops(pause.menu, true, true);
        PointerTrigger(pause.menu, pause.OnPointerEnter, pause.OnPointerExit);
        Label("Menu Title", pause.menu.transform, "Paused").gameObject.AddComponent<TranslateOnAwake>();
        pause.credits = UI("Credits Panel", pause.menu.transform, false);
        Label("Credits Text", pause.credits.transform, "Made with love on a small island");
        // The confirm dialog starts active with empty text, which Host does not print; the Yes and
        // No labels do print.
        GameObject confirmDialog = UI("Confirm Dialog", canvas);
        ConfirmDialogueBehaviour confirm = confirmDialog.AddComponent<ConfirmDialogueBehaviour>();
        confirm.text = Tmp("Confirm Text", confirmDialog.transform);
        Button("Yes", confirmDialog.transform, "Yes", confirm.Yes);
        Button("No", confirmDialog.transform, "No", confirm.No);
        // Builds a button action that sets the question and its type, shows the dialog and closes
        // the pause menu; "Quit" asks "Do you want to quit?".
        Action Ask(ConfirmDialogueBehaviour.ConfirmType type, string question) => () =>
        {
            confirm.confirmType = type;
            confirm.text.text = question;
            confirm.open = true;
            confirmDialog.SetActive(true);
            pause.Close();
        };
        Button("Credits", pause.menu.transform, "Credits", () => pause.credits.SetActive(true));
        Button("Restart", pause.menu.transform, "Restart", Ask(ConfirmDialogueBehaviour.ConfirmType.restart, "Delete your progress and start again?"));
        Button("Quit", pause.menu.transform, "Quit", Ask(ConfirmDialogueBehaviour.ConfirmType.quit, "Do you want to quit?"));
        // The loop adds TranslateOnAwake to labels ending in " Label" that the menu holds at this
        // point, and it runs before the toggles below are built.
        foreach (Text label in pause.menu.GetComponentsInChildren<Text>())
        {
            if (label.name.EndsWith(" Label")) label.gameObject.AddComponent<TranslateOnAwake>();
        }
        Light sunLight = sun.GetComponent<Light>();
        foreach (bool aa in new[] { false, true })
        {
            GameObject g = UI(aa ? "Anti-aliasing" : "Shadows", pause.menu.transform);
            Toggle toggle = g.AddComponent<Toggle>();
            Label(g.name + " Label", g.transform, g.name);
            PerformanceToggleBehaviour performance = g.AddComponent<PerformanceToggleBehaviour>();
            performance.aa = aa;
            performance.light = sunLight;
            // Each pass of the loop has its own aa variable, so the Shadows toggle calls
            // ToggleShadows and the Anti-aliasing toggle calls ToggleAA.
            toggle.onValueChanged.Add(on => { if (aa) performance.ToggleAA(); else performance.ToggleShadows(); });
        }

        // The dictionary is wired like the pause menu: a "Words" button opens a hidden panel with
        // pointer triggers.
        DictionaryMenuBehaviour dictionary = Button("Dictionary", canvas, "Words", null).gameObject.AddComponent<DictionaryMenuBehaviour>();
        dictionary.GetComponent<Button>().onClick.AddListener(dictionary.Open);
        dictionary.dictionary = UI("Dictionary Panel", canvas, false);
        Pops(dictionary.dictionary, true, true);
        PointerTrigger(dictionary.dictionary, dictionary.OnPointerEnter, dictionary.OnPointerExit);
        Label("Dictionary Title", dictionary.dictionary.transform, "Dictionary").gameObject.AddComponent<TranslateOnAwake>();
        dictionary.wordCount = Tmp("Word Count", dictionary.dictionary.transform);
        dictionary.scrollbar = UI("Scrollbar", dictionary.dictionary.transform).AddComponent<Scrollbar>();
        // Entry is a template holding a translation with a sound button and a pronunciation line.
        TextMeshProUGUI entry = Tmp("Entry", UI("Entries", dictionary.dictionary.transform).transform);
        dictionary.entry = entry.gameObject;
        TextMeshProUGUI translation = Tmp("Translation", entry.transform);
        Button("Sound", translation.transform, null, null).gameObject.AddComponent<TTSBehaviour>();
        Tmp("Pronunciation", entry.transform);

        GameObject popUp = UI("PopUp", canvas);
        Pops(popUp, false);
        Tmp("Word", popUp.transform);
        Tmp("Fanfare", popUp.transform);
        PopUpObject popUpObject = popUp.AddComponent<PopUpObject>();
        popUpObject.popUpCamera = popUpCamera.GetComponent<Camera>();
        popUpObject.outLineShader = new Shader { name = "Outline" };
        // The pop-up gets its own fader, which starts inactive and is flagged as the pop-up fader.
        popUpObject.popUpSceneFader = Fader("PopUp Fader", canvas, true);
        popUpObject.outlineColor = Color.white;
        popUpObject.speechBubbleColor = new Color(1, 0.9f, 0.5f);

        // The script toggle has no Text label, only an empty TextMeshPro one, so Host can press it
        // only by its name.
        ToggleNativeScript script = Button("Script Toggle", canvas, null, null).gameObject.AddComponent<ToggleNativeScript>();
        script.GetComponent<Button>().onClick.AddListener(script.ToggleScript);
        Tmp("Script Label", script.transform);
        Button("Midday", canvas, "Midday", dayNight.GoToMidday);
        // The "Press any key" sign starts hidden.
        spectator.pressButtonSign = Tmp("Press Any Key", canvas, "Press any key", false).gameObject;

        // The language menu is a separate root Canvas; BaseSceneBehaviour.CityScene turns this
        // object off when play starts.
        GameObject menu = UI("Language Menu", null);
        menu.AddComponent<Canvas>();
        ChooseLanguageSceneBehaviour languages = menu.AddComponent<ChooseLanguageSceneBehaviour>();
        languages.canvas = menu;
        languages.wantToLearnText = Label("Want To Learn", menu.transform, "I want to learn");
        languages.toEnglishparent = UI("Native Languages", menu.transform);
        languages.toEnglishparent.AddComponent<HorizontalLayoutGroup>();
        languages.languageDetails = Label("Language Details", UI("Language Details Panel", menu.transform, false).transform, "");
        Pops(languages.languageDetails.transform.parent.gameObject, false);
        // The language button and its column have no parent and are marked as assets, like the
        // creature templates.
        GameObject button = Button("Language Button", null, null, null).gameObject;
        Pops(button, true);
        Label("Label", button.transform, "");
        button.asset = true;
        languages.languageButtonPrefab = button;
        languages.languageButtonParent = UI("Language Column", null);
        languages.languageButtonParent.asset = true;
    }

    static void Character(string name, Vector3[] places, params int[] sentences)
    {
        // The character starts at its first location, so every character needs at least one place.
        GameObject g = Obj(name, null, places[0].x, 0, places[0].z);
        g.tag = "NPC";
        g.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        NPCDialogue dialogue = g.AddComponent<NPCDialogue>();
        dialogue.characterLocations.AddRange(places);
        dialogue.sentencesPerLocation.AddRange(sentences);
        // The "UI" child sits 2.5 units above the character.
        Obj("UI", g.transform, 0, 2.5f, 0);
    }

    static void Lamp(GameObject g)
    {
        LightBehaviour lamp = g.AddComponent<LightBehaviour>();
        // The glow starts disabled, and the bug's resting point is half a unit above the lamp;
        // LightBehaviour registers the lamp with the day-and-night cycle when it starts.
        lamp.meshRen = Mesh(Obj("Glow", g.transform, 0, 2, 0), Mat("Glow", new Color(1, 1, 0.6f)));
        lamp.meshRen.enabled = false;
        lamp.bugPos = new Vector3(0, 0.5f, 0);
    }

    static GameObject Fader(string name, Transform canvas, bool popUp)
    {
        // The scene fader starts active and the pop-up fader inactive; each has Left and Right
        // children.
        GameObject g = UI(name, canvas, !popUp);
        g.AddComponent<SceneFaderBehaviour>().popUpSceneFader = popUp;
        UI("Left", g.transform);
        UI("Right", g.transform);
        return g;
    }

    static GameObject Creature(string name, string model)
    {
        GameObject g = Obj(name);
        // Creatures are templates marked as assets, given a sound heard within 15 units and three
        // named clips.
        g.asset = true;
        g.AddComponent<NavMeshAgent>();
        g.AddComponent<AudioSource>().hearingDistance = 15;
        NPCMovement movement = g.AddComponent<NPCMovement>();
        movement.audioClips = new List<AudioClip> { Clip("moo"), Clip("caw"), Clip("hop") };
        GameObject body = Obj(model, g.transform);
        body.AddComponent<Animator>();
        body.AddComponent<ProceduralCreatureBehaviour>();
        GameObject parts = Obj("Body", body.transform);
        // The skin and cloth renderers start with no materials.
        Mesh(Obj("skin", parts.transform));
        Mesh(Obj("cloth", parts.transform));
        GameObject bubble = Obj("Thought Bubble", g.transform, 0, 3, 0);
        bubble.tag = "ThoughtBubble";
        bubble.AddComponent<SpriteRenderer>();
        bubble.AddComponent<BoxCollider>();
        bubble.AddComponent<CameraFacingBillboard>();
        bubble.AddComponent<WalkingNPCBubbleBehaviour>();
        // The thought text is world TextMeshPro, which Host prints without a colour check.
        Obj("Thought Text", bubble.transform).AddComponent<TextMeshPro>();
        return g;
    }

    /// <summary>
    /// This scene is rebuilt each time BaseSceneBehaviour.Continue loads it for a new line, so no
    /// state kept here outlives one line.
    /// </summary>
    static void ConceptScene()
    {
        GameObject ui = UI("Concept UI", null);
        ui.AddComponent<Canvas>();
        ConceptSceneBehaviour concept = ui.AddComponent<ConceptSceneBehaviour>();
        concept.uiParent = ui;
        concept.npcSpriteRen = UI("Character Picture", ui.transform).AddComponent<Image>();
        GameObject bubble = UI("Speech Bubble", ui.transform);
        Pops(bubble, true);
        concept.speechBubble = Tmp("Speech", bubble.transform);
        concept.purpleWordTutorialText = Tmp("Purple Word Tutorial", UI("Purple Word Panel", ui.transform, false).transform,
            "Purple words are words you already know");
        concept.wordToLearnText = Tmp("Word To Learn", ui.transform);

        // The picture game starts hidden, with three pictures, a help button, its explanation and
        // an answer box.
        concept.conceptParent = UI("Picture Game", ui.transform, false);
        concept.conceptImages = new List<Image>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject picture = UI("Picture " + i, concept.conceptParent.transform);
            concept.conceptImages.Add(picture.AddComponent<Image>());
            Pops(picture, true);
        }
        concept.helpButton = Button("Help", concept.conceptParent.transform, "Help", concept.Help);
        Pops(concept.helpButton.gameObject, true);
        concept.helpExplanation = Label("Help Explanation", concept.conceptParent.transform, "Help shows another picture for a life").gameObject;
        GameObject answerBox = UI("Answer Box", concept.conceptParent.transform);
        Pops(answerBox, true);
        // This is the field Host's "type" command writes to once it has the focus.
        concept.inputField = UI("Answer", answerBox.transform).AddComponent<InputField>();

        concept.selectWordParent = UI("Word Game", ui.transform, false);
        concept.selectWordExplanation = Label("Word Question", concept.selectWordParent.transform, "");
        Transform choices = UI("ButtonParent", concept.selectWordParent.transform).transform;
        // The three choice buttons get empty labels and no click actions here.
        for (int i = 1; i <= 3; i++) Pops(Button("Choice " + i, choices, "", null).gameObject, true);

        concept.answerQuestionUIParent = UI("Question", ui.transform, false);
        concept.playerSpeechBubble = Tmp("Player Answer", concept.answerQuestionUIParent.transform);
        Button("Other Answer", concept.answerQuestionUIParent.transform, "Other answer", concept.ToggleAnswerText);
        Button("Answer", concept.answerQuestionUIParent.transform, "Answer", concept.AnswerQuestion);

        concept.continueButton = Button("Continue", ui.transform, "Continue", concept.Continue, false).gameObject;
        // The continue text is the label child that Button created for the button.
        concept.continueText = concept.continueButton.GetComponentInChildren<Text>();
        concept.livesParent = UI("Lives", ui.transform);
        UI("Life", concept.livesParent.transform).AddComponent<Image>();
        // The swap-script button starts hidden and has only an empty TextMeshPro label.
        concept.swapScriptButton = Button("Swap Script", ui.transform, null, concept.SwapScripts, false).gameObject;
        Tmp("Swap Script Label", concept.swapScriptButton.transform);
    }
}
