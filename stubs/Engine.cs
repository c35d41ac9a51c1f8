/*
 * Stand-in for the Unity engine's object model and its host side, not the engine itself: game
 * objects with components and a transform tree, MonoBehaviour messages called by reflection, a
 * scene registry and a frame loop. Only what the scripts in src/ and the start in example/ call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object does not compare equal to null here, unlike Unity, whose overloaded ==
    /// makes destroyed objects equal null.
    /// </summary>
    public class Object
    {
        public string name = "";

        public static void Destroy(Object obj)
        {
            Host.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Clones the whole tree under original; fields of the clones that point inside that tree
        /// are pointed at the matching clones.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // A component argument leaves source null, whereas Unity accepts a component and
            // clones its object; the clone also keeps the original's name, where Unity appends
            // "(Clone)".
            var source = original as GameObject;
            var map = new Dictionary<object, object>();
            var clone = source.cloneTree(map);
            foreach (var value in map.Values)
            {
                if (value is Component component)
                {
                    component.remapFields(map);
                }
            }
            clone.transform.attach(parent);
            if (!Host.building)
            {
                clone.wake();
            }
            return clone as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var gameObject in Host.objects)
            {
                if (gameObject.activeInHierarchy && gameObject.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns just the name, while Unity's ToString adds the object's type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        internal bool destroyed;
        private readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            name = "New Game Object";
            transform = new Transform();
            transform.gameObject = this;
            Host.objects.Add(this);
        }

        public GameObject(string name) : this()
        {
            this.name = name;
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            if (component is Transform replacement)
            {
                // A RectTransform takes the place of the plain transform.
                replacement.takeOver(transform);
                transform = replacement;
                return component;
            }
            components.Add(component);
            if (activeInHierarchy && !Host.building)
            {
                component.wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            if (transform is T ownTransform)
            {
                return ownTransform;
            }
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Inactive objects are searched and Transforms never returned, unlike Unity's default,
        /// which skips inactive children and counts Transform as a component.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            collect(found);
            return found.ToArray();
        }

        private void collect<T>(List<T> found) where T : class
        {
            foreach (var component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (var child in transform.children)
            {
                child.gameObject.collect(found);
            }
        }

        /// <summary>
        /// Deactivating sends no OnDisable, unlike Unity; only a change to active sends messages.
        /// </summary>
        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy && !Host.building)
            {
                wake();
            }
        }

        /// <summary>
        /// Sends Awake (once) and OnEnable to the components of this object and its active
        /// children.
        /// </summary>
        internal void wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var component in components.ToArray())
            {
                component.wake();
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.wake();
            }
        }

        internal IEnumerable<Component> allComponents()
        {
            return components;
        }

        internal GameObject cloneTree(Dictionary<object, object> map)
        {
            var clone = new GameObject(name);
            clone.activeSelf = activeSelf;
            map[this] = clone;
            clone.transform = transform.copyTransform(clone);
            map[transform] = clone.transform;
            foreach (var component in components)
            {
                var copy = component.copy(clone);
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in transform.children)
            {
                child.gameObject.cloneTree(map).transform.attach(clone.transform);
            }
            return clone;
        }

        internal void markDestroyed()
        {
            destroyed = true;
            Host.objects.Remove(this);
            foreach (var child in transform.children)
            {
                child.gameObject.markDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;
        internal bool started;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal void send(string message)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
            {
                method.Invoke(this, null);
            }
        }

        internal void wake()
        {
            if (!awoken)
            {
                awoken = true;
                send("Awake");
            }
            send("OnEnable");
        }

        internal Component copy(GameObject owner)
        {
            var clone = (Component) MemberwiseClone();
            clone.gameObject = owner;
            clone.awoken = false;
            clone.started = false;
            return clone;
        }

        internal void remapFields(Dictionary<object, object> map)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);
                    if (value != null && map.TryGetValue(value, out var clone))
                    {
                        field.SetValue(this, clone);
                    }
                    else if (value is Events.UnityEvent unityEvent)
                    {
                        field.SetValue(this, unityEvent.copy());
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // World position is the plain sum of local positions; Unity also applies each parent's
            // scale and rotation.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Keeps the world position, as Unity does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            attach(newParent);
            position = worldPosition;
        }

        internal void attach(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void takeOver(Transform old)
        {
            localPosition = old.localPosition;
            localScale = old.localScale;
            parent = old.parent;
            children = old.children;
            if (parent != null)
            {
                parent.children[parent.children.IndexOf(old)] = this;
            }
            foreach (var child in children)
            {
                child.parent = this;
            }
        }

        internal Transform copyTransform(GameObject owner)
        {
            var clone = (Transform) copy(owner);
            clone.parent = null;
            clone.children = new List<Transform>();
            return clone;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        private float width;
        private float height;

        public Rect rect
        {
            // Assumes a centred pivot, while Unity takes the rect's x and y from the pivot.
            get { return new Rect(-width / 2, -height / 2, width, height); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                width = size;
            }
            else
            {
                height = size;
            }
        }
    }

    /// <summary>
    /// The host side that Unity's player would be: scenes by name and the frame loop.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static string sceneName { get; private set; }

        public static IEnumerable<GameObject> sceneObjects
        {
            get { return objects; }
        }

        public static void registerScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Drops the previous scene's objects, builds the new one with messages held back, then
        /// wakes every object that is active.
        /// </summary>
        public static void loadScene(string name)
        {
            foreach (var gameObject in objects.ToArray())
            {
                gameObject.markDestroyed();
            }
            sceneName = name;
            building = true;
            scenes[name]();
            building = false;
            foreach (var gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    gameObject.wake();
                }
            }
        }

        public static void step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (var gameObject in objects.ToArray())
            {
                foreach (var component in gameObject.allComponents())
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (isRunning(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.send("Start");
                }
            }
            // No LateUpdate is sent, unlike Unity's frame loop.
            foreach (var behaviour in behaviours)
            {
                if (isRunning(behaviour) && behaviour.started)
                {
                    behaviour.send("Update");
                }
            }
            foreach (var gameObject in objects.ToArray())
            {
                gameObject.GetComponent<Animator>()?.advance(deltaTime);
            }
            Initiate.advance(deltaTime);
            foreach (var obj in destroyQueue)
            {
                // Destroying a component has no effect here, unlike Unity, which removes it;
                // destroyed objects also get no OnDestroy.
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    gameObject.markDestroyed();
                }
            }
            destroyQueue.Clear();
            Input.clear();
        }

        private static bool isRunning(MonoBehaviour behaviour)
        {
            return behaviour.enabled && !behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy;
        }
    }
}
