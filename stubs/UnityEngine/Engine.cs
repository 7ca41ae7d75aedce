// Stand-in for the Unity engine: the frame loop a host drives (Engine), scenes, time, input, the application,
// the log and the screen size. It makes no picture and no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does for a host: one frame is pending Awake/Start, Update, coroutines, end-of-frame
    /// destroys, then a pending scene load.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, int>> destroys = new List<KeyValuePair<Object, int>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        internal static string pendingScene;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every error logged, and every exception a Start, Update or coroutine threw.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static string ActiveScene { get; private set; }

        /// <summary>Forgets every object, scene and key; the clock goes back to frame 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            scenes.Clear();
            pendingScene = null;
            ActiveScene = null;
            QuitRequested = false;
            Errors.Clear();
            Time.frameCount = 0;
            Input.Clear();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Loads at once: every object not kept by DontDestroyOnLoad goes, then the scene's builder runs.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent is null && !go.kept) DestroyNow(go);
            ActiveScene = name;
            build();
        }

        /// <summary>A GameObject that is an asset: it is never in the scene and its scripts never run.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name, false);
            go.asset = true;
            return go;
        }

        /// <summary>Live scene objects in the order they were made.</summary>
        public static IEnumerable<GameObject> SceneObjects() { return objects.ToList(); }
        public static IEnumerable<GameObject> Roots() { return objects.Where(o => o.transform.parent is null).ToList(); }

        /// <summary>Every live component of type T in the scene, active or not.</summary>
        public static List<T> FindAll<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            return found;
        }

        /// <summary>Runs one frame with these keys held.</summary>
        public static void Step(IEnumerable<KeyCode> held)
        {
            Input.SetKeys(held);
            Time.frameCount++;
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && Alive(mb)) Call(mb, 2);
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.startFrame >= Time.frameCount) continue;
                if (!Alive(co.owner)) { co.done = true; continue; }
                Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var due in destroys.Where(d => d.Value <= Time.frameCount).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.Key);
            }
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var waiting = behaviours.Where(b => !b.started && Alive(b)).ToList();
                if (waiting.Count == 0) return;
                foreach (MonoBehaviour mb in waiting)
                {
                    if (mb.started || !Alive(mb)) continue;
                    mb.started = true;
                    Call(mb, 1);
                }
            }
        }

        static bool Alive(MonoBehaviour mb)
        {
            return !mb.destroyed && !mb.gameObject.asset && mb.gameObject.activeInHierarchy;
        }

        // 0 Awake, 1 Start, 2 Update: the most derived one, whatever its access.
        static void Call(MonoBehaviour mb, int message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[3];
                // Only Awake, Start and Update are ever called in this stub. Unity also sends
                // LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy and the rest, and none
                // of those run here.
                string[] names = { "Awake", "Start", "Update" };
                for (int i = 0; i < 3; i++)
                    for (Type t = type; t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
                        found[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[type] = found;
            }
            if (found[message] == null) return;
            try { found[message].Invoke(mb, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.asset)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, startFrame = Time.frameCount };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            try
            {
                // The value the routine yields is never read, so a WaitForSeconds, a nested
                // IEnumerator or a Coroutine each pause for exactly one frame. Unity waits as each
                // of them asks.
                if (!co.routine.MoveNext()) co.done = true;
            }
            catch (Exception e)
            {
                co.done = true;
                LogException(e);
            }
        }

        internal static void StopCoroutinesOf(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true;
        }

        internal static void StopCoroutinesIn(GameObject go)
        {
            foreach (Component c in go.components) if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
            foreach (Transform child in go.transform.children) StopCoroutinesIn(child.gameObject);
        }

        internal static void AwakeIn(GameObject go)
        {
            if (go.asset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) { mb.awoken = true; Call(mb, 0); }
            foreach (Transform child in go.transform.children.ToList()) AwakeIn(child.gameObject);
        }

        internal static void AddBehaviour(MonoBehaviour mb)
        {
            if (mb is null) return;
            behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, 0); }
        }

        /// <summary>Puts a new object tree in the scene; its active scripts wake.</summary>
        internal static void Adopt(GameObject go)
        {
            if (go.transform.parent != null && go.transform.parent.gameObject.asset) { MakeAsset(go); return; }
            Register(go);
            AwakeIn(go);
        }

        static void Register(GameObject go)
        {
            go.asset = false;
            if (!objects.Contains(go)) objects.Add(go);
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb && !behaviours.Contains(mb)) behaviours.Add(mb);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        /// <summary>Serialized arrays, lists and strings are never null on a component, as in the engine.</summary>
        internal static void FillSerialized(Component c)
        {
            foreach (FieldInfo f in Object.SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static void ScheduleDestroy(Object obj, int frames)
        {
            destroys.Add(new KeyValuePair<Object, int>(obj, Time.frameCount + Math.Max(frames, 0)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
                }
                Transform parent = go.transform.parentTransform;
                if (!(parent is null)) parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here takes its whole GameObject with it, while Unity
                // refuses to destroy a Transform and logs an error.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Time in this stub is fixed at 60 frames a second whatever the real clock does. For
        /// example, after 90 steps, time is 1.5. Unity measures the real time of each frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return frameCount / 60f; } }
    }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else ~/.shooter.</summary>
        public static string persistentDataPath
        {
            // Unity builds this path from the platform and the company and product names and does
            // not read an environment variable.
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".shooter");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only a flag is set for the host to read; nothing stops, while Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message)
        {
            Engine.Errors.Add("" + message);
            Console.Error.WriteLine(message);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 480;
        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            // The fullscreen argument is ignored, and the size is only stored (640 by 480 until
            // the first call). Unity reports the real window.
            width = newWidth;
            height = newHeight;
        }
    }

    /// <summary>The host sets the keys held in each frame; Down and Up compare with the frame before.</summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> before = new HashSet<KeyCode>();

        internal static void Clear()
        {
            held = new HashSet<KeyCode>();
            before = new HashSet<KeyCode>();
        }

        internal static void SetKeys(IEnumerable<KeyCode> keys)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
        public static bool anyKeyDown { get { return held.Any(k => !before.Contains(k)); } }

        /// <summary>-1, 0 or 1 from the arrow keys; up is +1.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    /// <summary>
    /// Only a subset of the keys is here, numbered from 0 in order, so casting a key to int gives
    /// other numbers than Unity's. For example, Backspace is 1 here and 8 in Unity.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads after the current frame ends.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
