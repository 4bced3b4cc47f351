// Stand-in for the Unity engine: the host-side frame driver that does the engine's part (not a Unity member).
// One frame: Awake then Start for new behaviours; unless Time.timeScale is 0, FixedUpdate and a physics step;
// Update; coroutines; LateUpdate.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            var fresh = pending.Where(b => b && b.gameObject.activeSelf).ToList();
            pending.RemoveAll(fresh.Contains);
            behaviours.RemoveAll(b => !b);
            behaviours.AddRange(fresh);
            // Here Awake and Start both wait for the next Step and run back to back. Unity calls
            // Awake inside AddComponent for an active object and Start just before its first
            // Update.
            Send(fresh, "Awake");
            Send(fresh, "Start");
            if (Time.timeScale != 0)
            {
                // Here FixedUpdate runs exactly once per frame with the same 1/60 s deltaTime as
                // Update. Unity's fixed timestep may run it zero or several times a frame and
                // reports fixedDeltaTime there.
                Send(behaviours, "FixedUpdate");
                PhysicsStep();
            }
            Send(behaviours, "Update");
            foreach (var c in routines.ToList()) Resume(c);
            routines.RemoveAll(c => c.stopped);
            Send(behaviours, "LateUpdate");
            Input.down.Clear();
            Input.up.Clear();
        }

        static void Send(IEnumerable<MonoBehaviour> targets, string message, params object[] args)
        {
            foreach (var b in targets.ToList())
            {
                if (!b || !b.gameObject.activeSelf) continue;
                var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        internal static List<Collider2D> Colliders() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<Collider2D>()).ToList();

        // Moves each body by its velocity, then sends the trigger messages of boxes that overlap, where one
        // is a trigger and one has a Rigidbody2D. No gravity and no solid contacts.
        static void PhysicsStep()
        {
            foreach (var body in objects.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            var boxes = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider2D a = boxes[i], b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>())
                        && Overlap(a.bounds, b.bounds))
                        now.Add((a, b));
                }
            foreach (var pair in now) Trigger(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Except(now)) Trigger(pair, "OnTriggerExit2D");
            touching = now;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            Mathf.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x
            && Mathf.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y;

        static void Trigger((Collider2D a, Collider2D b) pair, string message)
        {
            if (!pair.a || !pair.b) return;
            Send(pair.a.gameObject.components.OfType<MonoBehaviour>(), message, pair.b);
            Send(pair.b.gameObject.components.OfType<MonoBehaviour>(), message, pair.a);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine, frame = frame };
            routines.Add(c);
            Advance(c);
            return c;
        }

        // null waits one frame; WaitForSeconds counts scaled time.
        static void Resume(Coroutine c)
        {
            if (!c.owner) c.stopped = true;
            // An inactive owner only pauses its coroutines here; Unity stops them for good when
            // the GameObject is deactivated.
            if (c.stopped || c.frame == frame || !c.owner.gameObject.activeSelf) return;
            c.wait -= Time.deltaTime;
            if (c.wait <= 0) Advance(c);
        }

        static void Advance(Coroutine c)
        {
            c.wait = 0;
            if (!c.routine.MoveNext()) c.stopped = true;
            else if (c.routine.Current is WaitForSeconds w) c.wait = w.seconds;
        }

        public static void Press(KeyCode key)
        {
            if (Input.held.Add(key)) Input.down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (Input.held.Remove(key)) Input.up.Add(key);
        }

        // Sets a field, private [SerializeField] ones too, as a scene file would.
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, value);

        // A new empty world: every object destroyed, no keys held, time and scene as at launch.
        public static void Reset(string scene = "Nivel")
        {
            foreach (var o in objects.ToList()) Object.Destroy(o);
            pending.Clear();
            behaviours.Clear();
            routines.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Time.timeScale = 1f;
            Application.isPlaying = true;
            SceneManager.active = scene;
        }
    }
}
