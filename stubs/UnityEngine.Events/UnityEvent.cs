// Stand-in for Unity's engine (UnityEngine.Events): UnityAction and UnityEvent, with listeners
// added in code and, for persistent calls, in the host's scene code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// A call set up in the editor: a method of an object by name, with a fixed object or string
    /// argument, or else the event's own arguments. Instantiate points its target at the copy.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public string stringArgument;
        public bool? boolArgument;
    }

    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        protected readonly List<Delegate> listeners = new List<Delegate>();

        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].methodName;

        /// <summary>The host's part: a call as the editor would set it up in a scene or prefab.</summary>
        public void AddPersistentListener(Object target, string methodName, Object objectArgument = null, string stringArgument = null, bool? boolArgument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = objectArgument, stringArgument = stringArgument,
                boolArgument = boolArgument });
        }

        public void RemoveAllListeners() => listeners.Clear();

        protected void InvokeAll(params object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToList())
            {
                if (!Object.IsAlive(call.target))
                {
                    continue;
                }
                object[] callArgs = call.objectArgument != null ? new object[] { call.objectArgument }
                    : call.stringArgument != null ? new object[] { call.stringArgument } : call.boolArgument != null ? new object[] { call.boolArgument.Value } : args;
                var methods = call.target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                var method = methods.FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == callArgs.Length
                        && m.GetParameters().Select((p, i) => callArgs[i] == null || p.ParameterType.IsInstanceOfType(callArgs[i])).All(ok => ok));
                // A call set up with no argument takes none of the event's own.
                if (method == null && callArgs == args)
                {
                    method = methods.FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == 0);
                    callArgs = method != null ? new object[0] : callArgs;
                }
                if (method == null)
                {
                    Debug.LogError("Method " + call.methodName + " not found on " + call.target);
                    continue;
                }
                Call(() => method.Invoke(call.target, callArgs));
            }
            foreach (Delegate d in listeners.ToList())
            {
                Call(() => d.DynamicInvoke(args));
            }
        }

        private static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Runtime.Report(e.InnerException);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}
