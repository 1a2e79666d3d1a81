// Plain stand-in for the Unity engine, which is not on these machines: the scene's objects,
// transforms and scripts, and the host's side (scenes, input, frames), done simply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal int Id = ++count;

        public virtual string name { get; set; }

        /// <summary>
        /// Only a GameObject can be copied here: a component passed in makes Copy fail. Unity
        /// instead copies the component's whole object and returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Engine.Copy(original as GameObject, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A component passed in fails the cast here, whereas Unity's Destroy removes just that
            // component.
            Engine.Doomed.Add((GameObject)obj);
        }

        internal Object Clone()
        {
            // A shallow copy: fields that point into the original's hierarchy still point there.
            // Unity's Instantiate redirects such references to the new copies.
            Object copy = (Object)MemberwiseClone();
            copy.Id = ++count;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Gone;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !Gone && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        /// <summary>
        /// Active scene objects only, as in Unity.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Scene().FirstOrDefault(g => g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.Scene().Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        /// <summary>
        /// Returns nothing, and an unknown method name makes the invoke throw. Unity returns the
        /// started Coroutine and only logs an error for a missing name.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, Engine.Members);
            Engine.Begin(this, (IEnumerator)method.Invoke(this, null));
        }
    }

    /// <summary>
    /// 2D: a position and a z angle. The world position is the parent's plus the local position
    /// turned by the parent's angle; scale is kept but not applied.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        float angle;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Turn(localPosition, parent.Angle); }
            set { localPosition = parent == null ? value : Turn(value - parent.position, -parent.Angle); }
        }

        float Angle
        {
            get { return parent == null ? angle : Wrap(parent.Angle + angle); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion { eulerAngles = new Vector3(0, 0, Angle) }; }
            set { angle = Wrap(value.eulerAngles.z - (parent == null ? 0 : parent.Angle)); }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, angle); }
            set { angle = Wrap(value.z); }
        }

        public Vector3 up
        {
            get { return Turn(new Vector3(0, 1, 0), Angle); }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// Keeps the world position, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 at = position;
            parent?.Children.Remove(this);
            parent = newParent;
            newParent?.Children.Add(this);
            position = at;
        }

        /// <summary>
        /// Moves along the object's own axes.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            position += Turn(new Vector3(x, y, z), Angle);
        }

        /// <summary>
        /// Turns about z only; the x and y angles are ignored, unlike Unity, which turns about all
        /// three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            angle = Wrap(angle + zAngle);
        }

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r);
            float s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        static float Wrap(float degrees)
        {
            degrees %= 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }
    }

    /// <summary>
    /// The host's side: scene builders, prefabs, serialized fields, input and frames.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Doomed = new List<GameObject>();
        internal static string Pending;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();

        public static int FrameCount { get; private set; }

        public static string SceneName { get; private set; }

        /// <summary>
        /// The active objects of the scene, in the order they were made.
        /// </summary>
        public static List<GameObject> Scene()
        {
            return Objects.Where(g => g.activeInHierarchy).ToList();
        }

        public static void AddScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>
        /// Keeps an object and its children out of the scene, for Instantiate to copy.
        /// </summary>
        public static void Prefab(GameObject prefab)
        {
            foreach (GameObject part in Tree(prefab))
            {
                Objects.Remove(part);
            }
        }

        /// <summary>
        /// Sets a field by name, private ones too, as a scene file does.
        /// </summary>
        public static void Set(Component component, string field, object value)
        {
            component.GetType().GetField(field, Members).SetValue(component, value);
        }

        public static void Hold(KeyCode key)
        {
            Input.Held.Add(key);
            Input.Down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.Held.Remove(key);
        }

        public static void Press(KeyCode key)
        {
            Input.Down.Add(key);
        }

        public static void Click()
        {
            Input.MouseDown = true;
        }

        /// <summary>
        /// Start, physics, Update, coroutines, then destroys and a scene load take effect.
        /// </summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                FrameCount++;
                foreach (MonoBehaviour script in Scripts().Where(s => !s.Started))
                {
                    script.Started = true;
                    Send(script, "Start");
                }
                Physics2D.Simulate();
                foreach (MonoBehaviour script in Scripts().Where(s => s.Started))
                {
                    Send(script, "Update");
                }
                foreach (Routine routine in routines.ToList())
                {
                    GameObject owner = routine.Owner.gameObject;
                    if (!owner.activeInHierarchy || Ready(routine) && !Advance(routine))
                    {
                        routines.Remove(routine);
                    }
                }
                EndFrame();
            }
        }

        static void EndFrame()
        {
            foreach (GameObject doomed in Doomed)
            {
                foreach (GameObject part in Tree(doomed))
                {
                    part.Gone = true;
                    Objects.Remove(part);
                }
            }
            Doomed.Clear();
            if (Pending != null)
            {
                SceneName = Pending;
                Pending = null;
                Objects.Clear();
                routines.Clear();
                Physics2D.Touching.Clear();
                builders[SceneName]();
            }
            Input.Down.Clear();
            Input.MouseDown = false;
        }

        static List<MonoBehaviour> Scripts()
        {
            return Scene().SelectMany(g => g.Components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.Children.SelectMany(t => Tree(t.gameObject)));
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.Components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.Components.Add(clone);
            }
            foreach (Transform child in original.transform.Children.ToList())
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Calls a script's message if it has one and its object is active; an exception is written
        /// to standard error and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour script, string message, object argument = null)
        {
            MethodInfo method = script.GetType().GetMethod(message, Members);
            if (method == null || !script.gameObject.activeInHierarchy)
            {
                return;
            }
            try
            {
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public int Since;
        }

        /// <summary>
        /// Runs a coroutine up to its first yield, as StartCoroutine does.
        /// </summary>
        internal static void Begin(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { Owner = owner, Body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Advance(Routine routine)
        {
            routine.Since = FrameCount;
            try
            {
                return routine.Body.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
        }

        static bool Ready(Routine routine)
        {
            object wait = routine.Body.Current;
            if (wait is WaitUntil until)
            {
                return until.Predicate();
            }
            if (wait is WaitForSeconds seconds)
            {
                // Counts frames at a fixed 1/60 s rather than measuring time, so a wait of 0.5 s
                // resumes exactly 30 frames after the yield.
                return FrameCount - routine.Since >= seconds.Seconds / Time.deltaTime - 0.001;
            }
            return true;
        }
    }
}
