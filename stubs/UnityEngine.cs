// Stand-in for the Unity engine: the members the scripts call, and a frame loop that the host advances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DG.Tweening;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator *(float f, Vector2 v) => new Vector2(f * v.x, f * v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => (Vector3)a + ((Vector3)b - a) * Math.Clamp(t, 0, 1);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1, 1, 1);
        /// <summary>
        /// Uses t as given, unlike Unity's Color.Lerp, which clamps t to 0..1.
        /// </summary>
        public static Color Lerp(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of 1/60 s, where Unity measures each frame; every frame here advances
        /// Time.time by exactly this.
        /// </summary>
        public static float deltaTime = 1 / 60f;
        public static float time;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Application
    {
        static string path = Path.Combine(AppContext.BaseDirectory, "persistent");

        public static bool isMobilePlatform;
        public static int targetFrameRate;
        /// <summary>
        /// Unlike Unity's read-only property, this can be set, and reading it creates the folder if
        /// needed.
        /// </summary>
        public static string persistentDataPath { get => Directory.CreateDirectory(path).FullName; set => path = value; }
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                string f = FilePath;
                if (file != f)
                {
                    file = f;
                    data = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)).ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString()) : new Dictionary<string, object>();
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
    }

    public class HideInInspector : Attribute
    {
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            Dictionary<object, object> map = new Dictionary<object, object> { [original] = copy };
            // Copies each component with MemberwiseClone and remaps only fields that point
            // directly at the original GameObject or one of its components; an array or list field
            // stays the same instance in both, where Unity gives the copy its own serialized
            // arrays.
            copy.components = original.components.Select(c => (Component)(map[c] = c.Clone())).ToList();
            foreach (Component c in copy.components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is object v && map.TryGetValue(v, out object mapped))
                            f.SetValue(c, mapped);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>
        /// Removes at once and calls no OnDisable or OnDestroy, unlike Unity, which destroys at the
        /// end of the frame and runs those callbacks.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component c)
                c.gameObject.components.Remove(c);
            else if (obj is GameObject g)
                Engine.objects.Remove(g);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();
        public bool activeSelf;

        /// <summary>
        /// A new object starts inactive here, where Unity's starts active, and Awake runs only when
        /// SetActive(true) is called.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Deactivating sends no OnDisable, unlike Unity; when activating, the loop stops if an
        /// Awake or OnEnable turns the object off again.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (!activeSelf)
                    return;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Engine.Call(b, "Awake");
                }
                if (b.enabled)
                    Engine.Call(b, "OnEnable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public bool enabled = true;
        internal bool awoken, started;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone()
        {
            Component c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Console.WriteLine(message);
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, Engine.Call(this, methodName) as IEnumerator, methodName);
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
        public void Invoke(string methodName, float time) => Engine.calls.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.calls.RemoveAll(c => c.owner == this);
    }

    public class Camera : Component
    {
        public Color backgroundColor;
        public float orthographicSize = 5;

        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Takes the first active Camera, with no check for the MainCamera tag that Unity uses.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        public bool useWorldSpace;
        public Vector3[] positions = new Vector3[2];
        public Color startColor, endColor;
        public float startWidth, endWidth;

        public void SetVertexCount(int count) => positions = new Vector3[count];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetColors(Color start, Color end) => (startColor, endColor) = (start, end);
        public void SetWidth(float start, float end) => (startWidth, endWidth) = (start, end);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    public class Rigidbody2D : Component
    {
        public float rotation;
    }

    public abstract class Collider2D : Component
    {
        public abstract float Gap(Vector2 p);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override float Gap(Vector2 p) => Math.Max(0, Vector2.Distance(p, transform.position) - radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override float Gap(Vector2 p)
        {
            Vector3 c = transform.position;
            return Vector2.Distance(default, new Vector2(Math.Max(0, Math.Abs(p.x - c.x) - size.x / 2), Math.Max(0, Math.Abs(p.y - c.y) - size.y / 2)));
        }
    }

    public class RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            // Tests sample points about 0.05 apart, for example 21 steps over a distance of 1, so
            // a collider thinner than the spacing can be missed, unlike Unity's exact cast.
            int steps = (int)(Vector2.Distance(start, end) / 0.05f) + 1;
            Collider2D[] colliders = Engine.Colliders();
            for (int i = 0; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(start, end, (float)i / steps);
                Collider2D hit = colliders.FirstOrDefault(c => c.Gap(p) <= 0);
                if (hit != null)
                    return new RaycastHit2D { collider = hit };
            }
            return new RaycastHit2D();
        }
    }

    public class WaitForSeconds
    {
        internal float until;

        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public class WWW : IDisposable
    {
        static HttpClient client;
        Task task;

        public byte[] bytes = new byte[0];
        public string error;

        public WWW(string url) => task = (client ??= new HttpClient()).GetByteArrayAsync(url).ContinueWith(t => (bytes, error) = t.IsFaulted ? (bytes, t.Exception.InnerException.Message) : (t.Result, null));

        public bool isDone => task.IsCompleted;
        public string text => Encoding.UTF8.GetString(bytes);
        internal void Wait() => task.Wait();
        public void Dispose() => bytes = null;
    }

    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator e;
            public int frame;
        }

        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(MonoBehaviour owner, string name, float time)> calls = new List<(MonoBehaviour, string, float)>();
        internal static bool reload;
        static Action layout;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;

        public static void Load(Action sceneLayout)
        {
            objects.Clear();
            routines.Clear();
            calls.Clear();
            touching.Clear();
            DOTween.KillAll();
            reload = false;
            (layout = sceneLayout)();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled))
            {
                b.started = true;
                StartCoroutine(b, Call(b, "Start") as IEnumerator, null);
            }
            Triggers();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled))
                Call(b, "Update");
            foreach (Routine r in routines.Where(r => r.frame < frame).ToList())
                if (routines.Contains(r))
                    Step(r);
            foreach (var c in calls.Where(c => c.time <= Time.time).ToList())
                if (calls.Remove(c))
                    Call(c.owner, c.name);
            DOTween.Update(Time.deltaTime);
            if (reload)
                Load(layout);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
                Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object result = null;
            if (m != null)
                Safe(() => result = m.Invoke(b, args));
            return result;
        }

        internal static Collider2D[] Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();

        static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            if (e == null)
                return;
            Routine r = new Routine { owner = owner, e = e, name = name, frame = frame };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (r.e.Current is WaitForSeconds w && Time.time < w.until)
                return;
            (r.e.Current as WWW)?.Wait();
            bool more = false;
            Safe(() => more = r.e.MoveNext());
            if (!more)
                routines.Remove(r);
        }

        static void Triggers()
        {
            Collider2D[] colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            // Only OnTriggerEnter2D is sent, to both objects of each newly overlapping pair,
            // whether or not either collider is a trigger or has a Rigidbody2D; Unity requires a
            // trigger and a Rigidbody2D and also sends stay and exit messages.
            foreach ((Collider2D a, Collider2D b) in now.Except(touching).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            touching = now;
        }

        static bool Overlap(Collider2D a, Collider2D b) => a is CircleCollider2D c ? b.Gap(c.transform.position) < c.radius : b is CircleCollider2D d && a.Gap(d.transform.position) < d.radius;

        static void Send(GameObject g, string name, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                Call(b, name, arg);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ForEach(l => Engine.Safe(() => l()));
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
        /// <summary>
        /// Ignores the index and only sets a flag; Engine.Frame rebuilds the scene with the same
        /// layout once the current frame's steps have all run.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.reload = true;
    }
}
