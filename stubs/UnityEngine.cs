// A plain stand-in for the Unity engine's API, not the engine itself: the members that the scripts in
// src/ call, and the few that host/ needs to build a scene, run frames and press buttons. Nothing is
// drawn; Animator and AudioSource only record their calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Time
    {
        // Set by the host's frame loop before each frame.
        public static float deltaTime;
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Copies the whole hierarchy, then points every field inside the copy that referred into
            // the original at its counterpart in the copy.
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            // Copies keep the original's name here, whereas Unity's Instantiate appends "(Clone)"
            // to the new object's name.
            GameObject copy = original.Copy(parent, copies);
            foreach (Object o in copies.Values)
            {
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(o) is Object inner && copies.TryGetValue(inner, out Object counterpart))
                        {
                            f.SetValue(o, counterpart);
                        }
                    }
                }
            }
            return copy;
        }
    }

    // A blank placeholder: only its name tells which picture it stands for.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class GameObject : Object
    {
        // The scene's root objects; an object is in the scene when its topmost parent is one of them.
        internal static readonly List<GameObject> sceneRoots = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneRoots.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(c => !typeof(Transform).IsAssignableFrom(c)))
            {
                AddComponent(type);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity's SetActive also calls OnEnable or OnDisable on
            // the object's scripts.
            activeSelf = value;
        }

        public static GameObject Find(string name)
        {
            return ActiveInScene().FirstOrDefault(go => go.name == name);
        }

        // Every object that is active in the scene, each before its children.
        internal static IEnumerable<GameObject> ActiveInScene()
        {
            return sceneRoots.ToList().SelectMany(root => root.ActiveTree());
        }

        private IEnumerable<GameObject> ActiveTree()
        {
            if (!activeSelf)
            {
                return Enumerable.Empty<GameObject>();
            }
            return transform.children.ToList().SelectMany(child => child.gameObject.ActiveTree()).Prepend(this);
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name);
            copy.components.Clear();
            copy.activeSelf = activeSelf;
            copies[this] = copy;
            foreach (Component c in components)
            {
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                copies[c] = cc;
            }
            copy.transform = (Transform)copies[transform];
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform, copies);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        // Looks at its own object first, then at the children, depth first.
        public T GetComponentInChildren<T>() where T : class
        {
            // Inactive children are searched too, whereas Unity's GetComponentInChildren with no
            // argument returns a component only from an active object.
            return GetComponent<T>() ?? transform.children.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            GameObject.sceneRoots.Remove(gameObject);
            this.parent = parent;
            if (parent == null)
            {
                GameObject.sceneRoots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }

        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.children = new List<Transform>();
            copy.parent = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class AudioSource : Component
    {
        public bool played;

        public void Play()
        {
            played = true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        /// <summary>
        /// The color starts with every channel at zero here, whereas a Unity Image starts white.
        /// </summary>
        public Color color;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        // Listeners added at run time belong to this button alone and are not copied.
        internal override Component Copy()
        {
            Button copy = (Button)base.Copy();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }
}
