// Stand-in for the Unity engine (UnityEngine): the types and members the game's scripts call, with
// plain behaviour. Engine.cs runs the frames; nothing is drawn and no device is used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BigGustave;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        /// <summary>
        /// A destroyed object tests false here at once; in Unity it still tests true until the
        /// current update loop ends.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && o.Alive;

        // Copies a prefab with its components; the copy wakes at once when it is active.
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here; Unity also accepts a component, copying its
            // whole object and returning the copy's component.
            GameObject from = (GameObject)original;
            GameObject copy = new GameObject(from.name) { layer = from.layer, tag = from.tag, activeSelf = from.activeSelf };
            copy.transform.position = from.transform.position;
            // Children are not copied, and copied fields still point at the original's objects;
            // Unity copies the whole hierarchy and redirects references inside it.
            foreach (Component c in from.components.Skip(1))
                copy.Add(c.Clone());
            if (copy.activeSelf) copy.Activate();
            return copy;
        }

        // The object leaves the scene at the end of the frame, its children with it.
        public static void Destroy(Object o) => o.destroyed = true;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool Alive => !destroyed && (transform.parent == null || transform.parent.gameObject.Alive);
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Deactivating an object calls no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeSelf;
            activeSelf = value;
            if (value && !was && activeInHierarchy) Activate();
        }

        // Awake once, then OnEnable at each activation; while the scene loads, Engine.Load does it after.
        internal void Activate()
        {
            if (Engine.loading) return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken) { b.awoken = true; b.Call("Awake"); }
                // OnEnable runs here even for a disabled script, which Unity skips.
                b.Call("OnEnable");
            }
        }

        internal void Send(string message, object arg = null)
        {
            // Every script on the object gets the message whether or not it is enabled; Unity
            // sends no Update or FixedUpdate to a disabled script.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Call(message, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        internal override bool Alive => gameObject.Alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        // Calls the script's own method of that name, as the engine's messages do.
        internal void Call(string message, object arg = null)
        {
            if (!methods.TryGetValue((GetType(), message), out MethodInfo m))
                methods[(GetType(), message)] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.b == this);
        public void StartCoroutine(System.Collections.IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class Transform : Component
    {
        Vector3 local;
        public Quaternion rotation;
        /// <summary>
        /// Assigning parent keeps the stored offset, so the world position follows the new parent;
        /// Unity's parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;

        /// <summary>
        /// A parent's rotation and scale, which Unity applies, play no part here.
        /// </summary>
        public Vector3 position
        {
            get => parent != null ? parent.position + local : local;
            set => local = parent != null ? value - parent.position : value;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion { }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture : Object { }
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class Material
    {
        public Texture mainTexture;
        public Vector2 offset;

        public void SetTextureOffset(string propertyName, Vector2 value) => offset = value;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (AudioListener.volume > 0) Console.WriteLine("sound: " + clip.name);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        float orthographicSize = 5;
        public RenderTexture targetTexture;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        // An orthographic view of orthographicSize half-height, centred on the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height,
            transform.position.y + (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);

        // Nothing is drawn, so what the camera renders is a blank picture.
        public void Render() { }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) { }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // The rendered picture is blank, so the pixels stay black.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply(bool updateMipmaps) { }
        public byte[] EncodeToPNG() => PngBuilder.Create(width, height, false).Save();
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1;
        internal Vector2 force;

        public void AddForce(Vector2 f) => force += f;
    }

    // Every collider is a box of that size around the object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal Vector2 center => transform.position;
        internal float top => center.y + size.y / 2;
        internal float bottom => center.y - size.y / 2;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Engine.Active<Collider2D>().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 &&
                Math.Pow(Math.Max(Math.Abs(point.x - c.center.x) - c.size.x / 2, 0), 2) + Math.Pow(Math.Max(Math.Abs(point.y - c.center.y) - c.size.y / 2, 0), 2) <= radius * radius);

        static bool Overlap(Collider2D a, Collider2D b) =>
            Math.Abs(a.center.x - b.center.x) < (a.size.x + b.size.x) / 2 && Math.Abs(a.center.y - b.center.y) < (a.size.y + b.size.y) / 2;

        // One fixed step: bodies fall and move, land on top of solid boxes, and triggers that start
        // to overlap a body's box tell both objects.
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Engine.Active<Collider2D>().ToList();
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>().ToList())
            {
                body.velocity += (body.force * (1 / body.mass) + new Vector2(0, -9.81f * body.gravityScale)) * dt;
                body.force = new Vector2(0, 0);
                Collider2D box = body.GetComponent<Collider2D>();
                float bottom = box ? box.bottom : 0;
                body.transform.position += (Vector3)(body.velocity * dt);
                // Bodies stop only when falling onto a solid top, and they pass through sides and
                // undersides; no OnCollisionEnter2D is sent, unlike Unity.
                if (!box || box.isTrigger || body.velocity.y > 0) continue;
                foreach (Collider2D solid in colliders)
                    if (solid != box && !solid.isTrigger && bottom >= solid.top - 0.01f && Overlap(box, solid))
                    {
                        body.transform.position += new Vector3(0, solid.top - box.bottom, 0);
                        body.velocity.y = 0;
                    }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (Collider2D b in colliders)
                    if (a != b && (a.isTrigger || b.isTrigger) && !ignored.Contains((a.gameObject.layer, b.gameObject.layer)) && !now.Contains((b, a)) && Overlap(a, b))
                        now.Add((a, b));
            // Only OnTriggerEnter2D is sent; Unity also sends OnTriggerStay2D and OnTriggerExit2D.
            foreach ((Collider2D a, Collider2D b) in now.Except(touching).ToList())
            {
                a.gameObject.Send("OnTriggerEnter2D", b);
                b.gameObject.Send("OnTriggerEnter2D", a);
            }
            touching = now;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Mathf
    {
        public static float Repeat(float t, float length) => t - (float)Math.Floor(t / length) * length;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public int fingerId;
    }

    // Keys and buttons pressed by name ("Jump", "Escape"); a press is down for the next frame that
    // runs a fixed step, so FixedUpdate and Update both see it. There is no touch screen.
    public static class Input
    {
        static HashSet<string> pending = new HashSet<string>(), down = new HashSet<string>();

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static void Press(string name) => pending.Add(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        internal static void Next(bool deliver)
        {
            down.Clear();
            if (!deliver) return;
            down.UnionWith(pending);
            pending.Clear();
        }
    }

    public enum SystemLanguage { English, Spanish }
    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static bool isEditor, isShowingSplashScreen;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int loadedLevel;

        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "es" ? SystemLanguage.Spanish : SystemLanguage.English;

        // The setting PERSISTENT_DATA_PATH, else a folder in the user's local application data.
        public static string persistentDataPath => Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game")).FullName;

        /// <summary>
        /// The index is ignored: the one scene is built again at the end of the current frame.
        /// </summary>
        public static void LoadLevel(int index) => Engine.reload = true;
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForEndOfFrame { }

    // Java objects of the device: each records the calls made on it, and startActivity prints the
    // intent it was handed.
    public class AndroidJavaObject
    {
        string className;
        List<string> calls = new List<string>();

        public AndroidJavaObject(string className) => this.className = className;

        public override string ToString() => className + string.Concat(calls.Select(c => "\n  " + c));

        /// <summary>
        /// Nothing runs on a device: the call is recorded and the default of T is returned, where
        /// Unity returns the Java method's result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "startActivity") Console.WriteLine("startActivity: " + args[0]);
        }

        /// <summary>
        /// Returns a made-up object or string named after the call or field, not a value from Java
        /// as in Unity.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args) => Make<T>(className + "." + methodName + "(" + string.Join(", ", args) + ")");
        public T GetStatic<T>(string fieldName) => Make<T>(className + "." + fieldName);

        static T Make<T>(string name) => (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        public static ISocialPlatform Active = new Local();
        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

        // The engine's own platform, before another is made active: nobody signs in to it.
        class Local : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback(false);
            public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
            public void ShowLeaderboardUI() { }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}
