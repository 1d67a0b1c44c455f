// The host: does Unity's part for the game. It builds the scene, runs the frames and turns typed
// commands into fingers, keys and button presses, and prints what is shown. Tests feed it the same
// commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps at most one held finger between commands, so down, move and up can span several Run calls.
/// Every other command supplies its own touches and advances the engine one frame at a time through
/// Step.
/// </summary>
public sealed class Host
{
    /// <summary>
    /// The writer that Run echoes each command's text to, and that Engine.Out is restored to after
    /// every command.
    /// </summary>
    readonly TextWriter output;
    readonly Camera cam;
    /// <summary>
    /// Position of the finger put down by the down command, or null when none is held. Held turns
    /// it into a Stationary touch on idle frames, Move updates it each frame, and up clears it.
    /// </summary>
    Vector2? finger;

    /// <summary>A new start of the game, with its player prefs and downloads under dataPath.</summary>
    public Host(string dataPath, TextWriter output)
    {
        this.output = output;
        Engine.Out = output;
        Engine.Reset(dataPath);
        // Statics are reset after Engine.Reset and before Scene.Build, so the managers built next
        // see the values the static initializers gave rather than what an earlier Host in the same
        // process left behind.
        ResetStatics();
        cam = Scene.Build();
        // Called only after Scene.Build has created every object and set every reference.
        Engine.EndLoad();
    }

    /// <summary>
    /// Program stops reading commands once this is true; the quit command sets it.
    /// </summary>
    public bool Quit => Engine.QuitRequested;

