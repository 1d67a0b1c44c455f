// Stand-ins for the game's Unity plug-ins: DoozyUI's UIManager (screens shown by name),
// Pixelplacement's Tween (moves over the frames), NativeShare (the OS share sheet: prints what it
// would share) and CFX_SpawnSystem (effect pool: an active copy each call).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public static class UIManager
    {
        static readonly List<string> visible = new List<string>();

        /// <summary>The screens shown, in the order they were shown.</summary>
        public static IReadOnlyList<string> VisibleScreens => visible;

        internal static void Reset() => visible.Clear();

        static GameObject Find(string elementName)
        {
            foreach (var go in Engine.SceneObjects) {
                if (go.name == elementName) return go;
            }
            Engine.Print("[UIManager] no UI element " + elementName);
            return null;
        }

        /// <summary>
        /// elementCategory is ignored and the first scene object with the name is used, while
        /// DoozyUI picks the element by name and category together.
        /// </summary>
        public static void ShowUiElement(string elementName, string elementCategory)
        {
            var go = Find(elementName);
            if (go == null) return;
            go.SetActive(true);
            visible.Remove(elementName);
            visible.Add(elementName);
        }

        public static void HideUiElement(string elementName, string elementCategory)
        {
            var go = Find(elementName);
            if (go == null) return;
            go.SetActive(false);
            visible.Remove(elementName);
        }
    }
}

namespace Pixelplacement
{
    public static class Tween
    {
        public enum LoopType { None }

        public static readonly Func<float, float> EaseInOut = t => t * t * (3 - 2 * t);

        class Run
        {
            public object key;
            public float elapsed, delay, duration;
            public Func<float, float> ease;
            public Action begin, complete;
            public Action<float> apply;
            public Func<bool> alive;
        }

        static readonly List<Run> runs = new List<Run>();

        internal static void Reset() => runs.Clear();

        static void Add(Run run)
        {
            if (run.key != null) runs.RemoveAll(r => Equals(r.key, run.key));
            runs.Add(run);
        }

        /// <summary>
        /// loop and obeyTimescale are ignored here, so every run plays once on the frame time fed
        /// to Step, while Pixelplacement's Tween uses them for looping and time scale.
        /// </summary>
        public static void Position(Transform target, Vector3 endValue, float duration, float delay, Func<float, float> easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Vector3 start = default;
            Add(new Run {
                key = (target, "position"), delay = delay, duration = duration, ease = easeCurve, complete = completeCallback, alive = () => target,
                begin = () => { start = target.position; startCallback?.Invoke(); },
                apply = t => target.position = start + (endValue - start) * t
            });
        }

        public static void Rotation(Transform target, Quaternion endValue, float duration, float delay, Func<float, float> easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Quaternion start = default;
            Add(new Run {
                key = (target, "rotation"), delay = delay, duration = duration, ease = easeCurve, complete = completeCallback, alive = () => target,
                begin = () => { start = target.rotation; startCallback?.Invoke(); },
                apply = t => target.rotation = Quaternion.Lerp(start, endValue, t)
            });
        }

        public static void Value(float startValue, float endValue, Action<float> valueUpdatedCallback, float duration, float delay, Func<float, float> easeCurve = null,
            LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Add(new Run {
                delay = delay, duration = duration, ease = easeCurve, complete = completeCallback, begin = startCallback,
                apply = t => valueUpdatedCallback(startValue + (endValue - startValue) * t)
            });
        }

        internal static void Step(float deltaTime)
        {
            foreach (var run in runs.ToArray()) {
                if (!runs.Contains(run)) continue;
                if (run.alive != null && !run.alive()) {
                    runs.Remove(run);
                    continue;
                }
                float before = run.elapsed;
                run.elapsed += deltaTime;
                if (run.elapsed < run.delay) continue;
                if (before < run.delay || before == 0) run.begin?.Invoke();
                float t = run.duration <= 0 ? 1 : Mathf.Clamp01((run.elapsed - run.delay) / run.duration);
                run.apply(run.ease == null ? t : run.ease(t));
                if (t >= 1) {
                    runs.Remove(run);
                    run.complete?.Invoke();
                }
            }
        }
    }
}

public class NativeShare
{
    string file, subject, text;

    public NativeShare AddFile(string filePath) { file = filePath; return this; }
    public NativeShare SetSubject(string value) { subject = value; return this; }
    public NativeShare SetText(string value) { text = value; return this; }

    public void Share() => Engine.Print($"[NativeShare] file: {file} | subject: {subject} | text: {text}");
}

public static class CFX_SpawnSystem
{
    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
    {
        var copy = UnityEngine.Object.Instantiate(sourceObj);
        copy.SetActive(activateObject);
        return copy;
    }
}
