// Stand-in for the Unity engine: plain objects, components and behaviours, only the members src/ calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed, kept;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
        {
            // Destruction takes effect at once here and a component leaves its object's list
            // immediately. Unity defers Destroy to the end of the current frame.
            o.destroyed = true;
            if (o is GameObject go)
            {
                Engine.objects.Remove(go);
                foreach (var c in go.components) c.destroyed = true;
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        /// <summary>
        /// SetActive only flips the flag, and no OnEnable or OnDisable is sent. Unity sends both.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform.
                if (transform != null)
                {
                    t.position = transform.position;
                    t.localScale = transform.localScale;
                    components.Remove(transform);
                }
                transform = t;
            }
            components.Add(c);
            if (c is MonoBehaviour b) Engine.pending.Add(b);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => routine.stopped = true;

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.routines.Where(c => c.owner == this)) c.stopped = true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float wait;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds => Bounds.Of(transform, size);
    }

    public class Camera : Component
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public static Camera main =>
            Engine.objects.Where(o => o.activeSelf && o.CompareTag("MainCamera"))
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only raises a flag that stays set until Stop, and no sound is made. Unlike Unity,
        /// isPlaying never drops when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }
    public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Component
    {
        public string text;
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Loads an empty scene of that name: every object not kept by DontDestroyOnLoad goes.
        public static void LoadScene(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                Debug.LogError("Cannot load a scene without a name.");
                return;
            }
            // The scene name changes and objects are destroyed at once inside this call. Unity's
            // LoadScene finishes the load in the next frame.
            active = name;
            foreach (var o in Engine.objects.Where(o => !o.kept).ToList()) Object.Destroy(o);
        }
    }
}
