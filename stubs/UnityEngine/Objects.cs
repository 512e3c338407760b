// Stand-in for UnityEngine's object model: Object (with Unity's "fake null"), GameObject, Component,
// Transform, Behaviour, MonoBehaviour, ScriptableObject, the attributes the scripts carry, and the
// prefab cloning that Instantiate does. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
    /// <summary>
    /// The min and max are dropped, unlike Unity's RangeAttribute, which keeps them in public min
    /// and max fields.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class CreateAssetMenu : Attribute { }

    public class Object {
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, unlike Unity, which appends the object's type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object o) {
            if (!IsNull(o)) Engine.destroyQueue.Add(o);
        }

        public static void DontDestroyOnLoad(Object o) {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            // This stub keeps the whole root hierarchy even when given a child. Unity keeps only
            // root objects and logs a warning for a child.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array here. Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.components.OfType<T>().Where(c => !c.destroyed && ((Component)(object)c).gameObject.activeInHierarchy).ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// The copy keeps the original name, unlike Unity, which appends "(Clone)" to it.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, (position, rotation));

        /// Copies the whole hierarchy as an active root: new objects and components, then the fields
        /// Unity serialises, with references into the hierarchy pointing at the copies; then Awake.
        static Object Clone(Object original, (Vector3, Quaternion)? placement) {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject CopyObject(GameObject g, Transform parent) {
                var copy = new GameObject(g.name, g.transform.GetType()) { layer = g.layer, tag = g.tag, activeSelf = g.activeSelf };
                var t = copy.transform;
                t.parent = parent;
                t.localPosition = g.transform.localPosition; t.localRotation = g.transform.localRotation; t.localScale = g.transform.localScale;
                map[g] = copy; map[g.transform] = t;
                foreach (var c in g.components.Skip(1)) {
                    var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(cc);
                    map[c] = cc;
                    pairs.Add((c, cc));
                }
                foreach (var child in g.transform.children.ToArray()) CopyObject(child.gameObject, t);
                return copy;
            }
            var root = CopyObject(source, null);
            foreach (var (from, to) in pairs) {
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                        f.SetValue(to, Map(f.GetValue(from), map));
                    }
                }
            }
            if (placement is var (position, rotation)) { root.transform.position = position; root.transform.rotation = rotation; }
            root.Awaken();
            return map[original];
        }

        static object Map(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in l) list.Add(Map(e, map));
                    return list;
                // Instances of serialisable classes are returned as they are, so the original and
                // the copy share them, whereas Unity copies their fields into new instances.
                default: return value;
            }
        }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name, params Type[] types) {
            this.name = name;
            Attach((Component)Activator.CreateInstance(types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform)));
            Engine.objects.Add(this);
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            activeSelf = value;
            if (activeInHierarchy) Awaken();
        }

        internal void Attach(Component c) {
            c.owner = this;
            components.Add(c);
            Engine.components.Add(c);
            if (c is Collider collider) Engine.colliders.Add(collider);
        }

        /// Awake for every component of the active part of this hierarchy that has not had it yet.
        internal void Awaken() {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray()) Engine.Awake(c);
            foreach (var child in transform.children.ToArray()) child.gameObject.Awaken();
        }

        public Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            void Walk(Transform t) {
                if (!t.gameObject.activeInHierarchy) return;
                found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
                foreach (var child in t.children) Walk(child);
            }
            Walk(transform);
            return found.ToArray();
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, started;
        static int created;
        internal readonly int id = ++created;
        public GameObject gameObject => owner;
        public override string name { get => owner.name; set => owner.name = value; }
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentsInChildren<T>().FirstOrDefault();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) {
            var co = new Coroutine(this, routine);
            // On an inactive object this returns a coroutine already marked done, unlike Unity,
            // which logs an error and returns null.
            if (!gameObject.activeInHierarchy) { co.done = true; return co; }
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Tick();
            return co;
        }

        public void StopAllCoroutines() {
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 ownPosition, ownScale = Vector3.one, worldPosition, worldScale;
        Quaternion ownRotation = Quaternion.identity, worldRotation;
        bool worldKnown;
        /// Grows whenever the world values may have changed.
        internal int version;

        public Vector3 localPosition { get => ownPosition; set { ownPosition = value; Invalidate(); } }
        public Quaternion localRotation { get => ownRotation; set { ownRotation = value; Invalidate(); } }
        public Vector3 localScale { get => ownScale; set { ownScale = value; Invalidate(); } }

        /// World values are worked out once after a change here or above.
        void Invalidate() {
            if (!worldKnown) return;
            worldKnown = false;
            version++;
            foreach (var child in children) child.Invalidate();
        }

        void WorkOutWorld() {
            if (worldKnown) return;
            if (parentTransform is null) { worldPosition = ownPosition; worldRotation = ownRotation; worldScale = ownScale; }
            else {
                parentTransform.WorkOutWorld();
                worldRotation = parentTransform.worldRotation * ownRotation;
                worldScale = Vector3.Scale(parentTransform.worldScale, ownScale);
                worldPosition = parentTransform.worldPosition + parentTransform.worldRotation * Vector3.Scale(parentTransform.worldScale, ownPosition);
            }
            worldKnown = true;
        }

        public Transform parent {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform is null ? this : parentTransform.root;

        public void SetParent(Transform p, bool worldPositionStays = true) {
            Vector3 pos = position; Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            worldKnown = true;
            Invalidate();
            // Only world position and rotation are restored, so the world scale changes under a
            // scaled parent, unlike Unity, which also keeps the lossy scale as far as it can.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 lossyScale { get { WorkOutWorld(); return worldScale; } }

        public Vector3 position {
            get { WorkOutWorld(); return worldPosition; }
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get { WorkOutWorld(); return worldRotation; }
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
    }

    public class RectTransform : Transform { }
}
