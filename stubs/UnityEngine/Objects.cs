// Stands in for the game engine: its objects, components and frame loop, only the members
// that the scripts in src/ and the start in play/ call.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            // The copy keeps the original's name, where Unity appends "(Clone)"; fields are copied
            // with MemberwiseClone, so a list field is shared with the original, where Unity
            // copies serialized lists.
            GameObject copy = original.Copy(null, map);
            // A field that points into the original's hierarchy points into the copy's.
            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour b)
                {
                    foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.GetValue(b) is Object v && map.TryGetValue(v, out Object w))
                        {
                            f.SetValue(b, w);
                        }
                    }
                }
            }
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only a GameObject is handled, and at once: it leaves its parent and its behaviours stop
        /// running, while a component passed here is ignored; Unity also destroys components and
        /// waits until the current frame's updates end.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                g.transform.parent = null;
                g.destroyed = true;
            }
        }

        internal Object Clone() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        /// <summary>
        /// An object never tagged gives null here, where Unity gives "Untagged", and any string can
        /// be set, where Unity throws for a tag that is not defined.
        /// </summary>
        internal string tag;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineLoop.Add(b);
            }
            return c;
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf, tag = tag };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components)
            {
                if (c != transform)
                {
                    Component cc = (Component)c.Clone();
                    if (cc is MonoBehaviour b)
                    {
                        b.started = false;
                    }
                    map[c] = copy.Add(cc);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position, as the engine does.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Vector3 position
        {
            // Adds the parents' local positions only; Unity also applies their rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        public void Translate(Vector3 translation) => localPosition = localPosition + translation;
    }

    /// <summary>
    /// The engine's frame loop: the host calls Frame once a frame.
    /// </summary>
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        internal static void Add(MonoBehaviour b) => behaviours.Add(b);

        /// <summary>Forgets every behaviour and sets the clock, keys and scene back, for a new scene.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            Time.Set(0, 0);
            Input.keys.Clear();
            SceneManagement.SceneManager.LoadScene(0);
        }

        public static void Frame(float deltaTime, params string[] keys)
        {
            Time.Set(Time.total + deltaTime, deltaTime);
            Input.keys = new HashSet<string>(keys);
            // A behaviour created during this frame runs from the next.
            MonoBehaviour[] now = behaviours.ToArray();
            behaviours.RemoveAll(b => b.gameObject.destroyed);
            foreach (MonoBehaviour b in now)
            {
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in now)
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }
    }
}
