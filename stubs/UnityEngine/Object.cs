// Stand-in for the game engine, not the engine itself: objects, components and the transform
// hierarchy, with the members that the game's scripts, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        // The engine's null: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// ToString gives only the name in this stub, while Unity's adds the object's type in
        /// parentheses after it.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) EngineHost.s_DestroyQueue.Add(obj);
        }

        public static GameObject Instantiate(GameObject original)
        {
            EngineHost.s_Building++;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, null, map);
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            copy.name = original.name + "(Clone)";
            EngineHost.s_Building--;
            EngineHost.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            // Of a RectTransform's layout, this stub copies only offsetMax besides the local
            // position, rotation and scale, while Unity's Instantiate copies the whole layout.
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).offsetMax = rect.offsetMax;
            foreach (Component component in source.m_Components)
                if (!(component is Transform)) map[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Copies the field values; references into the copied tree point at the copies, and lists
        // and arrays are copied, as the engine's serializer does.
        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = field.GetValue(source);
                    if (value != null && map.ContainsKey(value)) value = map[value];
                    else if (value is Array array) value = array.Clone();
                    else if (value is IList && field.FieldType.IsGenericType) value = Activator.CreateInstance(field.FieldType, value);
                    field.SetValue(copy, value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsPrefab;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; }

        public GameObject(string name) : this(name, typeof(Transform)) { }

        // A RectTransform among the types makes a UI object.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            m_Components.Add(transform);
            EngineHost.s_Roots.Add(this);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy {
            get { return m_ActiveSelf && !m_IsPrefab && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Turning an object off here calls no OnDisable on its behaviours, as Unity would.
            m_ActiveSelf = value;
            if (value) EngineHost.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // A null list or array that the engine would serialize starts empty.
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (!serialized || field.GetValue(component) != null) continue;
                    if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                    else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            m_Components.Add(component);
            if (component is MonoBehaviour) EngineHost.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
                if (component is T found) return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in m_Components)
                if (component is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent) {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject gameObject, List<T> found)
        {
            if (!gameObject.activeInHierarchy) return;
            foreach (Component component in gameObject.m_Components)
                if (component is T t) found.Add(t);
            foreach (Transform child in gameObject.transform) Collect(child.gameObject, found);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in m_Components.ToArray())
                if (component is MonoBehaviour behaviour) received |= EngineHost.Call(behaviour, methodName, value);
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub, enabled is a plain property, so changing it calls no OnEnable or
        /// OnDisable, as Unity does for a MonoBehaviour.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { EngineHost.s_Coroutines.RemoveAll(coroutine => coroutine.owner == this); }

        public void Invoke(string methodName, float time)
        {
            EngineHost.s_Invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = EngineHost.s_Time + time });
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }

        public int GetSiblingIndex()
        {
            return m_Parent == null ? EngineHost.s_Roots.IndexOf(gameObject) : m_Parent.m_Children.IndexOf(this);
        }

        public Vector3 lossyScale {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        // A root canvas lays its UI out in screen pixels: it sits at the screen's centre, unrotated.
        bool isRootCanvas { get { return GetComponent<Canvas>() != null && (m_Parent == null || m_Parent.GetComponentInParent<Canvas>() == null); } }

        public Vector3 position {
            get { return isRootCanvas ? new Vector3(Screen.width / 2f, Screen.height / 2f, 0) : m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return isRootCanvas ? Quaternion.identity : m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else EngineHost.s_Roots.Remove(gameObject);
            m_Parent = newParent;
            if (m_Parent != null) m_Parent.m_Children.Add(this); else EngineHost.s_Roots.Add(gameObject);
            if (!worldPositionStays) return;
            position = worldPosition;
            rotation = worldRotation;
            Vector3 parentScale = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
            localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
        }

        // Finds a child by name or by a path of names, inactive ones too.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                current = current.m_Children.Find(child => child.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMax { get; set; }
    }
}
