// Stand-in for the game engine's UI, not the engine itself: texts, images and selectables, their
// events, the event system that the host clicks through, and scene and audio-mixer management.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1, fadeDuration = 0.1f };

        internal virtual void Press() { }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        internal override void Press() { onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// In this stub, isOn is a plain field, so setting it from code fires no onValueChanged,
        /// unlike Unity's Toggle, whose isOn setter does.
        /// </summary>
        public bool isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        internal override void Press() { isOn = !isOn; onValueChanged.Invoke(isOn); }
    }
}

namespace UnityEngine.EventSystems
{
    public static class EventSystem
    {
        // A click reaches only an active, enabled and interactable Selectable.
        public static bool Click(GameObject target)
        {
            UI.Selectable selectable = target.GetComponent<UI.Selectable>();
            if (selectable == null || !target.activeInHierarchy || !selectable.enabled || !selectable.interactable) return false;
            selectable.Press();
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) Run(() => call()); }

        // A listener's exception is logged and the others still run.
        internal static void Run(Action call)
        {
            try { call(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) UnityEvent.Run(() => call(arg0)); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get { return EngineHost.s_ActiveScene; } }
        public GameObject[] GetRootGameObjects() { return EngineHost.s_Roots.ToArray(); }
    }

    // The load happens at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored in this stub, so an Additive load is handled like a Single one,
        /// while Unity keeps the open scenes on an additive load.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.s_PendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene(); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot current { get; private set; }

        /// <summary>
        /// The snapshot becomes current at once and timeToReach is ignored here, while Unity blends
        /// to it over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) { current = this; }
    }
}
