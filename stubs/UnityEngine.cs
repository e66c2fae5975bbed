// Stand-in for UnityEngine, the engine the game's scripts run in (not to be had here).
// It keeps the objects and components and runs their lifecycle as Unity does: Awake when a component
// is added to an active object (or when its object is first activated), Start before its first
// update, FixedUpdate and Update each frame on active objects, and coroutines. Engine.Step advances
// one frame; the start (host) and the tests call it. Nothing is drawn and there is no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal virtual bool destroyed => false;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Unity's Instantiate also takes a GameObject and copies the object's children; here the
        /// original must be a component, and only the components of its own object are cloned, with
        /// no child objects.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);

        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Clone(original, position);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
            => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, isAsset, dead;
        bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal override bool destroyed => dead;

        public Transform transform { get; }

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy
            => active && !dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // Unity also sends OnEnable or OnDisable when activity changes; this stub sends
            // neither and only runs Awakes not yet run.
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            Engine.Wake(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool destroyed => gameObject.dead;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => Engine.Tree(gameObject, includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // Unity also applies each parent's rotation; this stub has none, so a parent at (1, 0,
            // 0) with lossyScale (2, 2, 1) and a localPosition of (3, 0, 0) gives (1, 0, 0) + (6,
            // 0, 0) = (7, 0, 0).
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale, d = value - parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            // Unity refuses to start a coroutine on an inactive object; this stub starts it
            // anyway, running it to its first yield, and Step drops it on the next frame if its
            // owner does not run.
            if (coroutine.Advance())
                Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;

        // Runs to the next yield; a WaitForSeconds holds it that long, anything else one frame.
        internal bool Advance()
        {
            if (!routine.MoveNext())
                return false;
            resumeFrame = Engine.frame + 1;
            // Yielding a Coroutine here waits one frame, unlike Unity, where it waits until that
            // coroutine ends.
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }
    }

    /// <summary>
    /// The frame loop and the object list: what Unity's player does around the scripts.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static int frame { get; private set; }

        /// <summary>What the scripts threw: as in Unity, each is logged and the game goes on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>
        /// One frame: input, pending Starts, one fixed step, Update, coroutines, tweens.
        /// </summary>
        public static void Step()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            Input.NextFrame();
            foreach (var b in Behaviours(false))
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Unity may run several or no FixedUpdates in a frame and sends LateUpdate after
            // Update; this stub runs exactly one FixedUpdate per Step and no LateUpdate.
            foreach (var b in Behaviours(true))
                if (Runs(b)) Send(b, "FixedUpdate");
            foreach (var b in Behaviours(true))
                if (Runs(b)) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!Runs(c.owner))
                    coroutines.Remove(c);
                else if (frame >= c.resumeFrame && Time.time >= c.resumeTime && !Guard(c.Advance))
                    coroutines.Remove(c);
            }
            Guard(() => { DG.Tweening.DOTween.Tick(Time.deltaTime); return true; });
        }

        /// <summary>
        /// A tap on the active object of that name: like a touch in Unity, it reaches the object's
        /// scripts as OnMouseDown and OnMouseUpAsButton, and only through an enabled collider.
        /// </summary>
        public static bool Tap(string name)
        {
            var target = objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy
                && g.GetComponent<BoxCollider2D>() is BoxCollider2D box && box.enabled);
            if (target == null)
                return false;
            foreach (var message in new[] { "OnMouseDown", "OnMouseUpAsButton" })
                foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
                    Send(b, message);
            return true;
        }

        /// <summary>
        /// Drops every object and timer, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (var g in objects)
                g.dead = true;
            objects.Clear();
            coroutines.Clear();
            exceptions.Clear();
            Resources.assets.Clear();
            Input.Clear();
            DG.Tweening.DOTween.Clear(false);
            SceneManagement.SceneManager.Clear();
            frame = 0;
            Time.time = 0;
        }

        public static IEnumerable<GameObject> Objects => objects.Where(g => g.activeInHierarchy);

        internal static void Unload()
        {
            foreach (var g in objects.ToList())
            {
                var root = g.transform;
                while (root.parent != null)
                    root = root.parent;
                if (!root.gameObject.kept)
                {
                    // Unity sends OnDestroy to objects unloaded with a scene; this stub only marks
                    // them dead.
                    g.dead = true;
                    objects.Remove(g);
                }
            }
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy || go.isAsset)
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (var child in go.transform.children.ToList())
                Wake(child.gameObject);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                yield break;
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Tree(child.gameObject, includeInactive))
                    yield return g;
        }

        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            var source = ((Component)(Object)original).gameObject;
            var go = new GameObject(source.name + "(Clone)");
            go.SetActive(false);
            T result = null;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(copy, f.GetValue(c));
                go.Attach(copy);
                if (ReferenceEquals(c, original))
                    result = (T)(Object)copy;
            }
            go.tag = source.tag;
            go.transform.localScale = source.transform.localScale;
            go.transform.position = position ?? source.transform.position;
            go.SetActive(source.activeSelf);
            return result;
        }

        static List<MonoBehaviour> Behaviours(bool startedOnly)
            => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(b => b.awoken && (b.started || !startedOnly)).ToList();

        static bool Runs(MonoBehaviour b) => !b.gameObject.dead && b.gameObject.activeInHierarchy && b.enabled;

        static void Send(MonoBehaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method != null)
                Guard(() => { method.Invoke(b, null); return true; });
        }

        static bool Guard(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                exceptions.Add(error);
                Console.WriteLine("exception: " + error);
                return false;
            }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Component> assets = new Dictionary<string, Component>();

        /// <summary>
        /// A blank prefab holding a T: it is not in the scene and runs nothing until instantiated.
        /// </summary>
        public static T Load<T>(string path) where T : Component, new()
        {
            // Unity's Resources.Load gives null for a path with no asset; this stub makes a blank
            // one for any path.
            if (!assets.TryGetValue(path, out var asset))
            {
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                Engine.objects.Remove(go);
                go.isAsset = true;
                assets[path] = asset = go.AddComponent<T>();
            }
            return (T)asset;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// The keyboard: the host and the tests press and release keys here.
        /// </summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key); else held.Remove(key);
        }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(held.Except(heldLastFrame));
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        internal static void Clear()
        {
            held.Clear();
            heldLastFrame.Clear();
            down.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }
    }

    public static class Application
    {
        public static string lastOpenedURL;
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Console.WriteLine("open URL: " + url);
        }

        public static void Quit()
        {
            // Unity ends the player here; this stub only records the request.
            quitRequested = true;
        }
    }

    public static class Cursor
    {
        public static Texture2D current;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            // The hotspot and cursor mode are ignored.
            current = texture;
        }
    }

    public enum CursorMode { Auto }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public struct LayerMask
    {
        public int value;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public enum KeyCode
    {
        None, Backspace, Return, Escape, Space, LeftShift,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha1, Alpha2, Alpha3, Alpha6,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}

namespace UnityEngine.UI
{
    // The pause overlay names this namespace and uses nothing from it.
    public static class UINamespace
    {
    }
}
