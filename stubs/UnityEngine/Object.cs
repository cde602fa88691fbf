// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == operator here, so a destroyed object still compares unequal to null, unlike
    /// Unity, where it compares equal to null.
    /// </summary>
    public class Object
    {
        string objectName = string.Empty;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// Copies a GameObject with its children and components. Fields of the copies that pointed
        /// inside the original point at the copies. The copy is named "NAME(Clone)" and joins the
        /// loaded scene, active as the original is.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            return GameObject.Copy(original);
        }

        /// <summary>Takes a GameObject out of the scene; its behaviours get OnDisable.</summary>
        public static void Destroy(GameObject gameObject)
        {
            // The object leaves the scene at once and gets no OnDestroy, unlike Unity, which
            // destroys it after the current Update loop and sends OnDestroy.
            PlayerLoop.ChangeHierarchy(gameObject, () =>
            {
                gameObject.destroyed = true;
                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                    gameObject.transform.parentTransform = null;
                }
                PlayerLoop.roots.Remove(gameObject);
            });
        }

        /// <summary>The first T in the loaded scene whose GameObject is active.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in PlayerLoop.SceneObjects())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (gameObject is T found)
                {
                    return found;
                }
                foreach (Component component in gameObject.components)
                {
                    if (component is T t)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool destroyed;
        /// <summary>True for a root that belongs to the loaded scene; children take their root's.</summary>
        internal bool inSceneRoot;

        public string tag = "Untagged";

        /// <summary>A new GameObject joins the loaded scene, as in Unity.</summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            inSceneRoot = true;
            PlayerLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>True while the object belongs to the loaded scene (a prefab does not).</summary>
        public bool isInScene
        {
            get
            {
                Transform root = PlayerLoop.Root(transform);
                return root.gameObject.inSceneRoot && !root.gameObject.destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value != activeSelfValue)
            {
                PlayerLoop.ChangeHierarchy(this, () => activeSelfValue = value);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            PlayerLoop.ChangeHierarchy(this, () => components.Add(component));
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>Marks this root as a prefab: held outside the scene, so none of its behaviours get callbacks.</summary>
        public GameObject MakePrefab()
        {
            inSceneRoot = false;
            PlayerLoop.roots.Remove(this);
            return this;
        }

        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            PlayerLoop.WithoutMessages(() =>
            {
                copy = CopyTree(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (Object copied in map.Values)
                {
                    if (copied is Component component && !(component is Transform))
                    {
                        RepointFields(component, map);
                    }
                }
            });
            PlayerLoop.roots.Remove(copy);
            copy.inSceneRoot = false;
            PlayerLoop.ChangeHierarchy(copy, () =>
            {
                copy.inSceneRoot = true;
                PlayerLoop.roots.Add(copy);
            });
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.activeSelfValue = original.activeSelfValue;
            map[original] = copy;
            map[original.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            for (int i = 1; i < original.components.Count; i++)
            {
                // Every field is copied shallowly, private and unserialized ones too, unlike
                // Unity, which copies only serialized fields; lists stay shared with the original
                // here.
                Component component = (Component)original.components[i].MemberwiseClone();
                component.gameObject = copy;
                if (component is Behaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.started = false;
                }
                copy.components.Add(component);
                map[original.components[i]] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void RepointFields(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        Array copied = (Array)array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                        {
                            if (copied.GetValue(i) is Object element && map.TryGetValue(element, out Object mappedElement))
                            {
                                copied.SetValue(mappedElement, i);
                            }
                        }
                        field.SetValue(component, copied);
                    }
                }
            }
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

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal new object MemberwiseClone() => base.MemberwiseClone();
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value != enabledValue)
                {
                    PlayerLoop.ChangeHierarchy(gameObject, () => enabledValue = value);
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Scripts derive from this. The player loop finds their messages (Awake, OnEnable, Start,
    /// Update, LateUpdate, OnDisable, OnApplicationPause, OnApplicationQuit, OnTriggerEnter2D,
    /// OnTriggerExit2D) by name, whatever their access.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }
}
