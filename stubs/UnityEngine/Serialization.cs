// Stand-in for Unity's serializer, which Instantiate and JsonUtility both rest on: which fields are
// serialized (public or [SerializeField], of a serializable type, not [NonSerialized]; every field of
// the engine's own components), a deep copy that remaps references inside the clone, and Unity's JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

#pragma warning disable SYSLIB0050 // [NonSerialized] is Unity's own marker here

namespace UnityEngine
{
    /// <summary>
    /// Fields picks a type's serialized fields once and caches them, and cloning and both JSON
    /// directions walk only that list. Instantiate works in two passes. First, CloneObject builds
    /// the new GameObjects and empty components and maps each original to its copy. Then CopyFields
    /// fills each non-Transform component, so references into the cloned hierarchy point at the
    /// copies and other references stay as they were. Nested plain data is followed to MaxDepth
    /// levels.
    /// </summary>
    internal static class Serialization
    {
        const int MaxDepth = 10;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Auto-property backing fields of user types are skipped here even when marked
                    // [field: SerializeField]. Unity serializes those fields.
                    if (f.Name.Contains("k__BackingField") && t.Assembly != engine) continue;
                    bool declared = t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (declared && IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // This check lets a list or array of lists or arrays pass. Unity serializes no nested
            // containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine";
        }

        static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Unity never leaves a serialized string, array, list or serializable class null.</summary>
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(o, Default(f.FieldType, depth));
            }
        }

        static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            object v = New(t);
            if (!(v is IList)) FillDefaults(v, depth + 1);
            return v;
        }

        #region Instantiate

        internal static Object CloneHierarchy(Object original, out GameObject root)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            root = CloneObject(src, null, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_activeSelf = src.m_activeSelf;
            Transform st = src.transform;
            if (st is RectTransform sr)
            {
                var r = new RectTransform { m_sizeDelta = sr.m_sizeDelta, m_pivot = sr.m_pivot, anchorMin = sr.anchorMin, anchorMax = sr.anchorMax };
                Engine.ReplaceTransform(go, r);
            }
            Transform t = go.transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                Engine.AttachNew(go, nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children) CloneObject(child.gameObject, t, map);
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map != null && map.TryGetValue(o, out Object m) ? m : o;
            if (v == null) return typeof(Object).IsAssignableFrom(t) || depth > MaxDepth ? null : Default(t, depth);
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Type et = vt.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (v is IList list)
            {
                Type et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in list) nl.Add(Copy(e, et, map, depth + 1));
                return nl;
            }
            if (depth > MaxDepth) return null;
            object n = vt.IsValueType ? v : New(vt);
            if (vt.IsValueType && vt.Namespace == "UnityEngine" && vt.Assembly == engine) return v;
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        internal static Object CloneAsset(Object original)
        {
            // This is a shallow copy, so lists, arrays and class fields stay shared with the
            // original. Unity's Instantiate gives the clone its own copies of serialized data.
            Object o = original.CloneSelf();
            o.name = original.name + "(Clone)";
            return o;
        }

        #endregion

        #region JSON

        internal static string ToJson(object o, bool pretty)
        {
            var sb = new StringBuilder();
            // A UnityEngine.Object passed in at the top level is written as an instanceID
            // reference. Unity's JsonUtility.ToJson writes that object's fields instead.
            Write(sb, o, o.GetType(), pretty, 0);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v, Type t, bool pretty, int indent)
        {
            if (v is Object uo) { sb.Append("{\"instanceID\":").Append(Object.IsNull(uo) ? 0 : uo.GetInstanceID()).Append('}'); return; }
            if (typeof(Object).IsAssignableFrom(t) && v == null) { sb.Append("{\"instanceID\":0}"); return; }
            if (v == null && t == typeof(string)) v = "";
            if (v == null) v = Default(t, 0);
            switch (v)
            {
                case string s: WriteString(sb, s); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case float f: sb.Append(FormatFloat(f)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Enum e: sb.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture)); return;
                case IConvertible c when t.IsPrimitive: sb.Append(Convert.ToString(c, CultureInfo.InvariantCulture)); return;
                case IList list:
                    Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        NewLine(sb, pretty, indent + 1);
                        Write(sb, list[i], et, pretty, indent + 1);
                    }
                    if (list.Count > 0) NewLine(sb, pretty, indent);
                    sb.Append(']');
                    return;
            }
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(v.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                Write(sb, f.GetValue(v), f.FieldType, pretty, indent + 1);
            }
            if (!first) NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        static string FormatFloat(float f)
        {
            string s = f.ToString("R", CultureInfo.InvariantCulture);
            return s.Contains('.') || s.Contains('E') ? s : s + ".0";
        }

        static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (pretty) sb.Append('\n').Append(' ', indent * 4);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        internal static object FromJson(string json, Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{t.Name}.'");
            if (string.IsNullOrEmpty(json)) return null;
            object o = t.IsValueType ? Activator.CreateInstance(t) : New(t);
            return Overwrite(JsonNode.Parse(json), o);
        }

        internal static object Overwrite(JsonNode node, object o)
        {
            if (!(node is JsonObject obj)) throw new ArgumentException("JSON must represent an object type.");
            foreach (FieldInfo f in Fields(o.GetType()))
                if (obj.TryGetPropertyValue(f.Name, out JsonNode value))
                    f.SetValue(o, Read(value, f.FieldType, f.GetValue(o)));
            return o;
        }

        static object Read(JsonNode n, Type t, object current)
        {
            // Not Unity's: a reference written as a path loads that asset, as a prefab file's reference would.
            if (typeof(Object).IsAssignableFrom(t)) return n is JsonValue pv && pv.TryGetValue(out string path) ? Resources.Load(path, t) : current;
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? "" : current;
            if (t == typeof(string)) return n is JsonValue sv && sv.TryGetValue(out string s) ? s : n.ToJsonString();
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t.IsEnum) return Enum.ToObject(t, Number(n));
            if (t.IsPrimitive) return Convert.ChangeType(Number(n), t, CultureInfo.InvariantCulture);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = ((JsonArray)n).Select(x => Read(x, et, null)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (object x in items) l.Add(x);
                return l;
            }
            object target = current ?? (t.IsValueType ? Activator.CreateInstance(t) : New(t));
            if (!t.IsValueType && current == null) FillDefaults(target);
            return Overwrite(n, target);
        }

        static double Number(JsonNode n)
        {
            var v = (JsonValue)n;
            if (v.TryGetValue(out double d)) return d;
            if (v.TryGetValue(out string s)) return double.Parse(s, CultureInfo.InvariantCulture);
            return v.GetValue<bool>() ? 1 : 0;
        }

        #endregion
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : Serialization.ToJson(obj, prettyPrint);
        public static T FromJson<T>(string json) => (T)Serialization.FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => Serialization.FromJson(json, type);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Serialization.Overwrite(JsonNode.Parse(json), objectToOverwrite);
    }
}
