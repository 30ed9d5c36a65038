// Stand-in for Unity's object model: Object, GameObject, components, Transform and coroutine calls.
// Lifecycle calls (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) come from Engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be destroyed here: a component throws InvalidCastException, where
        /// Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Schedule(t, () => Engine.Kill((GameObject)obj));

        public static void DestroyImmediate(Object obj) => Engine.Kill((GameObject)obj);

        /// <summary>
        /// A component argument throws here, where Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        /// <summary>
        /// The rotation is ignored, and only a GameObject original works, where Unity also copies
        /// from a component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = ((GameObject)(Object)original).Copy(null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            Engine.Activate(copy);
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            if (transform is T own)
            {
                return own;
            }
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Activate(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal GameObject[] Children() => transform.children.Select(t => t.gameObject).ToArray();

        internal void MarkDestroyed()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
        }

        // Copies the tree and its components' fields; the copy is not awoken here.
        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { active = active };
            var tr = (RectTransform)copy.transform;
            var source = (RectTransform)transform;
            tr.localPosition = source.localPosition;
            tr.localScale = source.localScale;
            tr.sizeDelta = source.sizeDelta;
            if (parent != null)
            {
                tr.SetParent(parent);
            }
            foreach (var component in components.Where(c => c != transform))
            {
                // A shallow copy: fields that point into the copied tree still point at the
                // originals, where Unity's Instantiate repoints them at the copies.
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = behaviour.enabledCalled = false;
                }
                copy.components.Add(clone);
            }
            foreach (var child in Children())
            {
                child.Copy(tr);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal object Clone() => MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag: changing it calls neither OnEnable nor OnDisable and does not stop Update,
        /// unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

        public void StartCoroutine(string methodName) => Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);

        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, methodName);

        public void Invoke(string methodName, float time) => Engine.Schedule(time, () =>
        {
            if (this != null)
            {
                Engine.Call(this, methodName);
            }
        });
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            // Adds offsets only, unlike Unity, whose world position also applies the parents'
            // scale and rotation.
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // Keeps the world position, as Unity's SetParent does by default.
        public void SetParent(Transform newParent)
        {
            var world = position;
            Detach();
            parent = newParent;
            newParent.children.Add(this);
            position = world;
        }

        internal void Detach()
        {
            parent?.children.Remove(this);
            parent = null;
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                found = found.children.Find(c => c.gameObject.name == part);
                if (found is null)
                {
                    return null;
                }
            }
            return found;
        }

        public void Translate(Vector3 translation) => localPosition += translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
