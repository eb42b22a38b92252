// Stand-in for the UnityEngine engine API (not the engine): a plain in-memory object model with
// no rendering, holding only the members that src/ calls. EngineLoop (not a Unity type) is the
// frame loop that host/ and tests/ drive; it runs Awake/Start/Update/LateUpdate and the tweens.
// What a player would see or hear is printed: "[text] path: text", "[music] clip",
// "[sound] clip", "[url] address".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        public static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            foreach (var b in behaviours.ToArray())
            {
                if (b.IsLive() && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (var b in behaviours.ToArray())
            {
                if (b.IsLive() && b.started)
                {
                    b.Call("Update");
                }
            }
            DG.Tweening.DOTween.Step(Time.deltaTime, dt);
            foreach (var b in behaviours.ToArray())
            {
                if (b.IsLive() && b.started)
                {
                    b.Call("LateUpdate");
                }
            }
            Input.Clear();
        }

        /// <summary>Destroys every object so that a fresh scene can be built.</summary>
        public static void Clear()
        {
            foreach (var o in objects.ToArray())
            {
                Object.Destroy(o);
            }
            objects.Clear();
            behaviours.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.timeScale = 1;
            Input.Clear();
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<string> keys = new HashSet<string>();
        private static bool mouseDown;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name) => keys.Contains(name);
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;

        /// <summary>Not Unity's: a key pressed for the next frame.</summary>
        public static void PressKey(string name) => keys.Add(name);

        /// <summary>Not Unity's: the mouse button held down at pixel x for the next frame.</summary>
        public static void PressMouse(float x)
        {
            mouseDown = true;
            mousePosition = new Vector3(x, Screen.height / 2f, 0);
        }

        internal static void Clear()
        {
            keys.Clear();
            mouseDown = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed in this stub, unlike Unity, which reports the real window's size.
        /// </summary>
        public static int width = 800;
        public static int height = 450;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath = ".";

        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => min >= max ? min : random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
    }

    /// <summary>Plain: a rotation is kept as its Euler angles.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color LerpUnclamped(Color x, Color y, float t) =>
            new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var clone = CloneOf(original);
            clone.transform.SetParent(parent, false);
            return Result<T>(clone);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var clone = CloneOf(original);
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return Result<T>(clone);
        }

        private static GameObject CloneOf(Object original) =>
            (original as GameObject ?? ((Component)original).gameObject).Clone();

        private static T Result<T>(GameObject clone) where T : Object =>
            clone as T ?? (T)(Object)clone.GetComponent(typeof(T));

        public static void Destroy(Object obj)
        {
            // Destruction happens at once in this stub, so the object already equals null on the
            // next line, unlike Unity, which delays it to the end of the frame.
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                go.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                EngineLoop.behaviours.Remove(c as MonoBehaviour);
            }
        }

        /// <summary>
        /// Only MonoBehaviours are searched here, so types such as Transform or Camera are never
        /// found, unlike Unity, which finds any loaded object of the type.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            EngineLoop.behaviours.Where(b => !b.destroyed && (includeInactive || b.gameObject.activeInHierarchy)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every object gets a RectTransform as its first component in this stub, unlike Unity,
            // where a new GameObject gets a plain Transform.
            AddComponent<RectTransform>();
            EngineLoop.objects.Add(this);
        }

        private GameObject(string name, bool bare)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating calls nothing here, and activating only runs an Awake not yet run, unlike
        /// Unity, which also calls OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value && activeInHierarchy)
            {
                AwakeTree();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    mb.RunAwake();
                }
            }
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            var c = components.FirstOrDefault(type.IsInstanceOfType);
            // A missing component is added and returned in this stub, unlike Unity, whose
            // GetComponent gives null.
            if (c == null && !type.IsAbstract)
            {
                c = AddComponent(type);
            }
            return c;
        }

        internal GameObject Clone()
        {
            // The clone keeps the original's name, unlike Unity, which appends "(Clone)".
            var go = new GameObject(name, true);
            go.active = active;
            foreach (var c in components)
            {
                go.Attach(c.CloneFor(go));
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Clone().transform.SetParent(go.transform, false);
            }
            return go;
        }

        private void AwakeTree()
        {
            foreach (var mb in components.OfType<MonoBehaviour>())
            {
                mb.RunAwake();
            }
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                child.gameObject.AwakeTree();
            }
        }

        internal void DestroyTree()
        {
            destroyed = true;
            EngineLoop.objects.Remove(this);
            foreach (var c in components)
            {
                c.destroyed = true;
                EngineLoop.behaviours.Remove(c as MonoBehaviour);
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>
        /// This is a shallow field copy, so references to objects inside the copied hierarchy still
        /// point at the originals, unlike Unity, which remaps them to the copies.
        /// </summary>
        internal virtual Component CloneFor(GameObject go) => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public int childCount => children.Count;

        public Vector3 position
        {
            // World position here is the sum of the parents' positions, ignoring their rotation
            // and scale, which Unity applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            // World rotation is just the local one, ignoring the parents' rotations, unlike Unity.
            get => localRotation;
            set => localRotation = value;
        }

        /// <summary>
        /// worldPositionStays is ignored and local values are kept, unlike Unity, which with true
        /// adjusts them to hold the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            if (parent != null)
            {
                parent.children.Remove(this);
                parent.children.Add(this);
            }
        }

        /// <summary>The named child; where there is none, a blank one is added in its place, as
        /// the scene file that is not written would hold it.</summary>
        public Transform Find(string childName)
        {
            // A name containing '/' is matched as one whole name here, unlike Unity, which follows
            // it as a path. Where Unity would give null, this adds a child.
            var t = children.FirstOrDefault(c => c.gameObject.name == childName);
            if (t == null)
            {
                t = new GameObject(childName).transform;
                t.SetParent(this, false);
            }
            return t;
        }

        public Transform GetChild(int index) => children[index];

        internal override Component CloneFor(GameObject go)
        {
            var copy = (Transform)base.CloneFor(go);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }

        internal string Path() => parent == null ? gameObject.name : parent.Path() + "/" + gameObject.name;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void print(object message) => Debug.Log(message);

        internal bool IsLive() => !destroyed && enabled && gameObject.activeInHierarchy;

        internal void RunAwake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
        }

        internal void Call(string method)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            // An exception here stops the whole frame, unlike Unity, which logs it and goes on
            // with the other scripts.
            try
            {
                m?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal override Component CloneFor(GameObject go)
        {
            var copy = (MonoBehaviour)base.CloneFor(go);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Material
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public float GetFloat(string property) => floats.TryGetValue(property, out var f) ? f : 0;
        public void SetFloat(string property, float value) => floats[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetColor(string property, Color value) => colors[property] = value;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();

        internal override Component CloneFor(GameObject go)
        {
            var copy = (MeshRenderer)base.CloneFor(go);
            copy.material = new Material(material);
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Emits nothing, unlike Unity's particle system.
        /// </summary>
        public void Play() { }
    }

    public class Sprite : Object { }

    public class GUISkin : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays nothing: Play prints "[music] clip", PlayOneShot "[sound] clip".</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
            Console.WriteLine("[music] " + clip?.name);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip shot, float volumeScale) => Console.WriteLine("[sound] " + shot?.name);
    }

    /// <summary>Loads from the Resources folder beside the program (src/Resources, copied to
    /// the output): a text file as a TextAsset, an audio file as a blank AudioClip.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
            {
                return null;
            }
            Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : new AudioClip();
            asset.name = System.IO.Path.GetFileName(path);
            return (T)asset;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener) => listeners.Add(listener);

        public void Invoke(T value)
        {
            foreach (var l in listeners.ToArray())
            {
                l(value);
            }
        }

        /// <summary>Not Unity's: sets a control's value and, where it changed, fires the event.</summary>
        internal void Change(ref T field, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                Invoke(value);
            }
        }
    }
}
