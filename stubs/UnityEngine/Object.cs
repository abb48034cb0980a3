// Stand-in for Unity's engine (UnityEngine): the base of every engine object, with Unity's null
// semantics for destroyed objects, Instantiate, Destroy and the Find family.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = "";

        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value)
        {
            objectName = value ?? "";
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);

        public override int GetHashCode() => instanceId;

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x);
            bool yAlive = IsAlive(y);
            if (!xAlive || !yAlive)
            {
                return !xAlive && !yAlive;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Runtime.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so any live object is marked destroyed at
        /// once; Unity refuses to destroy assets unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsAlive(obj))
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.MoveToScene(SceneManager.DontDestroyOnLoadScene);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, position, rotation);
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject root in SceneManager.AllRootObjects())
            {
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    if (!includeInactive && !t.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (type.IsInstanceOfType(t.gameObject))
                    {
                        found.Add(t.gameObject);
                    }
                    foreach (Component c in t.gameObject.components)
                    {
                        if (type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled))
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Copies objects as Instantiate does: a GameObject with its whole hierarchy, and references
    /// inside the copied hierarchy pointing at the copies.
    /// </summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is ScriptableObject asset)
            {
                var map = new Dictionary<object, object>();
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                map[asset] = copy;
                CopyFields(asset, copy, map);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                // Any other live object comes back as the same instance, not a copy, unlike Unity,
                // which clones every Object passed to Instantiate.
                return original;
            }
            var mapping = new Dictionary<object, object>();
            GameObject result = CopyHierarchy(sourceObject, mapping);
            foreach (var pair in mapping.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, mapping);
                }
            }
            result.name = sourceObject.name + "(Clone)";
            Transform rt = result.transform;
            if (parent != null)
            {
                rt.SetParent(parent, worldPositionStays);
            }
            else
            {
                result.MoveToScene(SceneManager.GetActiveScene());
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
            }
            if (rotation.HasValue)
            {
                rt.rotation = rotation.Value;
            }
            result.ActivateCopies(sourceObject.activeSelf);
            return mapping[original] as Object;
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> mapping)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform, false);
            mapping[source] = copy;
            mapping[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            CopyTransform(source.transform, copy.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = copy.AddComponentSilently(c.GetType());
                mapping[c] = cc;
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).SetEnabledSilently(b.enabled);
                }
            }
            foreach (Transform child in source.transform.Children())
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, mapping);
                childCopy.transform.AttachTo(copy.transform);
                childCopy.SetActiveSilently(child.gameObject.activeSelf);
            }
            return copy;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rtTo)
            {
                rtTo.CopyFrom(rf);
            }
        }

        /// <summary>
        /// Copies a component's serialized fields; the engine's own components, whose state the
        /// engine copies natively, have all their fields copied but those that their constructor
        /// makes.
        /// </summary>
        public static void CopyFields(object from, object to, Dictionary<object, object> mapping)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? f.IsInitOnly && !f.FieldType.IsValueType : !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), mapping));
                }
            }
        }

        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsLiteral)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true);
        }

        private static object CopyValue(object value, Dictionary<object, object> mapping)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return mapping.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
            {
                return value;
            }
            if (type.IsArray)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), mapping), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, mapping));
                }
                return copy;
            }
            if (type.IsValueType || !type.IsSerializable)
            {
                return value;
            }
            if (mapping.TryGetValue(value, out object done))
            {
                return done;
            }
            object result = Serializer.Create(type);
            mapping[value] = result;
            foreach (FieldInfo f in Serializer.Fields(type))
            {
                f.SetValue(result, CopyValue(f.GetValue(value), mapping));
            }
            return result;
        }
    }
}
