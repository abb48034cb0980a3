// Stand-in for Unity's engine (UnityEngine): Component, Behaviour, MonoBehaviour and
// ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        internal override string GetName() => owner != null ? owner.name : base.GetName();

        internal override void SetName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            // Destroying the Transform here destroys its whole GameObject, unlike Unity, which
            // refuses to destroy a Transform and logs an error instead.
            if (this is Transform)
            {
                owner.DestroyNow();
                return;
            }
            if (this is Behaviour b && owner.activeInHierarchy)
            {
                Runtime.BehaviourDestroyed(b);
            }
            owner.RemoveComponent(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        private bool enabled_ = true;

        public bool enabled
        {
            get
            {
                return enabled_;
            }
            set
            {
                if (enabled_ == value)
                {
                    return;
                }
                enabled_ = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    Runtime.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabled_ && gameObject != null && gameObject.activeInHierarchy;

        internal void SetEnabledSilently(bool value)
        {
            enabled_ = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Runtime.FindMethod(GetType(), methodName);
            object result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine((IEnumerator)result);
        }

        public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Runtime.StopCoroutine(this, routine);

        public void StopCoroutine(string methodName) => Runtime.StopCoroutine(this, methodName);

        public void StopAllCoroutines() => Runtime.StopAllCoroutines(this);

        public void Invoke(string methodName, float time) => Runtime.Invoke(this, methodName, time, -1f);

        public void CancelInvoke() => Runtime.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Runtime.CancelInvoke(this, methodName);

        public bool IsInvoking(string methodName) => Runtime.IsInvoking(this, methodName);

        public bool IsInvoking() => Runtime.IsInvoking(this, null);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillNulls(so);
            Runtime.CallMessage(so, "Awake");
            Runtime.CallMessage(so, "OnEnable");
            return so;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
        internal IEnumerator routine;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    /// <summary>Waits in unscaled time, so a time scale of 0 does not hold it.</summary>
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float resumeTime;

        public WaitForSecondsRealtime(float time)
        {
            resumeTime = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < resumeTime;
    }

}
