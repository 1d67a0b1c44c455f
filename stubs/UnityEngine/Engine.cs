// Stand-in for the Unity player loop: the scene's objects, Awake/OnEnable/Start/Update/LateUpdate/
// OnDisable in Unity's order, coroutines, deferred Destroy, Instantiate's deep copy, time from the
// frames, and work handed back to the main loop. Engine is what the host (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>Where Debug.Log and the stand-ins print.</summary>
        public static TextWriter Out = Console.Out;
        public static bool QuitRequested;
        internal static string dataPath;
        internal static double time;
        internal static int frame;
        internal static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
        }

        /// <summary>
        /// Empties the scene and starts loading a new one; the host then builds it and calls EndLoad.
        /// Random is seeded anew at each start, as Unity's is, unless a seed is given.
        /// </summary>
        public static void Reset(string persistentDataPath, int? seed = null)
        {
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            toDestroy.Clear();
            nextFrame.Clear();
            time = 0;
            frame = 0;
            loading = true;
            QuitRequested = false;
            dataPath = persistentDataPath;
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Reload();
            Random.generator = seed is int s ? new System.Random(s) : new System.Random();
            Input.Feed(new Touch[0], null);
            DoozyUI.UIManager.Reset();
            Pixelplacement.Tween.Reset();
            EasyMobile.Advertising.Reset();
            EasyMobile.InAppPurchasing.Reset();
            EasyMobile.RatingDialogContent.Default = new EasyMobile.RatingDialogContent();
        }

        /// <summary>Every loaded object's Awake and OnEnable, before any Start.</summary>
        public static void EndLoad()
        {
            loading = false;
            foreach (var mb in behaviours.ToArray()) {
                if (mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        /// <summary>Takes a built object out of the scene so that it serves as a prefab for Instantiate.</summary>
        public static T MakePrefab<T>(T prefab) where T : Object
        {
            GameObject go = prefab as GameObject ?? ((Component)(object)prefab).gameObject;
            foreach (var g in go.Subtree()) {
                g.inScene = false;
                objects.Remove(g);
                behaviours.RemoveAll(b => b.gameObject == g);
            }
            return prefab;
        }

        public static IEnumerable<GameObject> SceneObjects => objects.ToArray();

        public static void Print(string line) => Out.WriteLine(line);

        internal static void AddToScene(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static void Later(Action action) => nextFrame.Add(action);

        public static void Frame()
        {
            frame++;
            foreach (var action in nextFrame.ToArray()) {
                nextFrame.Remove(action);
                Guard(action);
            }
            foreach (var mb in behaviours.ToArray()) {
                if (!mb.started && Live(mb)) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (var mb in behaviours.ToArray()) {
                if (mb.started && Live(mb)) Call(mb, "Update");
            }
            RunRoutines(false);
            Pixelplacement.Tween.Step(FrameTime);
            foreach (var mb in behaviours.ToArray()) {
                if (mb.started && Live(mb)) Call(mb, "LateUpdate");
            }
            RunRoutines(true);
            FlushDestroy();
            time += FrameTime;
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Guard(Action action)
        {
            try {
                action();
            } catch (Exception e) {
                Print("[Exception] " + e);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            Call(mb, "OnEnable");
        }

        /// <summary>Sends a message (Awake, Update, ...) as Unity does; an exception is printed and the loop goes on.</summary>
        internal static void Call(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out var method)) {
                method = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return;
            try {
                object result = method.Invoke(mb, null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            } catch (TargetInvocationException e) {
                Print("[Exception] " + e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine)) routines.Add(routine);
            // The handle is not linked to the routine. A coroutine that yields it resumes on the
            // next frame, whereas Unity would wait for the started coroutine to finish.
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        static bool Advance(Routine routine)
        {
            try {
                if (!routine.body.MoveNext()) return false;
            } catch (Exception e) {
                Print("[Exception] " + e);
                return false;
            }
            routine.frame = Time.frameCount;
            if (routine.body.Current is WaitForSeconds wait) routine.until = time + wait.seconds - 1e-6;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var routine in routines.ToArray()) {
                if (!routines.Contains(routine)) continue;
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) {
                    routines.Remove(routine);
                    continue;
                }
                object current = routine.body.Current;
                bool later = routine.frame < Time.frameCount;
                bool ready = current is WaitForEndOfFrame ? endOfFrame
                    : current is WaitForSeconds ? !endOfFrame && time >= routine.until
                    : current is CustomYieldInstruction custom ? !endOfFrame && later && !custom.keepWaiting
                    : !endOfFrame && later;
                if (ready && !Advance(routine)) routines.Remove(routine);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject || obj is Component) toDestroy.Add(obj);
            else obj.destroyed = true;
        }

        static void FlushDestroy()
        {
            var list = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var obj in list) {
                if (obj.destroyed) continue;
                if (obj is GameObject go) {
                    foreach (var g in go.Subtree()) {
                        foreach (var mb in g.Behaviours()) {
                            if (g.activeInHierarchy && mb.awoken) Call(mb, "OnDisable");
                            // OnDestroy goes to every behaviour of the destroyed tree, whether it
                            // was awoken or not. Unity sends OnDestroy only to objects that had
                            // been active.
                            Call(mb, "OnDestroy");
                        }
                    }
                    foreach (var g in go.Subtree()) {
                        g.destroyed = true;
                        g.components.ForEach(c => c.destroyed = true);
                        objects.Remove(g);
                    }
                    go.transform.parentTransform?.children.Remove(go.transform);
                } else {
                    // A component destroyed on its own is marked and removed without any OnDisable
                    // or OnDestroy call. Unity sends OnDestroy to a MonoBehaviour destroyed this
                    // way, and OnDisable too if it was enabled.
                    var c = (Component)obj;
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>
        /// Instantiate: copies the object with its children and components; references inside the copy
        /// that pointed at the original's parts point at the copy's own parts.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Func<(Vector3, Quaternion)> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var c in map.Values) {
                if (c is Component component) Remap(component, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place != null) {
                var (position, rotation) = place();
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            foreach (var g in copy.Subtree()) {
                AddToScene(g);
                behaviours.AddRange(g.Behaviours());
            }
            if (!loading) {
                foreach (var g in copy.Subtree()) {
                    if (g.activeInHierarchy) g.Behaviours().ForEach(Wake);
                }
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var t = (Transform)source.transform.ShallowCopy();
            t.children = new List<Transform>();
            t.parentTransform = null;
            var go = new GameObject(source.name, t) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = t;
            foreach (var c in source.components) {
                if (c is Transform) continue;
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = go;
                if (cc is MonoBehaviour mb) mb.awoken = mb.started = false;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children) {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = t;
                t.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Points the game's own fields (and their lists and arrays) at the copy's parts.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every instance field of the game's own classes is remapped here, public or private,
            // serialized or not. Unity's Instantiate copies and remaps serialized fields only.
            // Fields declared in this stub's assembly stay as ShallowCopy left them.
            for (Type type = c.GetType(); type != null && type.Assembly != typeof(Engine).Assembly; type = type.BaseType) {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) {
                        f.SetValue(c, mapped);
                    } else if (value is Array array) {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++) {
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out var m)) copy.SetValue(m, i);
                        }
                        f.SetValue(c, copy);
                    } else if (value is IList list && value.GetType().IsGenericType) {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        /// <summary>
        /// This is always 1/60 of a second, the FrameTime that each Engine.Frame adds to the clock.
        /// Unity's deltaTime is the measured length of the last frame and changes from frame to
        /// frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static int frameCount => Engine.frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogError(object message) => Engine.Print("[Error] " + message);
    }

    /// <summary>
    /// Only five keys, numbered from zero. Unity's KeyCode has many more and gives them other
    /// values, such as Space 32 and Escape 27.
    /// </summary>
    public enum KeyCode { None, Space, Escape, A, S }

    /// <summary>
    /// Two languages only. Unity's SystemLanguage lists many more, so its numeric values differ
    /// too.
    /// </summary>
    public enum SystemLanguage { English, Spanish }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath => Engine.dataPath;

        public static string temporaryCachePath
        {
            get {
                string path = Path.Combine(Path.GetTempPath(), "ColourGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Follows LANG, as a phone follows its system language.</summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;

        /// <summary>
        /// This only prints the address. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("[OpenURL] " + url);

        /// <summary>
        /// Nothing stops here: Quit prints and sets QuitRequested for the host to act on, whereas
        /// Unity ends the player outside the editor.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("[Quit]");
            Engine.QuitRequested = true;
        }
    }

    /// <summary>A phone's portrait screen.</summary>
    public static class Screen
    {
        /// <summary>
        /// These are fixed values. Unity reports the size of the device's actual screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random(1);
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
        /// <summary>
        /// Max is never returned here, since NextDouble stays below 1. Unity's float Range includes
        /// both ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Print("[Vibrate]");
    }

    public static class LayerMask
    {
        /// <summary>"Pixels" is layer 8, the layer of the pixels and cubes.</summary>
        public static int NameToLayer(string layerName) => layerName == "Pixels" ? 8 : layerName == "Default" ? 0 : -1;
    }

    /// <summary>Nothing is rendered, so there is nothing to batch.</summary>
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject root) { }
    }

    /// <summary>Kept in a file under persistentDataPath, written at every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Engine.dataPath, "playerprefs.json");

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Each call rewrites the whole file at once. Unity instead holds changes in memory until
        /// Save or until the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(values));
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue("i:" + key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set("i:" + key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue("s:" + key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set("s:" + key, value);

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }
}
