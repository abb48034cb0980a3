// Stand-in for Unity's engine (UnityEngine): GameObject, with its components, active state and
// the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject: the Transform is always the first component, components sit in
    /// a list and are skipped once destroyed, and a root object is listed in its scene's roots.
    /// Adding a component while active, changing activity and destruction are all reported to
    /// Runtime. Destruction handles the children first, then the other components, then the
    /// Transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelf_ = true;
        internal SceneData sceneData;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool rect, bool placeInActiveScene)
        {
            this.name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t.Attach(this);
            components.Add(t);
            if (placeInActiveScene)
            {
                MoveToScene(SceneManager.GetActiveScene());
            }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag being set is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => !destroyed && activeSelf_ && (transform.parent == null ? sceneData == null || sceneData.isLoaded : transform.parent.gameObject.activeInHierarchy);

        public Scene scene
        {
            get
            {
                return new Scene(transform.root.gameObject.sceneData);
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        internal void MoveToScene(SceneData target)
        {
            if (sceneData == target)
            {
                return;
            }
            sceneData?.roots.Remove(this);
            sceneData = target;
            if (target != null && transform.parent == null)
            {
                target.roots.Add(this);
            }
        }

        internal void MoveToScene(Scene target) => MoveToScene(target.data);

        public void SetActive(bool value)
        {
            if (activeSelf_ == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf_ = value;
            Runtime.HierarchyActivityChanged(this, wasActive);
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelf_ = value;
        }

        internal void ActivateCopies(bool value)
        {
            activeSelf_ = false;
            SetActive(value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentSilently(componentType);
            if (activeInHierarchy)
            {
                Runtime.ComponentAdded(c);
            }
            return c;
        }

        internal Component AddComponentSilently(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null && !typeof(Transform).IsAssignableFrom(needed))
                    {
                        AddComponentSilently(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Serializer.FillNulls(c);
            c.Attach(this);
            components.Add(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public Component GetComponentInChildren(Type type) => GetComponentsInChildren<Component>(false).FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>The object's own components count even while it is inactive; its children's only while they are active.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (includeInactive || t == transform || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) => Runtime.SendMessage(this, methodName, null);

        public void SendMessage(string methodName, object value) => Runtime.SendMessage(this, methodName, value);

        public static GameObject Find(string name)
        {
            foreach (GameObject root in SceneManager.AllRootObjects())
            {
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    if (t.gameObject.activeInHierarchy && (t.name == name || t.GetPath().EndsWith("/" + name.TrimStart('/'))))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneManager.AllRootObjects().SelectMany(r => r.transform.SelfAndDescendants())
                .Select(t => t.gameObject).Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        private bool destroying;

        internal override void DestroyNow()
        {
            if (destroyed || destroying)
            {
                return;
            }
            destroying = true;
            if (activeInHierarchy)
            {
                Runtime.Deactivating(this);
            }
            foreach (Transform child in transform.Children().ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.Where(c => !(c is Transform)).ToList())
            {
                c.DestroyNow();
            }
            transform.destroyed = true;
            transform.Detach();
            MoveToScene((SceneData)null);
            base.DestroyNow();
        }
    }
}
