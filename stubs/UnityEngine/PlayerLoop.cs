// Stand-in for the Unity engine: the player loop. It holds the loaded scene, sends the scripts their
// messages in Unity's order and runs the frames; the start drives it (RunFrame, LoadScene, Pause, Quit).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        static int messagesHeld;
        static string pendingScene;

        /// <summary>Builds the named scene's objects; set by the start. Objects made while it runs get their messages once it returns.</summary>
        public static Action<string> sceneBuilder;

        /// <summary>The name of the loaded scene.</summary>
        public static string sceneName { get; private set; }

        /// <summary>Every exception a script threw from a message, in order; each is also logged.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>The loaded scene's GameObjects, roots first, each followed by its children.</summary>
        public static List<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToList())
            {
                AddTree(root, all);
            }
            return all;
        }

        static void AddTree(GameObject gameObject, List<GameObject> all)
        {
            all.Add(gameObject);
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                AddTree(child.gameObject, all);
            }
        }

        /// <summary>Drops the loaded scene (its behaviours get OnDisable) and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject root in roots.ToList())
            {
                Object.Destroy(root);
            }
            overlaps.Clear();
            sceneName = name;
            WithoutMessages(() => sceneBuilder(name));
            foreach (Behaviour behaviour in Behaviours(SceneObjects()))
            {
                Wake(behaviour, false);
            }
        }

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
        }

        /// <summary>One frame: input, 2D triggers, Start, Update, LateUpdate, then a scene load that was asked for; true when it loaded one.</summary>
        public static bool RunFrame()
        {
            Input.BeginFrame();
            CheckTriggers();
            foreach (Behaviour behaviour in Behaviours(SceneObjects()))
            {
                if (IsLive(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (Behaviour behaviour in Behaviours(SceneObjects()))
                {
                    if (IsLive(behaviour) && behaviour.started)
                    {
                        Send(behaviour, message);
                    }
                }
            }
            if (pendingScene == null)
            {
                return false;
            }
            LoadScene(pendingScene);
            return true;
        }

        /// <summary>Runs whole frames for that many seconds of game time.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>OnApplicationPause(paused) to every running behaviour.</summary>
        public static void Pause(bool paused)
        {
            SendAll("OnApplicationPause", paused);
        }

        /// <summary>OnApplicationQuit to every running behaviour, then the scene is dropped and the preferences written.</summary>
        public static void Quit()
        {
            SendAll("OnApplicationQuit");
            foreach (GameObject root in roots.ToList())
            {
                Object.Destroy(root);
            }
            PlayerPrefs.Save();
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (Behaviour behaviour in Behaviours(SceneObjects()))
            {
                if (IsLive(behaviour))
                {
                    Send(behaviour, message, args);
                }
            }
        }

        internal static void WithoutMessages(Action change)
        {
            messagesHeld++;
            try
            {
                change();
            }
            finally
            {
                messagesHeld--;
            }
        }

        /// <summary>
        /// Makes a change that may turn objects on or off (SetActive, SetParent, enabled, AddComponent,
        /// Destroy), then sends OnDisable to the behaviours it stopped, and Awake (once) and OnEnable
        /// to those it started.
        /// </summary>
        internal static void ChangeHierarchy(GameObject gameObject, Action change)
        {
            if (messagesHeld > 0)
            {
                change();
                return;
            }
            List<Behaviour> before = Behaviours(Tree(gameObject));
            HashSet<Behaviour> liveBefore = new HashSet<Behaviour>(before.Where(IsLive));
            change();
            foreach (Behaviour behaviour in before)
            {
                if (liveBefore.Contains(behaviour) && !IsLive(behaviour))
                {
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (Behaviour behaviour in Behaviours(Tree(gameObject)))
            {
                Wake(behaviour, liveBefore.Contains(behaviour));
            }
        }

        static void Wake(Behaviour behaviour, bool wasLive)
        {
            if (!behaviour.gameObject.activeInHierarchy || !behaviour.gameObject.isInScene)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (!wasLive && IsLive(behaviour))
            {
                Send(behaviour, "OnEnable");
            }
        }

        static List<GameObject> Tree(GameObject gameObject)
        {
            List<GameObject> all = new List<GameObject>();
            AddTree(gameObject, all);
            return all;
        }

        static List<Behaviour> Behaviours(List<GameObject> gameObjects)
        {
            return gameObjects.SelectMany(o => o.components.OfType<Behaviour>()).ToList();
        }

        static bool IsLive(Behaviour behaviour)
        {
            return behaviour.enabledValue && behaviour.gameObject.components.Contains(behaviour)
                && behaviour.gameObject.activeInHierarchy && behaviour.gameObject.isInScene;
        }

        static void CheckTriggers()
        {
            List<Collider2D> colliders = SceneObjects().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Colliders under one root are one body, as the player's diggers are in Unity.
                    if (Root(colliders[i].transform) != Root(colliders[j].transform) && colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = overlaps;
            overlaps = now;
            foreach ((Collider2D a, Collider2D b) in before)
            {
                if (!now.Contains((a, b)) && !now.Contains((b, a)))
                {
                    SendUp(a, "OnTriggerExit2D", b);
                    SendUp(b, "OnTriggerExit2D", a);
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!before.Contains((a, b)) && !before.Contains((b, a)))
                {
                    SendUp(a, "OnTriggerEnter2D", b);
                    SendUp(b, "OnTriggerEnter2D", a);
                }
            }
        }

        internal static Transform Root(Transform transform)
        {
            while (transform.parent != null)
            {
                transform = transform.parent;
            }
            return transform;
        }

        /// <summary>Sends a trigger message to the behaviours of the collider's object and of its parents.</summary>
        static void SendUp(Collider2D collider, string message, Collider2D other)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                foreach (Behaviour behaviour in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (IsLive(behaviour))
                    {
                        Send(behaviour, message, other);
                    }
                }
            }
        }

        static void Send(Behaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Starts afresh: no scene, no input, no logged exceptions.</summary>
        public static void Reset()
        {
            roots.Clear();
            overlaps.Clear();
            exceptions.Clear();
            pendingScene = null;
            sceneName = null;
            Input.Clear();
        }
    }
}
