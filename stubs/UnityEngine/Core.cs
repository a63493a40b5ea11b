// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. The life cycle and the frame loop live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as in the engine.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.position = position;
            Engine.Join(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Engine.Copy(original);
            Engine.Join(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj is Transform t ? t.gameObject : obj);
        }

        public static T FindObjectOfType<T>() where T : class
        {
            foreach (GameObject go in Engine.objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            go.transform.root.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal bool prefab;
        internal bool kept;

        public GameObject() : this("GameObject") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public bool activeSelf => self;

        internal bool InWorld => !destroyed && !transform.root.gameObject.prefab;

        public bool activeInHierarchy =>
            self && InWorld && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : class
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var all = new List<T>();
            Collect(all);
            return all.ToArray();
        }

        void Collect<T>(List<T> all) where T : class
        {
            foreach (Component c in components)
                if (c is T t) all.Add(t);
            foreach (Transform child in transform.children) child.gameObject.Collect(all);
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        public bool CompareTag(string t) => tag == t;
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() where T : class => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }
    }

    public class Coroutine
    {
        internal Engine.Routine routine;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, at = Engine.now + time });

        public void CancelInvoke() => Engine.invokes.RemoveAll(p => p.owner == (object)this);

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => p.owner == (object)this && p.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);

        public Coroutine StartCoroutine(string methodName) => Engine.Start(this, (IEnumerator)Engine.Call(this, methodName), methodName);

        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.root == routine);

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == (object)this && r.method == methodName);
    }

    public class Transform : Component
    {
        Vector3 local;
        Vector3 scale = Vector3.one;
        internal float angle;
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => local; set => local = value; }

        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 localScale { get => scale; set => scale = value; }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Vector3 up => new Vector3(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0);

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
        }

        // Rotations are about the z axis only: the game is 2D.
        public void Rotate(Vector3 axis, float degrees) => angle += Math.Sign(axis.z) * degrees;

        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            float a = Math.Sign(axis.z) * degrees * Mathf.Deg2Rad;
            Vector3 d = position - point;
            position = point + new Vector3(d.x * Mathf.Cos(a) - d.y * Mathf.Sin(a), d.x * Mathf.Sin(a) + d.y * Mathf.Cos(a), d.z);
            angle += Math.Sign(axis.z) * degrees;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal bool Holds(Vector2 p) =>
            Math.Abs(p.x - position.x) <= sizeDelta.x / 2 && Math.Abs(p.y - position.y) <= sizeDelta.y / 2;
    }
}
