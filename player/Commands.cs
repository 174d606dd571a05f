// The player's commands: wait, frames, click, toggle, select, touch, send, pause, resume, focus,
// screen. A command that cannot be done says why and the player goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Run call reads one input line, carries it out by calling game objects or components
/// directly, and then advances the game with Engine.Frame; a command that fails prints a message
/// and runs no frame.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The first word picks the command. For path commands, rest is everything after that word with
    /// its inner spaces kept, so "click Canvas/UIMain/My Button" gives the path "Canvas/UIMain/My
    /// Button".
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line has no words[0]; Program drops blank and "#" lines before calling Run.
        string rest = line.Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes "0.5" read the same under any locale.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "frames":
                    RunFrames(int.Parse(words[1]));
                    break;
                case "click":
                    // The delegate returns null when the tap was done, "" when the object has
                    // neither a Button nor a Toggle, or a reason from Click; Tap turns these into
                    // a frame or a message.
                    Tap(rest, go =>
                    {
                        Button button = go.GetComponent<Button>();
                        Toggle toggle = go.GetComponent<Toggle>();
                        return button != null ? button.Click() : (toggle != null ? toggle.Click() : "");
                    }, "button");
                    break;
                case "toggle":
                    Tap(rest, go =>
                    {
                        Toggle toggle = go.GetComponent<Toggle>();
                        // This only turns a toggle on: one already on returns null, so Tap counts
                        // it as done and runs a frame without clicking.
                        return toggle == null ? "" : (toggle.isOn ? null : toggle.Click());
                    }, "toggle");
                    break;
                case "select":
                    // The last word is the option index and the path is everything before the last
                    // space, so "select Canvas/X/_DropDown 2" picks option 2. With no path,
                    // LastIndexOf gives -1, Substring throws ArgumentOutOfRangeException, and the
                    // command is reported as unreadable.
                    Select(rest.Substring(0, rest.LastIndexOf(' ')), int.Parse(words[words.Length - 1]));
                    break;
                case "touch":
                    // touch X Y [SECONDS]; with no third word the finger is down for one frame and
                    // up on the next.
                    Touch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture),
                        words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0f);
                    break;
                case "send":
                    Send(rest);
                    break;
                case "pause":
                case "resume":
                    // Both words share this case; the flag is true only for "pause", and one frame
                    // follows.
                    Engine.ApplicationPause(words[0] == "pause");
                    Engine.Frame();
                    break;
                case "focus":
                    // Only "focus on" passes true; a bare "focus" or any other word passes false.
                    Engine.ApplicationFocus(words.Length > 1 && words[1] == "on");
                    Engine.Frame();
                    break;
                case "screen":
                    // An empty rest becomes null, which lists every active root.
                    Screen(rest.Length > 0 ? rest : null);
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
        {
            // The command is unreadable when a number does not parse, a word is missing, or a
            // substring is out of range.
            Console.WriteLine("cannot read the command: " + line);
        }
        catch (Exception e)
        {
            // A script's exception in a tap's handler is logged, as the engine's event system does.
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Stops early once the application has asked to quit; a count of zero or less runs no frame.
    /// </summary>
    static void RunFrames(int frames)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Frame();
        }
    }

    // Runs frames until that much game time has passed (real time while the game is paused).
    static void Wait(float seconds)
    {
        // Time.time does not advance at time scale 0, so the wait becomes a frame count. With a
        // step of 0.02 and 0.05 seconds, Ceiling(2.5) gives 3 frames.
        if (Time.timeScale <= 0f)
        {
            RunFrames((int)Math.Ceiling(seconds / Time.FrameStep));
            return;
        }
        float end = Time.time + seconds;
        // The 1e-4 margin stops float rounding from adding one extra frame when Time.time lands a
        // hair below end.
        while (Time.time < end - 1e-4f && !Application.quitRequested)
        {
            Engine.Frame();
        }
    }

    // Finds an object by a path such as "Canvas/UIMain/_CollectButton"; a segment "name#N" takes
    // the N-th child of that name.
    public static GameObject Find(string path)
    {
        // The search starts at the non-null scene roots, in the order Roots lists them.
        IEnumerable<Transform> level = Scene.Roots.Where(r => r != null).Select(r => r.transform);
        Transform found = null;
        foreach (string segment in path.Split('/'))
        {
            string name = segment;
            int index = 0;
            int hash = segment.LastIndexOf('#');
            // hash > 0 leaves a name that starts with "#" whole. If the text after "#" is not a
            // number, TryParse resets index to 0, so "a#b" looks for an object named "a#b".
            if (hash > 0 && int.TryParse(segment.Substring(hash + 1), out index))
            {
                name = segment.Substring(0, hash);
            }
            // Skip counts only same-named siblings in child order, inactive ones included, which
            // matches the "#n" numbering Show prints. "Button#1" is the second child named Button.
            found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
            if (found == null)
            {
                return null;
            }
            // The next segment searches only the direct children of the match.
            level = Enumerable.Range(0, found.childCount).Select(found.GetChild);
        }
        return found?.gameObject;
    }

    /// <summary>
    /// A frame runs only when tap returns null; any missing object or reason prints "cannot click"
    /// or "cannot toggle" and stops.
    /// </summary>
    static void Tap(string path, Func<GameObject, string> tap, string what)
    {
        GameObject go = Find(path);
        string why = go == null ? "no such object" : tap(go);
        if (why == "")
        {
            why = "no " + what + " there";
        }
        if (why != null)
        {
            Console.WriteLine("cannot " + (what == "button" ? "click " : "toggle ") + path + ": " + why);
            return;
        }
        Engine.Frame();
    }

    static void Select(string path, int option)
    {
        // A missing object and an object without a Dropdown give the same message. The option is
        // not range-checked here.
        Dropdown dropdown = Find(path)?.GetComponent<Dropdown>();
        if (dropdown == null)
        {
            Console.WriteLine("cannot select at " + path + ": no dropdown there");
            return;
        }
        dropdown.value = option;
        Engine.Frame();
    }

    // The finger goes down for one frame (Began), stays for the given time, and lifts (Ended).
    static void Touch(float x, float y, float seconds)
    {
        // Written out in full because this method's own name hides the engine type. Touch is a
        // struct, so after each phase change the array is set again.
        var touch = new UnityEngine.Touch { position = new Vector2(x, y), phase = TouchPhase.Began };
        Input.SetTouches(new[] { touch });
        Engine.Frame();
        touch.phase = TouchPhase.Stationary;
        Input.SetTouches(new[] { touch });
        float end = Time.time + seconds;
        // With 0 seconds this loop runs no frame, so Began and Ended arrive on two frames in a
        // row.
        while (Time.time < end - 1e-4f)
        {
            Engine.Frame();
        }
        touch.phase = TouchPhase.Ended;
        Input.SetTouches(new[] { touch });
        Engine.Frame();
        // Clearing the touches means later frames see no finger.
        Input.SetTouches(new UnityEngine.Touch[0]);
    }

    // send PATH METHOD [ARG]: the path is the shortest run of words that names an object (paths
    // may hold spaces); the argument is the rest of the line, spaces and quotes kept.
    static void Send(string rest)
    {
        // Each space is tried in turn as the end of the path, shortest first. For "Canvas/My Panel
        // Show 3", "Canvas/My" finds nothing, then "Canvas/My Panel" matches, giving method "Show"
        // and argument "3". Text with no space is never tried as a path.
        for (int end = rest.IndexOf(' '); end > 0; end = rest.IndexOf(' ', end + 1))
        {
            GameObject go = Find(rest.Substring(0, end));
            if (go != null)
            {
                string[] call = rest.Substring(end + 1).Trim().Split(' ', 2);
                // With no argument after the method name, the argument passed is null.
                go.SendMessage(call[0], call.Length > 1 ? call[1].Trim() : null);
                Engine.Frame();
                return;
            }
        }
        Console.WriteLine("cannot send: no object named at the start of " + rest);
    }

    static void Screen(string path)
    {
        if (path != null)
        {
            GameObject root = Find(path);
            // A missing object, one inactive in the hierarchy, and one whose subtree prints no
            // line all give the same message.
            if (root == null || !root.activeInHierarchy || Show(root.transform, path) == 0)
            {
                Console.WriteLine("nothing shown at " + path);
            }
            return;
        }
        // Without a path, each active root is listed under its own name, and nothing is printed if
        // none shows.
        foreach (GameObject root in Scene.Roots)
        {
            if (root != null && root.activeInHierarchy)
            {
                Show(root.transform, root.name);
            }
        }
    }

    // Prints what is shown under t and returns how many lines it printed.
    static int Show(Transform t, string path)
    {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        Vector2 place = t is RectTransform rect ? rect.anchoredPosition : Vector2.zero;
        // Both coordinates must be at least 5000 away from the anchor; a node moved along only one
        // axis still shows. A skipped node also hides all of its children.
        if ((group != null && group.alpha <= 0f) || (Math.Abs(place.x) >= 5000f && Math.Abs(place.y) >= 5000f))
        {
            // Hidden, or parked off the screen as the game does with its panels and tips.
            return 0;
        }
        // An empty description prints no line for this node, but its children are still visited.
        string shown = Describe(t);
        int lines = 0;
        if (shown.Length > 0)
        {
            Console.WriteLine(path + " " + shown);
            lines++;
        }
        var seen = new Dictionary<string, int>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // Names are counted over every child, inactive ones too, so the printed suffixes match
            // Find. Children A, A, B print as .../A, .../A#1 and .../B.
            seen.TryGetValue(child.name, out int n);
            seen[child.name] = n + 1;
            // Only the child's own active flag is checked here; the parent's activity was settled
            // before this call.
            if (child.gameObject.activeSelf)
            {
                lines += Show(child, path + "/" + child.name + (n > 0 ? "#" + n : ""));
            }
        }
        return lines;
    }

    static string Describe(Transform t)
    {
        var parts = new List<string>();
        // The first text component found among Text, TextMeshProUGUI and TextMesh supplies the
        // text.
        string text = t.GetComponent<Text>()?.text ?? t.GetComponent<TextMeshProUGUI>()?.text ?? t.GetComponent<TextMesh>()?.text;
        if (!string.IsNullOrEmpty(text))
        {
            // Newlines are escaped so each object stays on one printed line.
            parts.Add("\"" + text.Replace("\n", "\\n") + "\"");
        }
        Button button = t.GetComponent<Button>();
        if (button != null)
        {
            parts.Add(button.interactable ? "[button]" : "[button, not interactable]");
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
        {
            parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null)
        {
            parts.Add("[slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
        }
        Dropdown dropdown = t.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            // Prints the index, and the option's text only when the index falls inside the option
            // list.
            parts.Add("[dropdown " + dropdown.value + (dropdown.value < dropdown.options.Count ? " " + dropdown.options[dropdown.value].text : "") + "]");
        }
        Sprite sprite = t.GetComponent<Image>()?.sprite ?? t.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null)
        {
            parts.Add("<" + sprite.name + ">");
        }
        // Only objects outside any Canvas that have something to show get a screen position from
        // the main camera, rounded to whole pixels, such as "@540,960".
        if (parts.Count > 0 && t.GetComponentInParent<Canvas>() == null && Camera.main != null)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(t.position);
            parts.Add("@" + Math.Round(p.x) + "," + Math.Round(p.y));
        }
        return string.Join(" ", parts);
    }
}
