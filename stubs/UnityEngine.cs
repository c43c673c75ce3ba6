// A plain stand-in for the Unity engine: the members that the project calls, the frame (Engine),
// a renderer of the camera's background alone, and sounds, pages and logs printed.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("example")]

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public static void Destroy(Object obj, float t) => Engine.destroys.Add((obj, Time.time + t));
        /// <summary>
        /// A call on a component does nothing in this stub, since only GameObject overrides Remove,
        /// unlike Unity, which removes the component.
        /// </summary>
        public static void DestroyImmediate(Object obj) => obj.Remove();
        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).keep = true;
        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Component => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        internal virtual void Remove() { }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool keep;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // Awake runs even on an inactive object in this stub, unlike Unity, which waits until
            // the object becomes active.
            component.Call("Awake");
            if (activeInHierarchy && all.Contains(this))
            {
                component.Call("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only this object's own components get OnEnable or OnDisable in this stub, unlike Unity,
        /// which also notifies the components of active children.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value != activeSelf)
            {
                activeSelf = value;
                foreach (Component component in components.ToArray())
                {
                    component.SetEnabled(value);
                }
            }
        }

        /// <summary>
        /// No OnDestroy is called in this stub, unlike Unity, which calls it on each destroyed
        /// MonoBehaviour.
        /// </summary>
        internal override void Remove()
        {
            if (all.Remove(this))
            {
                foreach (Transform child in transform.children.ToArray())
                {
                    child.gameObject.Remove();
                }
                transform.SetParent(null);
                if (activeSelf)
                {
                    foreach (Component component in components)
                    {
                        component.SetEnabled(false);
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal void SetEnabled(bool enable)
        {
            Call(enable ? "OnEnable" : "OnDisable");
            if (!enable)
            {
                (this as MonoBehaviour)?.StopAllCoroutines();
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Parents only offset positions in this stub; Unity also applies their rotation and
            // scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine running = new Engine.Routine { owner = this, body = routine };
            Engine.routines.Add(running);
            Engine.Step(running);
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);

        public void Invoke(string methodName, float time) => StartCoroutine(Invoking(methodName, time));

        IEnumerator Invoking(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }
    }

    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float time;
            public bool endOfFrame;
        }

        internal static List<Routine> routines = new List<Routine>();
        internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();

        internal static void Step(Routine routine)
        {
            if (routine.body.MoveNext() && routines.Contains(routine))
            {
                object wait = routine.body.Current;
                // Any other yielded value resumes on the next frame in this stub, while Unity
                // waits for a yielded coroutine to finish.
                routine.time = Time.time + ((wait as WaitForSeconds)?.seconds ?? 0f);
                routine.endOfFrame = wait is WaitForEndOfFrame;
            }
            else
            {
                routines.Remove(routine);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.endOfFrame == endOfFrame && (endOfFrame || Time.time > routine.time))
                {
                    Step(routine);
                }
            }
        }

        public static void Frame()
        {
            SceneManagement.SceneManager.Load();
            Time.frameCount++;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy && GameObject.all.Contains(b.gameObject)))
            {
                behaviour.Call("Update");
            }
            Resume(false);
            Resume(true);
            foreach ((Object obj, float time) destroy in destroys.Where(d => d.time <= Time.time).ToArray())
            {
                destroys.Remove(destroy);
                destroy.obj.Remove();
            }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero;
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
    }

    public static class Time
    {
        public static int frameCount;
        /// <summary>
        /// Time runs at a fixed 60 frames a second in this stub, so 90 frames give 1.5 seconds,
        /// unlike Unity's real elapsed time.
        /// </summary>
        public static float time => frameCount / 60f;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 540x960 in this stub, unlike Unity, which reports the actual
        /// display size.
        /// </summary>
        public static int width = 540, height = 960;
    }

    public static class Input
    {
        internal static bool down, held, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The button index is ignored in this stub; Unity tracks each mouse button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => up;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        /// <summary>
        /// Gives the first Camera found in this stub, while Unity picks an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        float halfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / halfWidth / 2 + 0.5f, d.y / orthographicSize / 2 + 0.5f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float x = (p.x / Screen.width * 2 - 1) * halfWidth, y = (p.y / Screen.height * 2 - 1) * orthographicSize;
            return transform.position + new Vector3(x, y, p.z);
        }

        public void Render() => targetTexture.color = backgroundColor;
    }

    public enum RenderTextureFormat { ARGB32 }
    public enum TextureFormat { ARGB32 }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        internal Color color;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
    }

    public class Texture2D : Object
    {
        internal Image<Rgba32> image;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) => image = new Image<Rgba32>(width, height);
        public void Apply() { }

        /// <summary>
        /// The rectangle and the destination offsets are ignored in this stub, unlike Unity, which
        /// copies only that region to that offset.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // The rendered texture holds one color, so the whole image takes it.
            Color c = RenderTexture.active.color;
            image = new Image<Rgba32>(image.Width, image.Height, new Rgba32(c.r, c.g, c.b, c.a));
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream stream = new MemoryStream();
            image.SaveAsPng(stream);
            return stream.ToArray();
        }
    }

    public class TrailRenderer : Component { public float time = 5f; }

    public class SpriteRenderer : Component { public Color color = new Color(1, 1, 1); }

    public class Animator : Component
    {
        internal string played;
        public void Play(string stateName) => played = stateName;
    }

    public class AnimationClip : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute, loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, which scales the clip's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip sound, float volumeScale) => Sound(sound);
        public void Stop() => isPlaying = false;

        public void Play()
        {
            isPlaying = true;
            Sound(clip);
        }

        void Sound(AudioClip sound)
        {
            if (!mute)
            {
                Debug.Log("sound: " + sound.name);
            }
        }
    }

    public class TextAsset : Object { public string text; }

    public static class Resources
    {
        static IEnumerable<Object> Find(string folder, string pattern) => Directory.GetDirectories("Assets", "Resources", SearchOption.AllDirectories)
            .Select(r => Path.Combine(r, folder)).Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, pattern).OrderBy(f => f))
            .Where(f => !f.EndsWith(".meta")).Select(f => new TextAsset { text = File.ReadAllText(f) });

        /// <summary>
        /// Every file is read as a TextAsset, so a request for any other asset type gives null in
        /// this stub, unlike Unity.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Find(Path.GetDirectoryName(path), Path.GetFileName(path) + ".*").FirstOrDefault() as T;
        public static Object[] LoadAll(string path) => Find(path, "*").ToArray();
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : System.Attribute { }
    public class SerializeField : System.Attribute { }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-persistent")).FullName;
        public static void OpenURL(string url) => Debug.Log("url: " + url);
    }

    public static class Debug { public static void Log(object message) => System.Console.WriteLine(message); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        // Builds the named scene; set by the program that runs the frames.
        public static System.Action<string> sceneLoader;
        static string active = "", pending;
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void Load()
        {
            if (pending != null)
            {
                foreach (GameObject obj in GameObject.all.Where(g => !g.keep && g.transform.parent == null).ToArray())
                {
                    obj.Remove();
                }
                active = pending;
                pending = null;
                Debug.Log("scene: " + active);
                sceneLoader(active);
            }
        }
    }
}
