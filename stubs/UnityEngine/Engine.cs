// Stand-in for the Unity engine's player loop, time, input and plain trigger physics. The example calls
// EngineLoop.Frame once a frame; the game never does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        /// <summary>
        /// Equal to time in this stub; Unity's resets when a scene loads.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, while Unity's defaults to 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<string> keysDown = new HashSet<string>();

        /// <summary>The touches of this frame, set by the example.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(string name) { return keysDown.Contains(name); }

        /// <summary>Presses a key for the next frame (the example's part).</summary>
        public static void PressKey(string name) { keysDown.Add(name); }

        internal static void EndFrame() { keysDown.Clear(); }
    }

    public static class EngineLoop
    {
        static float fixedTimeLeft;

        /// <summary>One frame of dt real seconds: Start, the fixed steps (FixedUpdate, then triggers) due in
        /// scaled time, Update, then the coroutines.</summary>
        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            float scaled = dt * Time.timeScale;
            Time.time += scaled;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Messages.Call(b, "Start");
            }
            fixedTimeLeft += scaled;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Messages.Call(b, "FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = scaled;
            // No LateUpdate follows Update here, unlike Unity's frame.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Messages.Call(b, "Update");
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) b.StepCoroutines();
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours() { return Live<MonoBehaviour>().Where(b => b.enabled).ToList(); }

        internal static List<T> Live<T>() where T : Component
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
        }
    }

    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }

        internal Vector3 WorldExtents
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 a = r * new Vector3(size.x / 2f, 0f, 0f), b = r * new Vector3(0f, size.y / 2f, 0f), c = r * new Vector3(0f, 0f, size.z / 2f);
                return new Vector3(Mathf.Abs(a.x) + Mathf.Abs(b.x) + Mathf.Abs(c.x), Mathf.Abs(a.y) + Mathf.Abs(b.y) + Mathf.Abs(c.y), Mathf.Abs(a.z) + Mathf.Abs(b.z) + Mathf.Abs(c.z));
            }
        }
    }

    public class BoxCollider : Collider { }

    /// <summary>A collider that moves its transform and stops on the ground plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        /// <summary>
        /// Unlike Unity's, this Move ignores all colliders and stops only at y = 0, so
        /// collisionFlags never holds Sides or Above.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded) p.y = 0f;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            transform.position = p;
            return collisionFlags;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    /// <summary>Box overlaps between enabled colliders on active objects, sent as OnTriggerEnter on first
    /// contact and OnTriggerExit when they part, to the components of both objects.</summary>
    static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            var boxes = EngineLoop.Live<Collider>().Where(c => c.enabled).Select(c => (c, center: c.WorldCenter, extents: c.WorldExtents)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    Vector3 d = a.center - b.center;
                    // Any two overlapping boxes count here, whether or not either has isTrigger
                    // set; Unity sends trigger messages only when one of the pair is a trigger.
                    if (Mathf.Abs(d.x) < a.extents.x + b.extents.x && Mathf.Abs(d.y) < a.extents.y + b.extents.y && Mathf.Abs(d.z) < a.extents.z + b.extents.z
                        && !Contains(a.c.transform, b.c.transform) && !Contains(b.c.transform, a.c.transform))
                        now.Add((a.c, b.c));
                }
            // OnTriggerStay is never sent, unlike in Unity.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Send(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            foreach (Component c in pair.Item1.gameObject.components.ToList()) Messages.Call(c, message, pair.Item2);
            foreach (Component c in pair.Item2.gameObject.components.ToList()) Messages.Call(c, message, pair.Item1);
        }

        static bool Contains(Transform root, Transform t)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }
    }
}
