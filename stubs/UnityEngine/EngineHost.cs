// Stand-in for the game engine, not the engine itself: the frame loop that the host steps on its
// own clock, with the engine's messages (Awake, Start, FixedUpdate, Update, triggers, OnDestroy),
// coroutines, Invoke, destruction at the end of the frame and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        // The scenes that the host builds, by the names that the scripts load.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        // The folder where PlayerPrefs keeps its file.
        public static string dataPath = "save";
        public static bool quitRequested;

        internal static List<GameObject> s_Roots = new List<GameObject>();
        internal static List<Object> s_DestroyQueue = new List<Object>();
        internal static List<Invocation> s_Invokes = new List<Invocation>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_Building;
        internal static double s_Time, s_RealTime;
        internal static string s_ActiveScene = "", s_PendingScene;
        static double s_FixedTime;
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        // Ends the current scene and starts anew: time, input and quit flag cleared.
        public static void Reset()
        {
            Unload();
            s_Time = s_RealTime = s_FixedTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.Clear();
            quitRequested = false;
            s_PendingScene = null;
            PlayerPrefs.s_File = null;
        }

        // Replaces the scene's objects with the scene that the host builds under that name.
        public static void Load(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Unload();
            s_ActiveScene = sceneName;
            s_Building++;
            try { scenes[sceneName](); } finally { s_Building--; }
            foreach (GameObject root in s_Roots.ToArray()) Wake(root);
        }

        static void Unload()
        {
            foreach (GameObject root in s_Roots.ToArray()) DestroyNow(root);
            s_Roots.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_Touching.Clear();
        }

        // A prefab stays out of the scene: it never runs and outlives scene loads.
        public static GameObject MakePrefab(GameObject gameObject)
        {
            s_Roots.Remove(gameObject);
            gameObject.m_IsPrefab = true;
            return gameObject;
        }

        public static IEnumerable<GameObject> Objects()
        {
            Stack<Transform> stack = new Stack<Transform>(s_Roots.Select(root => root.transform).Reverse());
            while (stack.Count > 0) {
                Transform current = stack.Pop();
                yield return current.gameObject;
                for (int i = current.m_Children.Count - 1; i >= 0; i--) stack.Push(current.m_Children[i]);
            }
        }

        internal static List<MonoBehaviour> Scripts()
        {
            return Objects().SelectMany(gameObject => gameObject.m_Components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy;
        }

        // Awake for each script of the active objects under it that has not woken yet.
        internal static void Wake(GameObject gameObject)
        {
            if (s_Building > 0 || !gameObject.activeInHierarchy) return;
            foreach (Component component in gameObject.m_Components.ToArray()) {
                if (component is MonoBehaviour behaviour && !behaviour.m_Awoken) {
                    behaviour.m_Awoken = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (Transform child in gameObject.transform) Wake(child.gameObject);
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            s_Time += Time.deltaTime;
            s_RealTime += deltaTime;
            Time.frameCount++;

            foreach (MonoBehaviour behaviour in Scripts()) {
                if (!behaviour.m_Started && Runs(behaviour)) {
                    behaviour.m_Started = true;
                    Call(behaviour, "Start");
                }
            }

            float frameDelta = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            // Fixed steps catch up with all the scaled time that has passed, with no cap per
            // frame. Unity limits a frame's catch-up with Time.maximumDeltaTime. For example, a
            // Step of 0.1 seconds runs five FixedUpdates and five trigger checks.
            while (s_FixedTime + Time.fixedDeltaTime <= s_Time) {
                s_FixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour behaviour in Scripts())
                    if (behaviour.m_Started && Runs(behaviour)) Call(behaviour, "FixedUpdate");
                Triggers();
            }
            Time.deltaTime = frameDelta;

            foreach (MonoBehaviour behaviour in Scripts())
                if (behaviour.m_Started && Runs(behaviour)) Call(behaviour, "Update");

            foreach (Coroutine coroutine in s_Coroutines.ToArray()) {
                // A coroutine ends here only when its owner is destroyed, so it keeps running
                // while the owner's object is inactive. Unity stops a script's coroutines when its
                // GameObject is deactivated.
                if (coroutine.owner.m_Destroyed) s_Coroutines.Remove(coroutine);
                else if (coroutine.frame != Time.frameCount && (coroutine.realtime ? s_RealTime : s_Time) >= coroutine.resumeAt) Advance(coroutine);
            }

            foreach (Invocation invocation in s_Invokes.ToArray()) {
                if (s_Time < invocation.at) continue;
                s_Invokes.Remove(invocation);
                if (!invocation.owner.m_Destroyed) Call(invocation.owner, invocation.method);
            }

            while (s_DestroyQueue.Count > 0) {
                Object[] queued = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queued) DestroyNow(obj);
            }

            Input.Clear();
            if (s_PendingScene != null) {
                string sceneName = s_PendingScene;
                s_PendingScene = null;
                Load(sceneName);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject gameObject) {
                foreach (Transform child in gameObject.transform) DestroyNow(child.gameObject);
                foreach (Component component in gameObject.m_Components.ToArray()) {
                    if (component is MonoBehaviour behaviour && behaviour.m_Awoken) Call(behaviour, "OnDestroy");
                    component.m_Destroyed = true;
                }
                gameObject.m_Destroyed = true;
                gameObject.transform.SetParent(null, false);
                s_Roots.Remove(gameObject);
            } else if (obj is Component component) {
                if (component is MonoBehaviour behaviour && behaviour.m_Awoken) Call(behaviour, "OnDestroy");
                component.m_Destroyed = true;
                component.gameObject.m_Components.Remove(component);
            }
        }

        // A trigger collider and the other collider both hear OnTriggerEnter when they first overlap.
        static void Triggers()
        {
            List<Collider> colliders = Objects().Where(gameObject => gameObject.activeInHierarchy)
                .SelectMany(gameObject => gameObject.m_Components.OfType<Collider>()).Where(collider => collider.enabled).ToList();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // Only pairs that include a trigger count, and neither collider needs a
                    // Rigidbody. Unity sends trigger messages only when one of the pair has a
                    // Rigidbody. OnTriggerStay and OnTriggerExit are never sent here.
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    touching.Add((a, b));
                    if (s_Touching.Contains((a, b))) continue;
                    foreach (MonoBehaviour behaviour in a.gameObject.m_Components.OfType<MonoBehaviour>().ToArray()) Call(behaviour, "OnTriggerEnter", b);
                    foreach (MonoBehaviour behaviour in b.gameObject.m_Components.OfType<MonoBehaviour>().ToArray()) Call(behaviour, "OnTriggerEnter", a);
                }
            }
            s_Touching = touching;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            coroutine.frame = Time.frameCount;
            bool running;
            try { running = coroutine.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); running = false; }
            if (!running) { s_Coroutines.Remove(coroutine); return; }
            object wait = coroutine.routine.Current;
            coroutine.realtime = wait is WaitForSecondsRealtime;
            // Any other yielded value gives resumeAt 0, so the routine goes on at the next Step.
            // That covers null, a nested IEnumerator, a Coroutine, WaitForEndOfFrame and
            // WaitForFixedUpdate. Unity instead waits for a yielded coroutine to finish and waits
            // for the point that WaitForEndOfFrame or WaitForFixedUpdate names.
            coroutine.resumeAt = wait is WaitForSeconds scaled ? s_Time + scaled.m_Seconds
                : wait is WaitForSecondsRealtime real ? s_RealTime + real.m_Seconds : 0;
        }

        // Calls a script's message by name, with the argument where it takes one; an exception is
        // logged and the loop goes on.
        public static bool Call(MonoBehaviour target, string methodName, object argument = null)
        {
            Type type = target.GetType();
            if (!s_Methods.TryGetValue((type, methodName), out MethodInfo method)) {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName);
                s_Methods[(type, methodName)] = method;
            }
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 1 && argument is IConvertible && parameters[0].ParameterType.IsPrimitive)
                argument = Convert.ChangeType(argument, parameters[0].ParameterType);
            try {
                object result = method.Invoke(target, parameters.Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine) target.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal bool realtime;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here, while Unity lets scripts set Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)EngineHost.s_Time; } }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    // Fed by the host: a press or key holds for the next frame only.
    public static class Input
    {
        static bool s_MouseDown;
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// True only during the Step that follows PressMouse, because Clear runs at the end of each
        /// Step. Unity's GetMouseButton stays true for every frame the button is held. Any button
        /// other than 0 gives false in both methods here.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        public static void PressMouse(Vector3 screenPosition) { mousePosition = screenPosition; s_MouseDown = true; }
        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

        internal static void Clear() { s_MouseDown = false; s_KeysDown.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        // The host ends the run once quitRequested is set; the scripts hear OnApplicationQuit.
        public static void Quit()
        {
            EngineHost.quitRequested = true;
            foreach (MonoBehaviour behaviour in EngineHost.Scripts()) EngineHost.Call(behaviour, "OnApplicationQuit");
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
