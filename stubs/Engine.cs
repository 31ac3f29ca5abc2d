// Stand-in for the Unity engine's player loop and its services: frames (Time), scene loading
// (SceneManager, AsyncOperation), Debug, PlayerPrefs, Input, Screen, Application and the attributes.
// Engine is the host's side: it registers scenes, runs frames and sends the device's events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static bool loading;
        internal static int frame, sceneToLoad = -1;
        static float fixedTime;

        /// <summary>Registers the next scene in build order; build creates what the scene file holds.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>The file that keeps PlayerPrefs between runs; null keeps them in memory.</summary>
        public static string PrefsFile { set { PlayerPrefs.file = value; PlayerPrefs.values = null; } }

        /// <summary>Forgets every object, scene and setting, as a new start of the program.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); toDestroy.Clear(); loads.Clear(); scenes.Clear(); Rigidbody.all.Clear();
            sceneToLoad = -1; frame = 0; fixedTime = 0; Time.timeScale = 1;
            Input.acceleration = Vector3.zero;
            PrefsFile = null;
            Purchasing.StoreController.paid = false;
        }

        /// <summary>Objects by name, or by a path from a root such as "Truck(Clone)/FrontLeftWheel".</summary>
        public static GameObject Find(string path, bool includeInactive)
        {
            var parts = path.Split('/');
            foreach (var go in objects.ToArray())
            {
                if (go.dying || go.name != parts[^1] || !includeInactive && !go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (parts.Length == 1 || t.parent == null)) return go;
            }
            return null;
        }

        /// <summary>The app leaves the foreground (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Live().Where(b => b.owner.activeInHierarchy)) b.Call("OnApplicationPause", paused);
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.ToArray().Where(b => !b.destroyed && !b.owner.dying);

        static void Run(string message)
        {
            foreach (var b in Live())
                if (b.started && b.enabled && b.owner.activeInHierarchy) b.Call(message);
        }

        /// <summary>One frame of 1/50 s, in the engine's order.</summary>
        public static void Frame()
        {
            frame++;
            Time.unscaledDeltaTime = 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            foreach (var b in Live())
                if (!b.started && b.enabled && b.owner.activeInHierarchy) { b.started = true; b.Call("Start"); }
            float delta = Time.deltaTime;
            for (fixedTime += delta; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Run("FixedUpdate");
                foreach (var body in Rigidbody.all.ToArray()) body.Step();
            }
            Time.deltaTime = delta;
            Run("Update");
            foreach (var b in Live()) b.RunTimers();
            Run("LateUpdate");

            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var op in loads.ToArray())
            {
                // Loading does no real work here. Progress climbs 0.3 a frame and holds at 0.9, so
                // a load started before a frame goes 0.3, 0.6, 0.9. With activation allowed, it
                // builds its scene at the end of that third frame.
                op.progress = Mathf.Min(op.progress + 0.3f, 0.9f);
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                op.progress = 1;
                loads.Remove(op);
                sceneToLoad = op.scene;
            }
            if (sceneToLoad >= 0) LoadNow();
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) GameObject.Deactivate(go);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var b in go.components.OfType<Behaviour>()) if (b.awoken) b.Call("OnDestroy");
                foreach (var c in go.components) c.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    b.Sleep(true);
                    if (b.awoken) b.Call("OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void LoadNow()
        {
            var scene = scenes[sceneToLoad];
            sceneToLoad = -1;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent) DestroyNow(go);
            loading = true;
            try { scene.build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.activeSelf) GameObject.Activate(go);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) =>
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " (in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")");
    }

    public static class PlayerPrefs
    {
        internal static string file;
        internal static Dictionary<string, string> values;

        static Dictionary<string, string> Values =>
            values ??= file != null && File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or until the app quits.
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue("i:" + key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set("i:" + key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue("s:" + key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set("s:" + key, value);
    }

    public enum KeyCode { A, D, S, W }

    public static class Input
    {
        public static Vector3 acceleration;
        /// <summary>The device has no keyboard.</summary>
        public static bool GetKey(KeyCode key) => false;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen { public static int sleepTimeout; }
    /// <summary>
    /// Always true; Unity gives false in the editor outside play mode.
    /// </summary>
    public static class Application { public static bool isPlaying => true; }

    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class DisallowMultipleComponent : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// A name that is not registered gives -1, so LoadScene loads nothing and logs nothing, and
        /// an async load reaches progress 1 without loading a scene. Unity's LoadScene logs an
        /// error for a scene that is not in the build.
        /// </summary>
        static int Index(string name) => Engine.scenes.FindIndex(s => s.name == name);
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Index(sceneName));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Index(sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { scene = sceneBuildIndex };
            Engine.loads.Add(op);
            return op;
        }
    }
}
