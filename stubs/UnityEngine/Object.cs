// Stand-in for the Unity engine: objects, game objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
            {
                go.Destroy();
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Marks any object, root or child, with no check; Unity keeps only root objects this way
        /// and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            go.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Every live game object, in the order made.
        /// </summary>
        internal static readonly List<GameObject> All = new List<GameObject>();
        readonly List<Component> _components = new List<Component>();
        readonly List<MonoBehaviour> _sleeping = new List<MonoBehaviour>();
        internal bool keepOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this, name = name };
            All.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; }

        /// <summary>
        /// Matches the whole name only; Unity also accepts a slash-separated path.
        /// </summary>
        public static GameObject Find(string name)
        {
            return All.Find(go => go.activeSelf && go.name == name);
        }

        /// <summary>
        /// Components added while the object was inactive wake once it becomes active.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            while (value && _sleeping.Count > 0)
            {
                var mb = _sleeping[0];
                _sleeping.RemoveAt(0);
                Awake(mb);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            _components.Add(component);
            if (component is MonoBehaviour mb)
            {
                if (activeSelf)
                {
                    Awake(mb);
                }
                else
                {
                    _sleeping.Add(mb);
                }
            }
            return component;
        }

        /// <summary>
        /// Only Awake is called, through reflection; Unity also calls OnEnable and Start, and then
        /// Update each frame.
        /// </summary>
        static void Awake(MonoBehaviour mb)
        {
            var awake = mb.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                awake?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal void Destroy()
        {
            destroyed = true;
            All.Remove(this);
            _components.ForEach(c => c.destroyed = true);
            transform.destroyed = true;
            transform.children.ForEach(child => child.gameObject.Destroy());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>
        /// Searches direct children by name only; Unity also accepts a path.
        /// </summary>
        public Transform Find(string n)
        {
            return children.Find(child => child.name == n);
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine);
        }
    }
}
