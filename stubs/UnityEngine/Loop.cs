// Stands in for Unity's player loop, time, coroutines, keys, scenes and Application. Engine is the
// stand-in's own handle for the host program, which registers the scenes and runs the steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        /// <summary>How many scenes have been loaded; the host watches it for a scene change.</summary>
        public static int loads;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene, pendingScene;
        internal static AsyncOperation pendingOperation;
        static KeyCode? pressed, pressedNow;
        static int step;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Register(string scene, Action build) => scenes[scene] = build;

        public static void Press(KeyCode key) => pressed = key;

        /// <summary>One frame of 0.02 s: Awake, Start, FixedUpdate, Update, coroutines, then a pending scene load.</summary>
        public static void Step()
        {
            step++;
            // Time.time here is always the step count times 0.02, unlike Unity, where frames have
            // varying lengths.
            Time.time = step * Time.deltaTime;
            pressedNow = pressed;
            pressed = null;
            foreach (var b in Behaviours().Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in Behaviours().Where(b => b.enabled && !b.started && b.gameObject.activeInHierarchy)) { b.started = true; Send(b, "Start"); }
            foreach (var message in new[] { "FixedUpdate", "Update" })
                foreach (var b in Behaviours().Where(b => b.started))
                    if (b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed) Send(b, message);
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (!c.done && c.step < step && Time.time >= c.until - 1e-4f) Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
            pressedNow = null;
            if (pendingScene != null) Load();
        }

        static void Load()
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            activeScene = pendingScene;
            pendingScene = null;
            scenes[activeScene]();
            loads++;
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        internal static bool KeyDown(KeyCode key) => pressedNow == key;

        /// <summary>Calls a message by name, private ones too; an exception is printed, as Unity logs it.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Guard(() => method.Invoke(target, method.GetParameters().Length == 0 ? null : args));
        }

        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            c.done |= !more;
            c.step = step;
            // Any yielded value other than WaitForSeconds, including WaitForEndOfFrame or a nested
            // coroutine, just resumes on the next step in this stub; Unity resumes
            // WaitForEndOfFrame in the same frame and waits for a nested coroutine to finish.
            c.until = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int step;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame is 0.02 s in this stub, unlike Unity, where deltaTime is measured per frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    /// <summary>
    /// Only E and R exist in this stub, unlike Unity's full KeyCode list.
    /// </summary>
    public enum KeyCode { E, R }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public bool isLoaded;
    }

    public static class SceneManager
    {
        /// <summary>The swap happens at the end of the step; a name with no registered scene is an error.</summary>
        public static void LoadScene(string name)
        {
            if (!Engine.scenes.ContainsKey(name)) throw new ArgumentException($"Scene '{name}' is not in the build");
            Engine.pendingScene = name;
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            LoadScene(name);
            return Engine.pendingOperation = new AsyncOperation();
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene, isLoaded = Engine.activeScene != null };
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
