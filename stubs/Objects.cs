// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members that the game's scripts and the example host use.
// The frame loop and the scenes that bring these objects to life are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : IsNull(this) && o is null;
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, original.transform.position);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent, original.transform.localPosition);
        /// <summary>
        /// The rotation argument is ignored in this stub, unlike Unity, where the clone takes that
        /// rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, position);
        /// <summary>
        /// Any object that is not a GameObject fails the cast here, so destroying a single
        /// component throws in this stub, unlike Unity, where Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool template;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Refresh(this);
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal bool awoken, on;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; Engine.Refresh(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Position, rotation about z and scale, each relative to the parent.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        float localAngle;
        Transform m_parent;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => m_parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        float angle => localAngle + (m_parent == null ? 0 : m_parent.angle);
        Vector2 lossyScale => m_parent == null ? (Vector2)localScale : new Vector2(localScale.x * m_parent.lossyScale.x, localScale.y * m_parent.lossyScale.y);
        internal Vector2 scale => new Vector2(Mathf.Abs(lossyScale.x), Mathf.Abs(lossyScale.y));

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.TransformPoint(localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.z - (m_parent == null ? 0 : m_parent.angle);
        }

        public Vector3 right => Rotate(new Vector2(1, 0), angle);
        public Vector3 up => Rotate(new Vector2(0, 1), angle);

        static Vector2 Rotate(Vector2 v, float degrees)
        {
            double r = degrees / Mathf.Rad2Deg;
            return new Vector2((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)));
        }

        internal Vector3 TransformPoint(Vector2 local)
        {
            Vector2 s = lossyScale;
            return (Vector2)position + Rotate(new Vector2(local.x * s.x, local.y * s.y), angle);
        }

        Vector3 InverseTransformPoint(Vector2 world)
        {
            Vector2 v = Rotate(world - (Vector2)position, -angle), s = lossyScale;
            return new Vector2(v.x / s.x, v.y / s.y);
        }

        /// <summary>Keeps the world position, as the engine's SetParent(parent) does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            float worldAngle = angle;
            SetParentKeepLocal(newParent);
            position = world;
            localAngle = worldAngle - (m_parent == null ? 0 : m_parent.angle);
            Engine.Refresh(gameObject);
        }

        internal void SetParentKeepLocal(Transform newParent)
        {
            m_parent?.children.Remove(this);
            m_parent = newParent;
            newParent?.children.Add(this);
        }

        internal void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            localScale = from.localScale;
            localAngle = from.localAngle;
        }
    }
}
