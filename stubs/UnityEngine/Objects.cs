// Stand-in for the Unity engine, which no registry serves: objects, components and behaviours,
// with only what the game's scripts, the start and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastInstanceId;
        private int _instanceId = ++_lastInstanceId;
        internal bool Destroyed;

        public string name { get; set; }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        /// <summary>
        /// The object goes at the end of the frame; after that it compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.ToDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies a GameObject with its components, their settings, its tag and its children into
        /// the current scene. Each copy's renderer has its own material.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return ((GameObject) original).Copy(null);
        }

        internal Object CloneMembers()
        {
            var copy = (Object) MemberwiseClone();
            copy._instanceId = ++_lastInstanceId;
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.Destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        /// <summary>
        /// A new GameObject joins the current scene.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return (Transform) Components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.gameObject = this;
            Components.Add(component);
            if (component is MonoBehaviour) Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return Components.OfType<T>().FirstOrDefault(c => c != null);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) {tag = tag};
            var transform = this.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var component in Components.Skip(1)) {
                var clone = (Component) component.CloneMembers();
                clone.gameObject = copy;
                clone.Copied();
                copy.Components.Add(clone);
            }
            for (var i = 0; i < transform.childCount; i++) {
                transform.GetChild(i).gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        /// <summary>
        /// Called on a component's copy made by Instantiate, to part it from its original.
        /// </summary>
        internal virtual void Copied()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// The engine calls its messages, private methods found by name: Awake from AddComponent, and
    /// Start, Update, OnGUI and OnTriggerEnter from Engine.Frame.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        internal override void Copied()
        {
            Started = false;
        }
    }
}
