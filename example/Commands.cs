/*
 * Turns each typed line into simulated input on the running scene: touches, key presses, slider
 * and toggle values, waits and printed views. Run picks a case from the first word and the word
 * count. Any NAME is resolved through Find and Shown, which walk the scene tree in order and
 * compare path suffixes built by PathOf. Touches go to Player.SetTouch one phase at a time, and a
 * Player.Step follows each phase so that every phase is seen by its own frame. Failures are
 * printed through Say and still advance a frame, except for quit and a blank line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed commands, one a line; each runs at least one frame of 1/60 s. A NAME is an object's name or
/// a path suffix such as UIRight/skip; among siblings of one name, NAME#2 is the third.
/// </summary>
public partial class Host
{
    /// <summary>
    /// Printed after every unknown command, so it lists the same command forms that the cases in
    /// Run accept.
    /// </summary>
    public const string Help = "commands: click NAME | touch NAME [TAPS] | hold NAME | hold X Z | move NAME | move X Z | release | " +
        "hover NAME | leave | tap X Z | key K | set NAME VALUE | wait SECONDS | show [NAME] | quit";

    /// <summary>
    /// All replies and diagnostics go to Player.output, not to the console directly.
    /// </summary>
    static void Say(string line) => Player.output.WriteLine(line);

    public void Run(string line)
    {
        // RemoveEmptyEntries makes repeated spaces harmless, so a blank or all-space line has no
        // words and returns without stepping a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // The second word means different things by case: the object NAME, the key name for key,
        // or the seconds for wait.
        string name = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            // A clickable object must carry a Button. Anything else is refused with a message, and
            // the refusal still spends one frame.
            case "click" when words.Length == 2:
                if (Shown(name) is GameObject button)
                {
                    if (button.GetComponent<Button>() == null)
                    {
                        Say($"{name} is not a button");
                        Player.Step();
                        return;
                    }
                    Tap(button, Position(button), 1);
                }
                return;
            // The guard checks the tap count with TryParse, so the int.Parse below cannot throw.
            // For example, touch UIRight/skip 2 gives two taps of three frames each plus one
            // clearing frame, 7 frames in all.
            case "touch" when words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out _):
                if (Shown(name) is GameObject touched)
                {
                    Tap(touched, Position(touched), words.Length == 3 ? int.Parse(words[2]) : 1);
                }
                return;
            // Point needs exactly two numbers after the word. A null object means the tap lands on
            // the world rather than on a UI element.
            case "tap" when Point(words, out Vector2 at):
                Tap(null, at, 1);
                return;
            // Admits either a single NAME or two numbers. With two words Point always fails, so
            // hold 5 looks up an object named 5.
            case "hold" or "move" or "hover" when words.Length == 2 || Point(words, out _):
                GameObject target = null;
                // Coordinates win. Only when they fail is the second word looked up, and Shown has
                // already printed and stepped when it returns null.
                if (!Point(words, out Vector2 position))
                {
                    if ((target = Shown(name)) == null)
                    {
                        return;
                    }
                    position = Position(target);
                }
                // Checked after the lookup, so a bad name is reported before the missing touch. A
                // touch left by a previous hold or hover satisfies the check.
                if (words[0] == "move" && Input.touchCount == 0)
                {
                    Say("nothing is held: hold first");
                    Player.Step();
                    return;
                }
                Player.PointAt(target);
                // Began for hold, Moved for move and Stationary for hover. The second frame rests
                // the finger at the same point, and the touch is left in place when the command
                // returns.
                Player.SetTouch(words[0] == "hold" ? TouchPhase.Began : words[0] == "move" ? TouchPhase.Moved : TouchPhase.Stationary, position, 1);
                Player.Step();
                Player.SetTouch(TouchPhase.Stationary, position, 1);
                Player.Step();
                return;
            // release sends an Ended phase at Input.mousePosition only if a touch exists, so it
            // takes two or three frames. leave never sends Ended; it only clears the touch and the
            // pointer.
            case "release" or "leave" when words.Length == 1:
                if (Input.touchCount > 0 && words[0] == "release")
                {
                    Player.SetTouch(TouchPhase.Ended, Input.mousePosition, 1);
                    Player.Step();
                }
                Player.ClearTouch();
                Player.PointAt(null);
                Player.Step();
                return;
            case "key" when words.Length == 2:
                // Case is ignored, so key space and key Space both parse. Enum.TryParse also
                // accepts numeric values.
                if (Enum.TryParse(name, true, out KeyCode key))
                {
                    Player.PressKey(key);
                }
                else
                {
                    Say($"no such key: {name}");
                }
                Player.Step();
                return;
            // A slider takes an invariant-culture number and a toggle takes exactly on or off. A
            // slider given a word falls through to the toggle test and then to the message. A
            // frame is stepped after any of these outcomes.
            case "set" when words.Length == 3:
                if (Shown(name) is GameObject control)
                {
                    if (control.GetComponent<Slider>() is Slider slider && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                    {
                        slider.value = value;
                    }
                    else if (control.GetComponent<Toggle>() is Toggle toggle && (words[2] == "on" || words[2] == "off"))
                    {
                        toggle.isOn = words[2] == "on";
                    }
                    else
                    {
                        Say($"{name} is not a slider (a number) or a toggle (on or off)");
                    }
                    Player.Step();
                }
                return;
            // The frame count is seconds times 60, rounded, with a minimum of 1: 0.5 gives 30
            // frames, and 0.001 or a negative value gives 1. The loop stops early once Player.quit
            // is set.
            case "wait" when words.Length == 2 && float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)) && !Player.quit; i++)
                {
                    Player.Step();
                }
                return;
            // Show does not step on an unknown name, so the Step below is the only frame in every
            // case.
            case "show" when words.Length <= 2:
                Show(name);
                Player.Step();
                return;
            // No frame is stepped. Program's read loop tests Player.quit and stops.
            case "quit" when words.Length == 1:
                Player.quit = true;
                return;
            // Also reached by a known word with the wrong word count or an unparsable number, such
            // as wait x or click a b.
            default:
                Say($"unknown command: {line} ({Help})");
                Player.Step();
                return;
        }
    }

    /// <summary>
    /// Requires exactly three words and two invariant-culture numbers. The second number becomes
    /// the vector's y component, and at stays default on failure.
    /// </summary>
    static bool Point(string[] words, out Vector2 at)
    {
        at = default;
        if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) &&
            float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
        {
            at = new Vector2(x, z);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the object's world x and y and drops z. This point is where taps and holds on a named
    /// object land.
    /// </summary>
    static Vector2 Position(GameObject ui) => new Vector2(ui.transform.position.x, ui.transform.position.y);

    // A finger taps a UI object (or the world, when ui is null) taps times.
    static void Tap(GameObject ui, Vector2 position, int taps)
    {
        // Each tap takes three frames, Began, Stationary and Ended, and carries the running tap
        // number 1, 2 and so on. Clearing takes one more frame, so n taps cost 3n+1 frames.
        Player.PointAt(ui);
        for (int tap = 1; tap <= taps; tap++)
        {
            Player.SetTouch(TouchPhase.Began, position, tap);
            Player.Step();
            Player.SetTouch(TouchPhase.Stationary, position, tap);
            Player.Step();
            Player.SetTouch(TouchPhase.Ended, position, tap);
            Player.Step();
        }
        Player.ClearTouch();
        Player.PointAt(null);
        Player.Step();
    }

    /// <summary>The path of an object: names from the root, with #i among siblings of one name.</summary>
    public static string PathOf(GameObject go)
    {
        // Only siblings sharing a name get a zero-based #index, and unique names stay bare. For
        // example, the third of four CardRes images gives Canvas/UICard/cardRes/CardRes#2/upStart.
        Transform t = go.transform;
        string segment = t.name;
        if (t.parent != null)
        {
            // Siblings are listed in child order, so IndexOf gives this object's place among its
            // same-named siblings.
            List<Transform> same = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).Where(c => c.name == t.name).ToList();
            if (same.Count > 1)
            {
                segment += "#" + same.IndexOf(t);
            }
        }
        // Recursion climbs to the root first, so segments read from root to leaf.
        return t.parent == null ? segment : PathOf(t.parent.gameObject) + "/" + segment;
    }

    /// <summary>
    /// Depth-first and parent-first over every root's tree. Roots keep the order of
    /// Player.SceneObjects, and ToList fixes that set before the lazy walk starts.
    /// </summary>
    static IEnumerable<GameObject> InOrder()
    {
        IEnumerable<GameObject> Walk(Transform t) =>
            new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Walk(t.GetChild(i))));
        return Player.SceneObjects().Where(go => go.transform.parent == null).ToList().SelectMany(go => Walk(go.transform));
    }

    /// <summary>
    /// Compares whole segments against the tail of the path. A segment without # also matches any
    /// numbered sibling, so CardRes/upStart matches CardRes#2/upStart, while CardRes#2 matches only
    /// itself and kip never matches skip.
    /// </summary>
    static bool Matches(string path, string name)
    {
        string[] have = path.Split('/');
        string[] want = name.Split('/');
        if (want.Length > have.Length)
        {
            // A NAME with more segments than the path can never be a suffix of it.
            return false;
        }
        return want.Select((w, i) => (w, h: have[have.Length - want.Length + i]))
            .All(p => p.w == p.h || !p.w.Contains('#') && p.h.StartsWith(p.w + "#"));
    }

    /// <summary>The objects that a NAME means, those shown first.</summary>
    public static List<GameObject> Find(string name) =>
        InOrder().Where(go => Matches(PathOf(go), name)).OrderBy(go => go.activeInHierarchy ? 0 : 1).ToList();

    /// <summary>
    /// Find puts active objects first, so the first match is inactive only when no match is shown.
    /// Both failures print a message and step a frame, so callers can simply return.
    /// </summary>
    static GameObject Shown(string name)
    {
        GameObject go = Find(name).FirstOrDefault();
        if (go == null || !go.activeInHierarchy)
        {
            Say(go == null ? $"no such object: {name}" : $"{name} is not shown");
            Player.Step();
            return null;
        }
        return go;
    }

    // Prints what a player sees: every shown Text and Image, the figures and the markers.
    void Show(string name)
    {
        // Objects inside an inactive parent are never printed, even if they are active themselves.
        IEnumerable<GameObject> shown = InOrder().Where(go => go.activeInHierarchy);
        if (name != null)
        {
            // A named object is kept along with everything beneath it. An inactive match passes
            // Find but prints nothing, because its subtree fails the activeInHierarchy filter.
            List<GameObject> roots = Find(name);
            if (roots.Count == 0)
            {
                Say($"no such object: {name}");
                return;
            }
            shown = shown.Where(go => roots.Any(r => go == r || IsUnder(go.transform, r.transform)));
        }
        foreach (GameObject go in shown)
        {
            string path = PathOf(go);
            // One object can print up to four lines, one for each kind of component it carries.
            // Newlines in a text are escaped so each entry stays on one line.
            if (go.GetComponent<Text>() is Text text)
            {
                Say($"{path}: {text.text.Replace("\n", "\\n")}");
            }
            // Images without a sprite are skipped.
            if (go.GetComponent<Image>() is Image image && image.sprite != null)
            {
                Say($"{path} [{image.sprite.name}]");
            }
            if (go.GetComponent<Figure>() is Figure figure && figure.figure != null)
            {
                Say($"{path}: {figure.figure.figureName} at {go.transform.position}");
            }
            // Mesh renderers, such as build boxes, are listed only by the unnamed show.
            if (go.GetComponent<MeshRenderer>() is MeshRenderer renderer && name == null)
            {
                Say($"{path}: {renderer.material.color} at {go.transform.position}");
            }
        }
    }

    /// <summary>
    /// Walks parents upward. An object never counts as under itself, which is why Show also tests
    /// go == r.
    /// </summary>
    static bool IsUnder(Transform t, Transform root) => t.parent != null && (t.parent == root || IsUnder(t.parent, root));
}
