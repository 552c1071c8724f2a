// Stand-in for UnityEngine.Object: names, instance ids, destroyed-equals-null, deferred Destroy, Instantiate (deep hierarchy clone), FindObjectsOfType.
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
        internal int instanceId = ++lastId;
        internal bool destroyed;
        string objName = "";

        /// <summary>
        /// Reading the name of a destroyed object still returns it here, while Unity throws
        /// MissingReferenceException.
        /// </summary>
        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // Destroy happens at the end of the current frame (or after t seconds of game time).
        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child, its whole root is kept here, while Unity applies DontDestroyOnLoad only
            // to root objects and for a child just logs a warning.
            if (!IsNull(go)) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, true, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components) if (!c.destroyed && c is T t) found.Add(t);
            }
            return found.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.instanceId = ++lastId; return o; }
    }

    // Instantiate: copies the hierarchy, then the fields of every component (see Engine doc in the contract),
    // remapping references into the original hierarchy to the copy.
    static class Cloner
    {
        static readonly Assembly engineAsm = typeof(Object).Assembly;
        static readonly Dictionary<(Type, bool), List<FieldInfo>> fieldCache = new Dictionary<(Type, bool), List<FieldInfo>>();
        sealed class Skip { }
        static readonly object skip = new Skip();

        public static Object Clone(Object original, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var plain = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                map[original] = copy;
                CopyFields(original, copy, map, plain);
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(srcRoot, null, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map, plain);
            // The copy is a root: at the given pose, else where the original is in the world.
            root.transform.localPosition = hasPose ? pos : srcRoot.transform.position;
            root.transform.localRotation = hasPose ? rot : srcRoot.transform.rotation;
            Engine.Refresh(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name);
            go.activeSelfRaw = src.activeSelf;
            go.tag = src.tag; go.layer = src.layer;
            if (src.transform is RectTransform) go.UseRectTransform();
            go.transform.CopyLocal(src.transform);
            go.transform.SetParentRaw(parent);
            map[src] = go; map[src.transform] = go.transform;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component d = go.AttachRaw(c.GetType());
                map[c] = d; pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children.ToArray())
                CopyTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static bool IsUserType(Type t) => t.Assembly != engineAsm;

        static List<FieldInfo> Fields(Type type, bool strict)
        {
            if (fieldCache.TryGetValue((type, strict), out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (strict && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || strict && !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return fieldCache[(type, strict)] = list;
        }

        // What the engine's serializer would keep for a script field.
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && ElementSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return ElementSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsValueType && t.Assembly == engineAsm) return true;
            return t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsGenericTypeDefinition;
        }
        static bool ElementSerializable(Type e) => !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(e);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> plain)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledRaw = sb.enabledRaw;
            bool strict = IsUserType(src.GetType()) && src is Object;
            foreach (FieldInfo f in Fields(src.GetType(), strict))
            {
                object v = CloneValue(f.GetValue(src), strict, map, plain);
                if (v != skip) f.SetValue(dst, v);
            }
        }

        static object CloneValue(object v, bool strict, Dictionary<Object, Object> map, Dictionary<object, object> plain)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate d) return strict ? skip : Rebind(d, map);
            // Every reference to the same plain object, cycles included, maps to one copy, so
            // sharing survives the clone, while Unity's serializer copies plain classes by value,
            // so shared references become separate objects and nesting stops at a depth limit.
            if (plain.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return strict ? skip : v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                plain[v] = na;
                for (int i = 0; i < a.Length; i++) { object e = CloneValue(a.GetValue(i), strict, map, plain); na.SetValue(e == skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                plain[v] = nl;
                foreach (object e in (IList)v) { object c = CloneValue(e, strict, map, plain); nl.Add(c == skip ? null : c); }
                return nl;
            }
            if (t.IsValueType && t.Assembly == engineAsm) return v;
            if (t.IsSerializable && t.Assembly != typeof(object).Assembly)
            {
                object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
                if (!t.IsValueType) plain[v] = copy;
                foreach (FieldInfo f in Fields(t, strict))
                {
                    object fv = CloneValue(f.GetValue(v), strict, map, plain);
                    if (fv != skip) f.SetValue(copy, fv);
                }
                if (t.IsValueType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.IsNotSerialized || f.IsInitOnly) f.SetValue(copy, f.GetValue(v));
                return copy;
            }
            if (strict) return skip;
            // Other collections in stand-in components get their own shallow copy.
            if (v is IEnumerable && t.IsGenericType)
                foreach (ConstructorInfo c in t.GetConstructors())
                {
                    ParameterInfo[] ps = c.GetParameters();
                    if (ps.Length == 1 && !ps[0].ParameterType.IsPrimitive && ps[0].ParameterType.IsAssignableFrom(t)) return plain[v] = c.Invoke(new[] { v });
                }
            return v;
        }

        static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (part.Target is Object o && map.TryGetValue(o, out Object m))
                    p = Delegate.CreateDelegate(part.GetType(), m, part.Method);
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
