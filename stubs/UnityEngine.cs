// Stand-in for the Unity engine (namespace UnityEngine), not the engine: only the members that the
// game's scripts call, written from their callers so that they build and run under .NET.
// Engine.Step is the stand-in's own call: it plays the part of the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    // Keeps the angles it was made from: nothing in the stand-in turns.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (b is null && a.destroyed) || (a is null && b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f) Engine.Schedule(t, () => Destroy(obj));
            else obj.Kill();
        }

        internal virtual void Kill() => destroyed = true;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Component
        {
            GameObject copy = original.gameObject.Copy(parent, original.gameObject.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            return (T)copy.components[original.gameObject.components.IndexOf(original)];
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // Only active objects are found, as in the engine.
        public static GameObject Find(string name) => all.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        // The engine calls Awake at once, and Start before the behaviour's first step.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Send("Awake");
                Engine.starting.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            var copy = new GameObject(copyName) { activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components.Skip(1)) copy.Attach(component.Clone());
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform, child.gameObject.name);
            return copy;
        }

        internal override void Kill()
        {
            base.Kill();
            all.Remove(this);
            transform.parent = null;
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children.ToList()) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Depth first, this object first.
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(found => found is not null);

        internal Component Clone() => (Component)MemberwiseClone();
    }

    // Parents only move their children: the stand-in neither scales nor turns positions.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion localRotation { get; set; }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Transform Find(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
    }

    public class MonoBehaviour : Component
    {
        // Runs the coroutine up to its next yield; the clock resumes it when its wait is over.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.Schedule((routine.Current as YieldInstruction)?.seconds ?? 0f, () => StartCoroutine(routine), this);
            }
        }

        public void Invoke(string methodName, float time) => Engine.Schedule(time, () => Send(methodName), this, methodName);

        public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);

        // Calls a message such as Awake or Start by name, as the engine does, private or not.
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class YieldInstruction
    {
        internal float seconds;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    /// <summary>
    /// The stand-in's clock in place of the engine's frames. Step(seconds) calls Start on the new
    /// behaviours, then runs in time order what falls due: invokes, coroutine resumes, delayed
    /// destroys and tweens. What belongs to a destroyed behaviour is dropped.
    /// </summary>
    public static class Engine
    {
        private class Job
        {
            public double at;
            public Action run;
            public MonoBehaviour owner;
            public string invoke;
        }

        private static readonly List<Job> jobs = new List<Job>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        private static double time;

        internal static void Schedule(float delay, Action run, MonoBehaviour owner = null, string invoke = null) =>
            jobs.Add(new Job { at = time + delay, run = run, owner = owner, invoke = invoke });

        internal static void Cancel(MonoBehaviour owner, string invoke) =>
            jobs.RemoveAll(job => ReferenceEquals(job.owner, owner) && job.invoke == invoke);

        public static void Step(float seconds)
        {
            double end = time + seconds;
            while (true)
            {
                while (starting.Count > 0)
                {
                    MonoBehaviour behaviour = starting[0];
                    starting.RemoveAt(0);
                    if (!behaviour.destroyed) behaviour.Send("Start");
                }
                // OrderBy keeps the order of scheduling between jobs due at the same time.
                Job job = jobs.Where(j => j.at <= end).OrderBy(j => j.at).FirstOrDefault();
                if (job == null) break;
                jobs.Remove(job);
                time = job.at;
                if (job.owner is null || !job.owner.destroyed) job.run();
            }
            time = end;
        }
    }

    public static class Application
    {
        // Settable in the stand-in, so that a test can use a folder of its own.
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistentDataPath");

        // Sends OnApplicationQuit to the live behaviours; the process itself goes on.
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in GameObject.all.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()))
            {
                behaviour.Send("OnApplicationQuit");
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    // A blank placeholder: the stand-in has no sound data.
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("(sound: " + clip.name + ")");
    }
}
