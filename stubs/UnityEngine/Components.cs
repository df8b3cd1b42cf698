// Stand-in for the game engine, not the engine itself: camera and physics with real ray and box
// math over a screen of fixed size, PlayerPrefs in a file, and plain stand-ins for what plays or
// draws (sound, renderers, animation, particles, canvases).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 in this stub. Unity's Screen.width and Screen.height give the
        /// current window's size, so every screen point here maps as if the window were that size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    // A perspective camera: the main camera is the enabled one tagged MainCamera.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main {
            get {
                return EngineHost.Objects().Where(gameObject => gameObject.tag == "MainCamera" && gameObject.activeInHierarchy)
                    .Select(gameObject => gameObject.GetComponent<Camera>()).FirstOrDefault(camera => camera != null && camera.enabled);
            }
        }

        // The direction, in the camera's space, through a screen point at depth 1.
        Vector3 ViewDirection(Vector3 screenPoint)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((2 * screenPoint.x / Screen.width - 1) * tan * aspect, (2 * screenPoint.y / Screen.height - 1) * tan, 1);
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.rotation * ViewDirection(position)); }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * (ViewDirection(position) * position.z); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Overlaps(Collider other) { return false; }
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world-space box that holds the collider's eight corners.
        void WorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++) {
                Vector3 corner = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f)));
                min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), Math.Min(min.z, corner.z));
                max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), Math.Max(max.z, corner.z));
            }
        }

        /// <summary>
        /// Overlap here compares the axis-aligned world boxes around each collider's corners, so
        /// two rotated boxes can touch when their real shapes don't. Unity tests the oriented boxes
        /// themselves.
        /// </summary>
        internal override bool Overlaps(Collider other)
        {
            if (!(other is BoxCollider box)) return false;
            WorldBounds(out Vector3 aMin, out Vector3 aMax);
            box.WorldBounds(out Vector3 bMin, out Vector3 bMax);
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }

        // Slab test in the box's own space; the ray's parameter is the same in world space.
        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            float near = 0, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++) {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float c = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
                float half = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) / 2;
                if (Math.Abs(d) < 1e-8f) {
                    if (o < c - half || o > c + half) { distance = 0; return false; }
                    continue;
                }
                float t1 = (c - half - o) / d, t2 = (c + half - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside the box hits it here at distance 0, because near starts at
            // 0. Unity's Physics.Raycast does not report a collider that contains the ray's
            // origin.
            distance = near;
            return near <= far;
        }
    }

    public static class Physics
    {
        // The nearest enabled collider of an active object that the ray hits.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (GameObject gameObject in EngineHost.Objects().Where(gameObject => gameObject.activeInHierarchy).ToList()) {
                foreach (Collider collider in gameObject.m_Components.OfType<Collider>()) {
                    if (collider.enabled && collider.Raycast(ray, out float distance) && distance < hitInfo.distance)
                        hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }
    }

    // Kept in a file in EngineHost.dataPath, so what one run saves the next reads.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Values;
        internal static string s_File;

        static Dictionary<string, int> Values {
            get {
                string file = Path.Combine(EngineHost.dataPath, "PlayerPrefs.txt");
                if (file != s_File) {
                    s_File = file;
                    s_Values = new Dictionary<string, int>();
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                            s_Values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(EngineHost.dataPath);
            // Every SetInt rewrites the whole file at once. Unity keeps the value in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(s_File, s_Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop here. In Unity it turns false by itself when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Behaviour { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class Animator : Behaviour
    {
        public string stateName { get; private set; }
        public float normalizedTime { get; private set; }

        /// <summary>
        /// Empty in this stub, so stateName and normalizedTime keep what Play set. Unity's
        /// Animator.Update steps the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }
    }

    public class ParticleSystem : Component
    {
        public float time { get; private set; }

        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
    }
}
