// A plain stand-in for part of the Unity engine (Object, GameObject, Component, MonoBehaviour,
// Transform), for running the scripts in src/ outside it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.destroys.Add((obj, Engine.time + t));
        }

        /// <summary>
        /// An active copy whose components carry the original's field values; fields that pointed
        /// at the original's own components point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy is always active and gets none of the original's children. Unity keeps the
            // copy of an inactive original inactive and clones the whole hierarchy.
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.transform.position = position;
            var map = new Dictionary<Component, Component> { [original.transform] = copy.transform };
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // Every field is copied here, private ones too; Unity copies only serialized
                // fields.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.started = clone.awoken = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var clone in map.Values)
            {
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(clone) is Component target && map.TryGetValue(target, out var own))
                            field.SetValue(clone, own);
                    }
                }
            }
            copy.Awaken();
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Unlike Unity, no OnEnable or OnDisable is sent here.
            activeSelf = value;
            if (activeInHierarchy)
                Awaken();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
                Awaken();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Awake runs once for each script, when its object is first active.
        /// </summary>
        internal void Awaken()
        {
            foreach (var component in components.Where(c => !c.awoken).ToList())
            {
                component.awoken = true;
                if (component is MonoBehaviour script)
                    Engine.Send(script, "Awake");
            }
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf).ToList())
                child.gameObject.Awaken();
        }
    }

    public class Component : Object
    {
        internal bool started;
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine up to its first yield; the frame loop resumes it from there.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Resume(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale are ignored.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position; from then on the child follows it.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }
}