    /// <summary>
    /// Snapshot of the game assembly's writable static fields, taken on the first Host and reused
    /// by every later one.
    /// </summary>
    static System.Collections.Generic.Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// The game's static state as a new process has it: the values its static initializers gave,
    /// with new empty lists.
    /// </summary>
    static void ResetStatics()
    {
        // The ??= means the values are recorded only once, on the first call. Types with '<' in
        // the name and open generic definitions are skipped. Const and readonly fields are left as
        // they are.
        initialStatics ??= typeof(Global).Assembly.GetTypes()
            .Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));
        foreach (var (field, value) in initialStatics) {
            // A list is never reused: each field holding an IList gets a new instance of the
            // field's declared type, which needs a parameterless constructor, so lists filled by
            // an earlier run start empty. Any other value is put back as recorded.
            field.SetValue(null, value is System.Collections.IList ? Activator.CreateInstance(field.FieldType) : value);
        }
    }

    /// <summary>Runs one command and returns what it printed.</summary>
    public string Run(string line)
    {
        var text = new StringWriter();
        // Engine.Out points at a fresh writer for the length of the command, so the returned text
        // holds only this command's output.
        Engine.Out = text;
        try {
            // Empty entries are dropped, so repeated spaces do not shift the arguments. A blank
            // line gives no parts, and Execute then does nothing.
            Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        } catch (Exception e) {
            // A missing object, a malformed number or a missing argument is reported in the
            // command's text instead of ending the run. One idle frame still passes.
            text.WriteLine("[host] cannot do \"" + line + "\": " + e.Message);
            Frames(1);
        } finally {
            Engine.Out = output;
        }
        // Echoed after the command finishes, so Program's console shows the same text the caller
        // receives.
        output.Write(text);
        return text.ToString();
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every locale; malformed text throws, and Run
    /// reports it.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    void Execute(string[] p)
    {
        if (p.Length == 0) return;
        switch (p[0]) {
            case "press": Press(p); Frames(1); break;
            case "type":
                // The text is set directly on an active input field. The words after the name are
                // joined with single spaces, so "type InputNick red  cat" gives "red cat".
                Find(p[1], true).GetComponent<TMP_InputField>().text = string.Join(" ", p.Skip(2));
                Frames(1);
                break;
            case "tap":
                // The target is either an object's world position turned into a screen point by
                // the main camera, or two screen coordinates. The tap lasts two frames, Began then
                // Ended at the same point, with no Moved frame between.
                Vector2 at = p.Length == 2 ? cam.WorldToScreenPoint(Find(p[1], true).transform.position) : new Vector2(Number(p[1]), Number(p[2]));
                Frame(TouchPhase.Began, at);
                Frame(TouchPhase.Ended, at);
                break;
            case "down":
                // A second down only replaces the stored position; no Ended is sent for the first
                // finger.
                finger = new Vector2(Number(p[1]), Number(p[2]));
                Frame(TouchPhase.Began, finger.Value);
                break;
            // Without a duration the move takes 0.25 seconds, which is 15 frames.
            case "move": Move(new Vector2(Number(p[1]), Number(p[2])), p.Length > 3 ? Number(p[3]) : 0.25f); break;
            case "up":
                // Ended is sent only when a finger is held. Otherwise nothing is fed and no frame
                // passes.
                if (finger is Vector2 last) Frame(TouchPhase.Ended, last);
                finger = null;
                break;
            case "pinch": Pinch(Number(p[1])); break;
            // The key is sent together with the held finger, if there is one, for a single frame.
            // Enum.Parse is case-sensitive, so the name must match a KeyCode member exactly.
            case "key": Step(Held(), Enum.Parse<KeyCode>(p[1])); break;
            // Seconds become frames at 60 a second: "wait 0.5" runs 30 frames, and "wait 0" still
            // runs one because Frames never runs fewer.
            case "wait": Frames((int)Math.Round(Number(p[1]) * 60)); break;
            case "look":
                // With a name, this prints that object's subtree, inactive objects included;
                // without one, it prints the visible screens and the active texts.
                if (p.Length > 1) LookAt(Find(p[1], false), ""); else Look();
                Frames(1);
                break;
            case "quit": Engine.QuitRequested = true; break;
            default: Engine.Print("[host] unknown command: " + p[0]); break;
        }
    }

    static void Step(Touch[] touches, KeyCode? key = null)
    {
        // The touches and key are fed before the frame runs, so scripts reading Input during that
        // frame see them.
        Input.Feed(touches, key);
        Engine.Frame();
    }

    static Touch Finger(int id, TouchPhase phase, Vector2 at, Vector2 delta = default) =>
        new Touch { fingerId = id, phase = phase, position = at, deltaPosition = delta };

    static void Frame(TouchPhase phase, Vector2 at) => Step(new[] { Finger(0, phase, at) });

    /// <summary>
    /// An empty array when no finger is down, so idle frames carry no touches.
    /// </summary>
    Touch[] Held() => finger is Vector2 at ? new[] { Finger(0, TouchPhase.Stationary, at) } : new Touch[0];

    void Frames(int count)
    {
        // Math.Max makes a count of zero or less still run one frame.
        for (int i = 0; i < Math.Max(1, count); i++) Step(Held());
    }

    void Move(Vector2 to, float seconds)
    {
        if (!(finger is Vector2 from)) {
            Engine.Print("[host] no finger is down");
            return;
        }
        // 60 frames a second, with at least one frame: 0.25 seconds gives 15.
        int frames = Math.Max(1, (int)Math.Round(seconds * 60));
        for (int i = 1; i <= frames; i++) {
            // Each position is interpolated from the start, so the last frame lands exactly on the
            // target. From (0,0) to (30,0) over 3 frames, the finger passes through x 10, 20 and
            // 30.
            Vector2 at = from + (to - from) * ((float)i / frames);
            // The delta is taken against the previous position, so it must be computed before
            // finger is updated on the next line.
            Step(new[] { Finger(0, TouchPhase.Moved, at, at - finger.Value) });
            finger = at;
        }
    }

    /// <summary>Two fingers around the screen's centre moving apart (positive) or together.</summary>
    static void Pinch(float amount)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Finger 0 sits left of the centre and finger 1 right of it, each half the distance out,
        // with deltas of half the step in opposite directions.
        Touch[] Fingers(TouchPhase phase, float apart, float step) => new[] {
            Finger(0, phase, centre - new Vector2(apart / 2, 0), new Vector2(-step / 2, 0)),
            Finger(1, phase, centre + new Vector2(apart / 2, 0), new Vector2(step / 2, 0))
        };
        // The fingers start 400 apart and the amount is spread over ten Moved frames. "pinch 100"
        // ends 500 apart after twelve frames in all.
        float distance = 400;
        Step(Fingers(TouchPhase.Began, distance, 0));
        for (int i = 0; i < 10; i++) {
            distance += amount / 10;
            Step(Fingers(TouchPhase.Moved, distance, amount / 10));
        }
        Step(Fingers(TouchPhase.Ended, distance, 0));
    }

    /// <summary>NAME or NAME#N: the N-th scene object of that name, or null.</summary>
    static GameObject Lookup(string spec, bool activeOnly)
    {
        string[] parts = spec.Split('#');
        // N counts from 1. A non-numeric N throws. N of zero or less picks the first object,
        // because Skip ignores negative counts.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        // With activeOnly set, inactive objects are neither matched nor counted, so "Point#2"
        // means the second active Point in Engine.SceneObjects order.
        return Engine.SceneObjects.Where(g => g.name == parts[0] && (!activeOnly || g.activeInHierarchy)).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>
    /// The exception is caught by Run and printed as the command's message.
    /// </summary>
    static GameObject Find(string spec, bool activeOnly) =>
        Lookup(spec, activeOnly) ?? throw new ArgumentException("no " + (activeOnly ? "active " : "") + "object " + spec);

    /// <summary>
    /// A tap on a shown button of the game (Scene.Buttons): the method that the button calls on a
    /// component of the named object, with the button's own argument. Anything else is refused.
    /// </summary>
    static void Press(string[] p)
    {
        // go may be null here; it then matches no button, and the refusal below is printed.
        var go = Lookup(p[1], true);
        // All words after the method form the button's argument. With no words, the entry's
        // argument must be null and the method must take no parameters.
        string arg = p.Length > 3 ? string.Join(" ", p.Skip(3)) : null;
        Component target = null;
        foreach (var (on, name, method, buttonArg) in Scene.Buttons) {
            var shown = Lookup(on, true);
            // An entry matches only while the object it sits on is active, with the same method
            // name and exactly the same fixed argument.
            if (go == null || shown == null || method != p[2] || buttonArg != arg) continue;
            var behaviours = go.GetComponents(typeof(MonoBehaviour));
            // If the entry's target is the pressed object's own name, the first MonoBehaviour on
            // it is called; managers are named after their type. If the target names a component
            // type, the pressed object must lie under the object the button sits on and carry a
            // component of that class.
            target = name == go.name ? behaviours.FirstOrDefault()
                : IsUnder(go.transform, shown.transform) ? behaviours.FirstOrDefault(c => c.GetType().Name == name) : null;
            // The first matching entry wins.
            if (target != null) break;
        }
        if (target == null) {
            Engine.Print($"[host] no button shown calls {p[2]}");
            return;
        }
        // Picks the first public method with that name whose parameter count fits the argument,
        // zero or one. If there is none, First throws and Run reports it.
        var m = target.GetType().GetMethods().First(x => x.Name == p[2] && x.GetParameters().Length == (arg == null ? 0 : 1));
        try {
            m.Invoke(target, m.GetParameters().Select(param => Argument(param.ParameterType, arg)).ToArray());
        } catch (TargetInvocationException e) {
            // An exception inside the game's method is printed rather than failing the command, so
            // Execute still runs its one frame.
            Engine.Print("[Exception] " + e.InnerException);
        }
    }

    /// <summary>
    /// True when t is the ancestor itself or has it among its parents.
    /// </summary>
    static bool IsUnder(Transform t, Transform ancestor) => t != null && (t == ancestor || IsUnder(t.parent, ancestor));

    static object Argument(System.Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        // Objects named as arguments are found with inactive ones included, so hidden screens and
        // inputs can be passed.
        if (type == typeof(GameObject)) return Find(arg, false);
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg, false).GetComponent(type);
        // Anything else is converted with invariant culture, so "2" becomes 2 for an int
        // parameter.
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static void Look()
    {
        Engine.Print("screens: " + string.Join(", ", DoozyUI.UIManager.VisibleScreens));
        foreach (var go in Engine.SceneObjects.Where(g => g.activeInHierarchy)) {
            // Each line reads parent/name: text, with line breaks shown as " / ". An object
            // without a parent prints a leading slash.
            if (go.GetComponent<TMP_Text>() is TMP_Text t && t.text.Length > 0) Engine.Print(go.transform.parent?.name + "/" + go.name + ": " + t.text.Replace("\n", " / "));
        }
    }

    static void LookAt(GameObject go, string indent)
    {
        var t = go.transform;
        // UI objects report their anchored position; others report their world position.
        string where = t is RectTransform rect ? "at " + rect.anchoredPosition : "at " + t.position;
        string tag = go.tag == "Untagged" ? "" : " tag " + go.tag;
        // Describe returns null for Transform, so the transform adds nothing to the line.
        var parts = go.GetComponents(typeof(Component)).Select(Describe).Where(d => d != null);
        // TrimEnd removes the trailing space left when no component is described.
        Engine.Print($"{indent}{go.name}{(go.activeSelf ? "" : " (inactive)")}{tag} {where} {string.Join(" ", parts)}".TrimEnd());
        // Children are printed depth-first, each level indented two more spaces, with inactive
        // children included.
        for (int i = 0; i < t.childCount; i++) LookAt(t.GetChild(i).gameObject, indent + "  ");
    }

    /// <summary>
    /// Transform, and RectTransform with it, gives null. Any unlisted component prints its class
    /// name, such as a game script.
    /// </summary>
    static string Describe(Component c) => c switch {
        TMP_Text t => $"text \"{t.text.Replace("\n", " / ")}\" {t.color}",
        TMP_InputField f => $"input \"{f.text}\"",
        Image i => $"image {i.sprite?.name ?? "-"} {i.color}",
        SpriteRenderer s => $"sprite {s.sprite?.name ?? "-"} {s.color}",
        MeshRenderer m => $"material {m.sharedMaterial?.name ?? "-"} {m.sharedMaterial?.color}",
        Animator a => $"animator {a.playing ?? "-"}",
        AudioSource s => $"audio {s.clip?.name ?? "-"}{(s.isPlaying ? " playing" : "")}",
        Camera k => k.orthographic ? FormattableString.Invariant($"camera orthographic {k.orthographicSize:F1}") : $"camera perspective rotation {k.transform.eulerAngles}",
        Slider s => FormattableString.Invariant($"slider {s.value:F1}"),
        CanvasGroup g => FormattableString.Invariant($"alpha {g.alpha:F2}"),
        LayoutElement l => FormattableString.Invariant($"height {l.preferredHeight}"),
        Transform _ => null,
        _ => c.GetType().Name
    };
}
