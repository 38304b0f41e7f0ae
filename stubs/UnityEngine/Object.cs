// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and MonoBehaviour,
// plainly. Every GameObject carries a RectTransform, so scene and UI objects are of one kind.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Host.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Empty body: the object is not marked in any way. Unity keeps such an object alive across
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            return (T)Cloner.Clone(source, original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            return (T)Cloner.Clone(source, original, position, rotation);
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;
        string tagValue = "Untagged";

        public RectTransform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            Host.Register(this);
        }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted as a tag in this stub. Unity throws for a tag that is not
            // defined, and FindGameObjectWithTag throws for one too, where this stub returns null.
            set { tagValue = value; }
        }

        public bool CompareTag(string t) { return tagValue == t; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public GameObject gameObject { get { return this; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<Behaviour> before = ActiveBehaviours();
            active = value;
            Host.HierarchyChanged(this, before);
        }

        internal List<Behaviour> ActiveBehaviours()
        {
            var list = new List<Behaviour>();
            if (inScene && !destroyed && activeInHierarchy) CollectBehaviours(list);
            return list;
        }

        internal void CollectBehaviours(List<Behaviour> list)
        {
            if (!active) return;
            foreach (Component c in components) if (c is Behaviour) list.Add((Behaviour)c);
            foreach (Transform child in transform.children) child.gameObject.CollectBehaviours(list);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (inScene && activeInHierarchy && c is Behaviour) Host.Activate(new List<Behaviour> { (Behaviour)(Component)c });
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!active) return;
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            foreach (Transform child in transform.children) child.gameObject.Collect(list);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.objects)
                if (!go.destroyed && go.inScene && go.tagValue == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        /// <summary>
        /// The name is copied once, when the component is attached, so renaming the GameObject
        /// later leaves the component's old name. In Unity a component's name is always its
        /// GameObject's name.
        /// </summary>
        public GameObject gameObject { get { return owner; } internal set { owner = value; name = value.name; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        // World position is the parent's plus the local one.
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale are not applied. With a parent at (1,
            // 0, 0) rotated 90 degrees and a local (1, 0, 0), this gives (2, 0, 0), where Unity
            // gives (1, 1, 0).
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            // The value is stored as the local rotation, so under a rotated parent the world
            // rotation read back is parent.rotation * value. Unity converts a world rotation into
            // the parent's space first.
            set { localRotation = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        // Keeps the world position, as Unity does by default.
        public void SetParent(Transform p)
        {
            List<Behaviour> before = gameObject.ActiveBehaviours();
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            // Only the world position is kept. localRotation and localScale stay as they were, so
            // the world rotation and scale change with the new parent, while Unity keeps those
            // too.
            parentTransform = p;
            if (p != null) p.children.Add(this);
            position = world;
            Host.HierarchyChanged(gameObject, before);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject != null && gameObject.inScene && gameObject.activeInHierarchy && awoken)
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines) if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        // Runs the routine up to its next yield; an exception is logged and ends it.
        internal void Advance()
        {
            if (done) return;
            frame = Time.frameCount;
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Host.LogException(e);
                return;
            }
            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
            else if (waitingFor is IEnumerator) waitingFor = owner.StartCoroutine((IEnumerator)waitingFor);
        }

        // Whether the yielded instruction lets it go on at this point of the frame.
        internal bool Ready(string phase)
        {
            object w = waitingFor;
            if (w is WaitForFixedUpdate) return phase == "fixed";
            if (w is WaitForEndOfFrame) return phase == "end";
            // What it yields in an Update goes on in a later frame.
            if (phase != "update" || frame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= resumeAt - 1e-5f;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is WWW) { ((WWW)w).Wait(); return true; }
            return true;
        }
    }

    // Clones a GameObject with its children and components; fields that point inside the original
    // point at the clone's own parts.
    static class Cloner
    {
        internal static Object Clone(GameObject source, Object wanted, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component && !(pair.Value is Transform)) Remap((Component)pair.Value, map);
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            Host.Activate(root.ActiveBehaviours());
            return map[wanted];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            if (!source.activeSelf) copy.SetActive(false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and leaves lists and other objects shared with the original. Unity's Instantiate
                // copies only serialized fields and gives the others their initial values.
                var clone = (Component)c.ShallowCopy();
                if (clone is Behaviour)
                {
                    var b = (Behaviour)clone;
                    b.awoken = b.started = b.enabledCalled = false;
                }
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    Object o = v as Object;
                    if (o != null && map.ContainsKey(o)) f.SetValue(c, map[o]);
                    else if (v is Object[])
                    {
                        var arr = (Object[])((Array)v).Clone();
                        for (int i = 0; i < arr.Length; i++) if (arr[i] != null && map.ContainsKey(arr[i])) arr[i] = map[arr[i]];
                        f.SetValue(c, arr);
                    }
                }
            }
        }
    }
}
