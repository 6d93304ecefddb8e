// Stands in for the Unity engine: UnityEngine.Object, with Instantiate's deep copy of a GameObject
// tree, Destroy, FindObjectOfType, DontDestroyOnLoad and the null test of destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsNull(Object o)
        {
            return o is null || o.destroyed || (o is Component c && c._gameObject.destroyed);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, root =>
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }, null);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child or a component on a child marks the root of its tree here, while Unity
            // accepts only root GameObjects (and components on them) and leaves a child alone with
            // a warning.
            if (go != null)
                go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T found)
                    return found;
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed)
                        return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the GameObject tree of original (a GameObject or a component on one). The copy's
        /// lifecycle starts after setup has run on its root, so Awake already sees what setup sets.
        /// </summary>
        internal static T Clone<T>(T original, Action<GameObject> setup, Transform parent) where T : Object
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                throw new ArgumentException("Only GameObjects and components can be instantiated.");

            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = CopyTree(source, parent, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
                }
                setup?.Invoke(copy);
            });
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.AddComponentOnly(c.GetType());
            }
            foreach (Transform child in from.children.ToArray())
                CopyTree(child.gameObject, to, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
                ((Behaviour)to).enabledField = b.enabledField;
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static readonly Dictionary<Type, List<FieldInfo>> _fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields the engine saves with an object: public or [SerializeField] data fields.</summary>
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (_fieldCache.TryGetValue(type, out List<FieldInfo> list))
                return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        continue;
                    if (IsSerializable(f.FieldType))
                        list.Add(f);
                }
            }
            _fieldCache[type] = list;
            return list;
        }

        static bool IsSerializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            // Any value type counts here, including a custom struct without [Serializable], which
            // Unity does not save.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // Jagged arrays and lists of lists pass this test here, but Unity serializes neither.
            if (t.IsArray)
                return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? string.Empty).StartsWith("System");
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field stays null in the copy, while Unity gives a field of a plain
                // [Serializable] class a new default instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsValueType)
                return value;
            // The copy keeps the value's own runtime type, while Unity saves by the field's
            // declared type and so turns a derived instance into the base type.
            object copy = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
            }
            return copy;
        }
    }
}
