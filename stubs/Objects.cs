// Stand-in for the Unity engine, not Unity itself: objects, components and transforms, written
// from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Instantiate(original, parent);

        // A game object goes at the end of the frame; a texture or sprite at once.
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.Destroy(gameObject);
            }
            else
            {
                // A component is only marked here and stays in its object's component list, where
                // Unity removes it from the object; Unity also delays every Destroy until after
                // the frame's Update loop, not just a game object's.
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(GameObject target) => Engine.Keep(target);

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.ActiveComponents().OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool doomed;
        private bool active = true;

        // A RectTransform among the types takes the Transform's place, as for UI objects.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (var type in components.Where(type => type != typeof(RectTransform)))
            {
                Engine.Add(this, type, true);
            }
        }

        public Transform transform { get; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T), true);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        public void StopAllCoroutines() => Engine.StopRoutines(this);
    }

    // Rotation is about z only: the game is 2D.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal float localAngle;

        public Transform parent { get; private set; }

        internal float angle => (parent is null ? 0f : parent.angle) + localAngle;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + Rotate(localPosition, parent.angle);
            set => localPosition = parent is null ? value : Rotate(value - parent.position, -parent.angle);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0f, 0f, angle);
            set => localAngle = value.z - (parent is null ? 0f : parent.angle);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // Keeps the world pose and makes this the last child.
        public void SetParent(Transform parent)
        {
            var worldPosition = position;
            var worldAngle = angle;
            Attach(parent);
            position = worldPosition;
            localAngle = worldAngle - (parent is null ? 0f : parent.angle);
        }

        /// <summary>
        /// With no parent this does nothing, whereas Unity moves the object among the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            parent?.children.Remove(this);
            parent?.children.Insert(index, this);
        }

        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect { get; set; }
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
