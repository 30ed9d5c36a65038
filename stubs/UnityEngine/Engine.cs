// Stand-in for Unity's player loop and scene loading. The host (the example player, the tests)
// registers scene builders, runs frames and feeds the input through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public string Name;
            public double Until;
            public long Frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<(double At, Action Act)> timers = new List<(double, Action)>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static string nextScene;
        private static bool loading, mouseWasHeld;
        private static double now;
        private static long frame;

        public static bool MouseHeld { get; set; }

        internal static bool MouseReleased => mouseWasHeld && !MouseHeld;

        public static string PrefsPath { set => PlayerPrefs.Open(value); }

        public static GameObject[] Roots => objects.Where(o => o.transform.parent is null).ToArray();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // The key reads as pressed during the next frame only.
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static bool KeyDown(KeyCode key) => keys.Contains(key);

        public static void Reset()
        {
            objects.ForEach(o => o.MarkDestroyed());
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            timers.Clear();
            scenes.Clear();
            keys.Clear();
            nextScene = null;
            MouseHeld = mouseWasHeld = false;
            now = 0;
            frame = 0;
            AudioListener.volume = 1;
            PlayerPrefs.Open("PlayerPrefs.txt");
        }

        public static void Frame(float deltaTime)
        {
            now += deltaTime;
            frame++;
            Time.deltaTime = deltaTime;
            foreach (var b in behaviours.ToArray())
            {
                if (b.enabledCalled && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator start)
                    {
                        StartRoutine(b, start, null);
                    }
                }
            }
            foreach (var b in behaviours.ToArray())
            {
                if (b.enabledCalled && b.started)
                {
                    Call(b, "Update");
                }
            }
            foreach (var r in routines.ToArray())
            {
                if (routines.Contains(r) && frame >= r.Frame && now >= r.Until - 1e-6)
                {
                    Step(r);
                }
            }
            foreach (var timer in timers.ToArray())
            {
                if (now >= timer.At - 1e-6)
                {
                    timers.Remove(timer);
                    timer.Act();
                }
            }
            if (nextScene != null)
            {
                Load();
            }
            keys.Clear();
            mouseWasHeld = MouseHeld;
        }

        // A press at `from` and a release at `to`, sent to the handler at or above the hit.
        public static void Drag(Vector2 from, Vector2 to)
        {
            var data = new PointerEventData { position = from };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);
            for (var t = hits.Count > 0 ? hits[0].gameObject.transform : null; t != null; t = t.parent)
            {
                var handler = t.GetComponent<IPointerDownHandler>();
                if (handler != null)
                {
                    handler.OnPointerDown(data);
                    // Unlike Unity's input module, no OnBeginDrag is sent, and drag and release go
                    // only to the object that took the press, all at once.
                    data.position = to;
                    (handler as IDragHandler)?.OnDrag(data);
                    (handler as IPointerUpHandler)?.OnPointerUp(data);
                    return;
                }
            }
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded");
            }
            nextScene = name;
        }

        private static void Load()
        {
            var build = scenes[nextScene];
            nextScene = null;
            foreach (var root in Roots.Where(r => !r.keep))
            {
                Kill(root);
            }
            int first = objects.Count;
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var root in objects.Skip(first).Where(o => o.transform.parent is null).ToArray())
            {
                Activate(root);
            }
        }

        internal static void Schedule(float delay, Action act) => timers.Add((now + delay, act));

        internal static object Call(MonoBehaviour b, string name)
        {
            for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    // Exceptions from scene methods pass straight out of Frame and skip the rest
                    // of it, whereas Unity logs them and goes on with the other scripts.
                    return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            return null;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { Owner = owner, Body = body, Name = name };
            routines.Add(r);
            Step(r);
        }

        internal static void StopRoutines(MonoBehaviour owner, string name = null) =>
            routines.RemoveAll(r => ReferenceEquals(r.Owner, owner) && (name == null || r.Name == name));

        private static void Step(Routine r)
        {
            if (!r.Body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            // Any yielded value but WaitForSeconds pauses one frame, whereas Unity waits on
            // WaitForEndOfFrame or an AsyncOperation as each one specifies.
            r.Until = now + ((r.Body.Current as WaitForSeconds)?.seconds ?? 0);
            r.Frame = frame + 1;
        }

        // Awake and OnEnable for an object that has become active in the hierarchy, then its children.
        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                if (!b.awoken && go.activeInHierarchy)
                {
                    b.awoken = true;
                    behaviours.Add(b);
                    Call(b, "Awake");
                }
                if (b.enabled && !b.enabledCalled && go.activeInHierarchy)
                {
                    b.enabledCalled = true;
                    Call(b, "OnEnable");
                }
            }
            foreach (var child in go.Children())
            {
                Activate(child);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                StopRoutines(b);
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (var child in go.Children().Where(c => c.activeSelf))
            {
                Deactivate(child);
            }
        }

        internal static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            Dispose(go);
            go.transform.Detach();
        }

        private static void Dispose(GameObject go)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                behaviours.Remove(b);
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            foreach (var child in go.Children())
            {
                Dispose(child);
            }
            go.MarkDestroyed();
            objects.Remove(go);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Stand-in for Unity's SceneManager: the scene loads at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
