// Stand-in for the Unity engine: Object, GameObject, Component, ScriptableObject and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineHost.ScheduleDestroy(obj);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go == null) return;
            Transform root = go.transform;
            while ((object)root.parentT != null) root = root.parentT;
            root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineHost.FindAll(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();

        // The array's element type is the asked type, so callers may cast it to T[].
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = EngineHost.FindAll(type);
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        internal Object ShallowClone() { var o = (Object)MemberwiseClone(); o.id = ++lastId; return o; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, keep;

        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag and FindGameObjectWithTag simply
        /// compare strings, unlike Unity, which reports an error for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(typeof(Transform), name) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.go = this;
            components.Add(t);
            EngineHost.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && ((object)transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
        internal bool live => !destroyed && !isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = EngineHost.LiveStates(this);
            active = value;
            EngineHost.ApplyLiveStates(before);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Depth first over this object and its children that are active in the hierarchy.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        // This object's and its active children's components of type T, depth first.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in EngineHost.Subtree(this))
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        // This object's components of type T, then its parents', up to the root.
        public T[] GetComponentsInParent<T>()
        {
            // Inactive objects on the way up still contribute their components here, unlike
            // Unity's GetComponentsInParent without arguments, which skips inactive GameObjects.
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components) if (c is T x) found.Add(x);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component type.");
                return null;
            }
            // Only the first type of each RequireComponent attribute is added here, unlike Unity,
            // which also adds its second and third types.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if ((object)GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);

            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // A RectTransform replaces the plain Transform and keeps its place in the hierarchy.
                Transform old = transform;
                if (componentType.IsInstanceOfType(old)) return old;
                var t = (Transform)Activator.CreateInstance(componentType, true);
                t.go = this;
                t.TakeOver(old);
                components[0] = t;
                old.destroyed = true;
                return t;
            }

            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && live) EngineHost.Wake(mb);
            return c;
        }

        public static GameObject Find(string name)
        {
            // A name is matched whole here, unlike Unity's GameObject.Find, which treats a name
            // containing '/' as a path through the hierarchy.
            foreach (GameObject go in EngineHost.objects) if (go.live && go.name == name) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.objects) if (go.live && go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go.name;
        internal override void SetName(string value) => go.name = value;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => go.tag == tag;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }
    }

    // Instantiate: copies a GameObject hierarchy with its components the way Unity's serializer does.
    static class Cloner
    {
        static readonly Type[] bookkeeping = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)src == null)
            {
                // Anything other than a GameObject or a Component is copied memberwise here, so
                // reference fields such as lists or arrays stay shared with the original, unlike
                // Unity, which copies serialized data into new instances.
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(GameObject src, GameObject dst)>();
            GameObject root = CloneTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform;
            if (position.HasValue) { rt.lp = position.Value; rt.lr = rotation; }
            else { rt.lp = src.transform.position; rt.lr = src.transform.rotation; }

            foreach (var (s, d) in pairs)
                for (int i = 1; i < s.components.Count; i++)
                {
                    var c = (Component)Activator.CreateInstance(s.components[i].GetType(), true);
                    c.go = d;
                    d.components.Add(c);
                    map[s.components[i]] = c;
                }
            foreach (var (s, d) in pairs)
                for (int i = 1; i < s.components.Count; i++) CopyFields(s.components[i], d.components[i], map);

            foreach (var (_, d) in pairs)
                if (d.live)
                    foreach (Component c in d.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) EngineHost.Wake(mb);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(GameObject, GameObject)> pairs)
        {
            var d = new GameObject(s.transform.GetType(), s.name) { layer = s.layer, tag = s.tag, active = s.active };
            Transform st = s.transform, dt = d.transform;
            dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
            if ((object)parent != null) { dt.parentT = parent; parent.children.Add(dt); }
            map[s] = d;
            map[st] = dt;
            pairs.Add((s, d));
            foreach (Transform child in st.children) CloneTree(child.gameObject, dt, map, pairs);
            return d;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabledField;
            for (Type t = src.GetType(); Array.IndexOf(bookkeeping, t) < 0; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine) f.SetValue(dst, CopyEngineValue(f.GetValue(src), map));
                    else if (IsSerialized(f) && TryCopy(f.GetValue(src), f.FieldType, map, 0, out object v)) f.SetValue(dst, v);
                }
            }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static object Remap(object v, Dictionary<Object, Object> map) =>
            v is Object o && map.TryGetValue(o, out Object m) ? m : v;

        // The engine's own components copy all their state.
        static object CopyEngineValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            if (v is IDictionary dict)
            {
                var n = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in dict) n[e.Key] = e.Value;
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) n.Add(Remap(e, map));
                return n;
            }
            return Remap(v, map);
        }

        // Scripts: what Unity serializes (values, strings, enums, structs, engine object references,
        // arrays and Lists of those, [Serializable] classes); anything else keeps the clone's own value.
        static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            // Every struct is copied as a whole value here, so Object references inside it still
            // point into the original hierarchy, unlike Unity, which serializes only serializable
            // and built-in structs and remaps the references they hold.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) { result = Remap(v, map); return true; }
            if (depth > 10) return false;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (v == null) return true;
                var items = new List<object>();
                foreach (object e in (IList)v)
                {
                    if (!TryCopy(e, elem, map, depth + 1, out object ce)) return false;
                    items.Add(ce);
                }
                IList copy = type.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                    if (type.IsArray) copy[i] = items[i]; else copy.Add(items[i]);
                result = copy;
                return true;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                if (v == null) return true;
                // The copy takes the value's runtime type here, unlike Unity, which without
                // SerializeReference rebuilds the field as its declared type and drops a
                // subclass's extra fields.
                Type rt = v.GetType();
                object n = rt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(rt, true) : RuntimeHelpers.GetUninitializedObject(rt);
                for (Type t = rt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f) && TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, out object fv)) f.SetValue(n, fv);
                result = n;
                return true;
            }
            return false;
        }
    }
}
