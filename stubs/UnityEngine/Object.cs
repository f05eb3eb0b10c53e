// Stand-in for the Unity engine: objects, components, the scene tree and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Casts to GameObject, so a component passed here throws, while Unity can also destroy a
        /// single component.
        /// </summary>
        public static void Destroy(Object obj) { PlayerLoop.destroyed.Add((GameObject)obj); }

        /// <summary>A copy of original with its children and components, under parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name, parent);
            copy.activeSelf = original.activeSelf;
            Transform from = original.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
            foreach (Component c in original.components.Skip(1)) {
                // A shallow copy: a field that points into the original's hierarchy still points
                // there in the copy, whereas Unity redirects such references to the new objects.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in from.children.ToList()) Instantiate(child.gameObject, to);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;
        public bool activeSelf = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            transform.parent = parent;
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity would also call OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>Calls the method, private too, on each script of the object.</summary>
        public void SendMessage(string method)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) b.Call(method);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string method)
        {
            // A script without the method is skipped silently; Unity's SendMessage by default
            // reports an error when no script receives it.
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, null);
        }

        /// <summary>Runs the routine to its first yield, then resumes it once a frame after the updates.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Routine r = new PlayerLoop.Routine { owner = this, body = routine };
            if (r.Advance()) PlayerLoop.routines.Add(r);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                PlayerLoop.roots.Remove(gameObject);
                parentTransform = value;
                if (value == null) PlayerLoop.roots.Add(gameObject); else value.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        /// <summary>The parent's position plus localPosition; no rotation or scale applied.</summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class RectTransform : Transform { }

    /// <summary>What the engine's player does each frame; the host calls Step, and Reset between tests.</summary>
    public static class PlayerLoop
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<GameObject> destroyed = new List<GameObject>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;

            public bool Advance()
            {
                if (!body.MoveNext()) return false;
                wait = body.Current is WaitForSeconds w ? w.seconds : 0f;
                return true;
            }
        }

        /// <summary>The components of every object active in the hierarchy, parents first.</summary>
        public static List<Component> Live()
        {
            List<Component> list = new List<Component>();
            void Visit(GameObject o)
            {
                if (!o.activeSelf || o.destroyed) return;
                list.AddRange(o.components);
                foreach (Transform child in o.transform.children.ToList()) Visit(child.gameObject);
            }
            foreach (GameObject root in roots.ToList()) Visit(root);
            return list;
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> scripts = Live().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in scripts) {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; b.Call("Start"); }
            }
            foreach (MonoBehaviour b in scripts) {
                if (b.enabled && b.gameObject.activeInHierarchy) b.Call("Update");
            }
            foreach (Routine r in routines.ToList()) {
                if (!r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                r.wait -= deltaTime;
                if (r.wait <= 0f && !r.Advance()) routines.Remove(r);
            }
            foreach (Component c in Live()) {
                if (c is Rigidbody2D body) c.transform.localPosition += (Vector3)body.velocity * deltaTime;
                if (c is Animator a) a.Tick(deltaTime);
            }
            foreach (GameObject o in destroyed) {
                o.destroyed = true;
                o.transform.parent = null;
                roots.Remove(o);
            }
            destroyed.Clear();
        }

        /// <summary>Empties the scene.</summary>
        public static void Reset()
        {
            roots.Clear();
            routines.Clear();
            destroyed.Clear();
            Input.held.Clear();
        }
    }
}
