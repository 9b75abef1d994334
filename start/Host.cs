/*
 * The start program: the host's part of the engine. It registers the scenes, loads "BaseScene", runs
 * frames at 60 a game second and carries out typed commands, one a line. After each command it
 * prints every visible text that changed, as NAME: text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game without a window: Main feeds it one typed line at a time, Run turns each command
/// into pointer, key or text state on Engine and steps frames, and PrintTexts then reports what the
/// player would now read.
/// </summary>
public class Host
{
    /// <summary>
    /// Maps each text component printed before to the escaped text it showed then, so PrintTexts
    /// can print only changes; entries for texts that stopped being visible are dropped.
    /// </summary>
    readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
    /// <summary>
    /// The object the pointer is over and all its ancestors, as set by the last PointTo; it starts
    /// empty, so the first PointTo fires only enter events.
    /// </summary>
    List<GameObject> pointerOn = new List<GameObject>();

    /// <summary>
    /// Output, prefs path and random seed are set before any scene is built, so scripts running in
    /// the first frames already use them and one seed replays one run. Three frames let BaseScene
    /// load and the scenes it starts come up. With shown still empty, the first PrintTexts prints
    /// every visible text.
    /// </summary>
    public Host(TextWriter output, int seed, string prefsPath)
    {
        Engine.output = output;
        PlayerPrefs.path = prefsPath;
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        SceneManager.LoadSceneAsync("BaseScene");
        Frames(3);
        PrintTexts(false);
    }

    public bool Quit => Engine.quitting;

    /// <summary>
    /// Flags are read in pairs: "--seed 7 --prefs a.json" sets both, an unknown flag is skipped
    /// with its value, and a flag with no value after it is ignored. Without --seed the tick count
    /// is used, so runs differ.
    /// </summary>
    public static int Main(string[] args)
    {
        int seed = Environment.TickCount;
        string prefs = "playerprefs.json";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--prefs") prefs = args[i + 1];
        }
        var host = new Host(Console.Out, seed, prefs);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) host.Run(line);
        // When input ends before a quit, the same quit command a user could type is run, so the
        // game ends the same way.
        if (!host.Quit) host.Run("quit");
        return 0;
    }

    public void Run(string line)
    {
        // Splitting into at most two parts keeps spaces in the argument: "press Bus stop" gives
        // the command "press" and the argument "Bus stop".
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "": return;
            case "click": Click(arg); break;
            case "press": Press(arg); break;
            case "hover": Hover(arg, true); break;
            case "leave": Hover(arg, false); break;
            case "drag": Drag(arg); break;
            case "key":
                // Enum.TryParse is case-sensitive here, so "Space" names a key and "space" does
                // not.
                if (!Enum.TryParse(arg, out KeyCode key)) { Engine.Print("[host] no key " + arg); return; }
                Engine.keysDown.Add(key);
                Frames(1);
                break;
            case "type":
                // Text goes only into a field that has the focus and can take input; otherwise
                // nothing changes and nothing is printed.
                if (InputField.focused == null || !InputField.focused.isFocused || !InputField.focused.interactable)
                {
                    Engine.Print("[host] no input field has the focus");
                    return;
                }
                InputField.focused.text = arg;
                Frames(1);
                break;
            // Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames and "wait
            // 2" runs 120; a negative time runs none.
            case "wait": Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)); break;
            // Returns at once because PrintTexts(true) has already printed every visible text and
            // updated shown.
            case "look": PrintTexts(true); return;
            case "quit": Application.Quit(); return;
            default: Engine.Print("[host] unknown command " + words[0]); return;
        }
        PrintTexts(false);
    }

    static void Frames(int count)
    {
        // Stops early when the game quits partway, so no frames run after quitting.
        for (int i = 0; i < count && !Engine.quitting; i++) Engine.Frame();
    }

    static IEnumerable<GameObject> Ancestors(GameObject g)
    {
        // Yields the object itself first, then each parent up to the root.
        for (Transform t = g.transform; t != null; t = t.parent) yield return t.gameObject;
    }

    /// <summary>
    /// An object counts as UI when it or any ancestor has a Canvas, whether that canvas is on or
    /// off.
    /// </summary>
    static bool IsUI(GameObject g) => Ancestors(g).Any(a => a.GetComponent<Canvas>() != null);

    static string Label(GameObject g)
    {
        foreach (GameObject h in Engine.Hierarchy(g))
        {
            // Text is tried before TextMeshProUGUI on each object, and the first non-empty one
            // found wins.
            string text = h.GetComponent<Text>()?.text ?? h.GetComponent<TextMeshProUGUI>()?.text;
            if (!string.IsNullOrEmpty(text)) return text;
        }
        return null;
    }

    // A world object by name, or a UI button, toggle or pointer trigger by name or label.
    static GameObject Lookup(string name, bool ui)
    {
        // World objects and UI objects are searched apart; only UI that can be pressed or has
        // pointer triggers is kept. An exact name wins over a label, and labels are tried for UI
        // only, so the button named "Pause" answers to "Menu" as well.
        var found = Engine.Active().Where(g => IsUI(g) == ui).ToList();
        if (ui) found = found.Where(g => g.GetComponent<Selectable>() != null || g.GetComponent<EventTrigger>() != null).ToList();
        return found.FirstOrDefault(g => g.name == name) ?? (ui ? found.FirstOrDefault(g => Label(g) == name) : null);
    }

    static GameObject Find(string name, bool ui)
    {
        GameObject o = Lookup(name, ui);
        if (o == null) Engine.Print("[host] nothing active is named " + name);
        return o;
    }

    // Moves the pointer onto a UI object: its EventTriggers and its parents' get PointerEnter, those
    // it leaves get PointerExit.
    void PointTo(GameObject ui)
    {
        // Exit events go to objects left behind that still exist, enter events to newly reached
        // ones; moving from a menu's child button to nothing fires exits on the button and on the
        // menu itself.
        var chain = ui == null ? new List<GameObject>() : Ancestors(ui).ToList();
        foreach (GameObject g in pointerOn.Where(g => !chain.Contains(g) && g != null)) g.GetComponent<EventTrigger>()?.Fire(EventTriggerType.PointerExit);
        foreach (GameObject g in chain.Where(g => !pointerOn.Contains(g))) g.GetComponent<EventTrigger>()?.Fire(EventTriggerType.PointerEnter);
        pointerOn = chain;
        Engine.pointerOverUI = ui != null;
    }

    static Vector3 ScreenPoint(GameObject g)
    {
        Collider c = g.GetComponent<Collider>();
        // The collider's centre is used when there is one. World x and z become screen x and y, so
        // the tree at x -4, z 6 is clicked at screen point (-4, 6).
        Vector3 p = c != null ? c.bounds.center : g.transform.position;
        return new Vector3(p.x, p.z, 0);
    }

    void Click(string arg)
    {
        // Takes either two numbers, "x z" parsed with the invariant culture, or the name of a
        // world object.
        string[] xz = arg.Split(' ');
        if (xz.Length == 2 && float.TryParse(xz[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(xz[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
        {
            Engine.mousePosition = new Vector3(x, z, 0);
        }
        else
        {
            GameObject g = Find(arg, false);
            if (g == null) return;
            Engine.mousePosition = ScreenPoint(g);
        }
        // The pointer leaves any UI first, so the click goes to the world and not to a panel it
        // was over.
        PointTo(null);
        ClickFrames(null);
    }

    // The pointer moves there first, so that the engine does not take the click for a drag, and the
    // button is held for a tenth of a second.
    static void ClickFrames(Action onUp)
    {
        Frames(1);
        Engine.mouseDown = Engine.mouseHeld = true;
        Frames(6);
        Engine.mouseHeld = false;
        Engine.mouseUp = true;
        // The release callback is handed to the engine only for the release frame and then
        // cleared, so later frames cannot repeat it.
        Engine.uiClick = onUp;
        Frames(1);
        Engine.uiClick = null;
    }

    /// <summary>
    /// The button's onClick runs, or the toggle flips, only if the control still accepts input when
    /// the button is released; the pointer leaves it afterwards, so exit triggers fire as they
    /// would for a real pointer.
    /// </summary>
    void Press(string name)
    {
        GameObject g = Find(name, true);
        if (g == null) return;
        PointTo(g);
        ClickFrames(() =>
        {
            if (g.GetComponent<Selectable>() is Selectable s && s.interactable)
            {
                if (s is Button b) b.onClick.Invoke();
                if (s is Toggle t) t.isOn = !t.isOn;
            }
        });
        PointTo(null);
    }

    void Hover(string name, bool enter)
    {
        // UI is checked first without printing; only when no UI matches is a world object looked
        // up, which prints if that fails too.
        GameObject ui = Lookup(name, true);
        if (ui != null)
        {
            PointTo(enter ? ui : null);
        }
        else
        {
            GameObject g = Find(name, false);
            if (g == null) return;
            PointTo(null);
            // Leaving a world object puts the pointer far off every object.
            Engine.mousePosition = enter ? ScreenPoint(g) : new Vector3(-10000, -10000, 0);
        }
        Frames(1);
    }

    void Drag(string arg)
    {
        string[] d = arg.Split(' ');
        // The argument is a screen offset such as "drag 20 0", spread over ten frames of 2 units
        // each, starting from wherever the pointer is.
        var delta = new Vector3(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), 0);
        PointTo(null);
        Engine.mouseDown = Engine.mouseHeld = true;
        Frames(1);
        for (int i = 0; i < 10; i++)
        {
            Engine.mousePosition += delta * 0.1f;
            Frames(1);
        }
        Engine.mouseHeld = false;
        Engine.mouseUp = true;
        // Seven frames after release match the frames a click leaves after its press.
        Frames(7);
    }

    // A text is visible while its object is active, its canvas on, its colour not clear and its scale not zero.
    void PrintTexts(bool all)
    {
        var now = new HashSet<Component>();
        foreach (GameObject g in Engine.Active())
        {
            foreach (Component c in g.components)
            {
                string text; Color color; bool on;
                switch (c)
                {
                    // Each component is read with the state it needs: world TextMeshPro text has
                    // no colour check and counts as opaque white.
                    case Text t: text = t.text; color = t.color; on = t.enabled; break;
                    case TextMeshProUGUI t: text = t.text; color = t.color; on = t.enabled; break;
                    case TextMeshPro t: text = t.text; color = Color.white; on = t.enabled; break;
                    default: continue;
                }
                if (!on || color.a <= 0 || string.IsNullOrEmpty(text) || Ancestors(g).Any(a => a.GetComponent<Canvas>()?.enabled == false)
                    || g.transform.lossyScale == Vector3.zero) continue;
                now.Add(c);
                // Line breaks are escaped so each text prints on one line; a text that changes
                // from "a" to "b" prints again, while one that stays "a" does not unless all is
                // set.
                text = text.Replace("\n", "\\n");
                if (all || !shown.TryGetValue(c, out string before) || before != text) Engine.Print(g.name + ": " + text);
                shown[c] = text;
            }
        }
        // Forgetting texts that are no longer visible makes them print again when they reappear.
        foreach (Component c in shown.Keys.Where(c => !now.Contains(c)).ToList()) shown.Remove(c);
    }
}
