// Stand-in for UnityEngine.Object: names, instance ids, the null test of destroyed objects,
// Instantiate (a whole GameObject hierarchy with its components and field values) and Destroy.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        string objName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>There are no scene loads here, so every object already outlives one.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Copies what Unity would serialize: public and [SerializeField] instance fields.</summary>
        internal void CopyFieldsFrom(Object source, Func<object, object> map)
        {
            for (Type t = GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f))
                    {
                        f.SetValue(this, map(f.GetValue(source)));
                    }
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }
    }
}
