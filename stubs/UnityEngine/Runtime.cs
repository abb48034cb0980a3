// Stand-in for Unity's engine (UnityEngine): the player loop. It sends MonoBehaviour messages in
// Unity's order (2D trigger contacts among them), runs coroutines, Invoke and delayed Destroy,
// and pumps a main-thread SynchronizationContext each frame. The host drives it with
// Runtime.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Runtime
    {
        private class RoutineState
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waitingFor;
            public float resumeTime;
            public bool endOfFrame;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        private static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> enabledNow = new HashSet<MonoBehaviour>();
        private static readonly List<RoutineState> routines = new List<RoutineState>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<(Object target, float time)> pendingDestroy = new List<(Object, float)>();
        private static readonly MainThreadContext context = new MainThreadContext();
        private static readonly List<Animator> animators = new List<Animator>();

        /// <summary>Set while the host builds a scene: components wake when the scene is done.</summary>
        internal static int buildingScene;

        /// <summary>What a message's exception does besides being logged; the tests make it throw.</summary>
        public static Action<Exception> ExceptionHandler { get; set; }

        public static SynchronizationContext MainThread => context;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static object CallMessage(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                object[] callArgs = m.GetParameters().Length == 0 ? null : args.Take(m.GetParameters().Length).ToArray();
                object result = m.Invoke(target, callArgs);
                if (result is IEnumerator routine && target is MonoBehaviour mb && name == "Start")
                {
                    StartCoroutine(mb, routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
            ExceptionHandler?.Invoke(e);
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour)
                {
                    CallMessage(c, methodName, value);
                }
            }
        }

        private static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b is Animator animator && !animators.Contains(animator))
            {
                animators.Add(animator);
            }
            if (awoken.Add(b) && b is MonoBehaviour mb)
            {
                live.Add(mb);
                CallMessage(mb, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && b is MonoBehaviour m)
            {
                Enable(m);
            }
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (!enabledNow.Add(mb))
            {
                return;
            }
            CallMessage(mb, "OnEnable");
            if (!started.Contains(mb) && !pendingStart.Contains(mb))
            {
                pendingStart.Add(mb);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (enabledNow.Remove(mb))
            {
                CallMessage(mb, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (buildingScene == 0 && c is Behaviour b)
            {
                Wake(b);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (buildingScene > 0 || !(b is MonoBehaviour mb))
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Disable(mb);
            }
        }

        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive || buildingScene > 0)
            {
                return;
            }
            if (isActive)
            {
                Activate(go);
            }
            else
            {
                Deactivating(go);
            }
        }

        /// <summary>Wakes and enables every component under the object that is active.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (c is Behaviour b)
                    {
                        Wake(b);
                    }
                }
            }
        }

        internal static void Deactivating(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        routines.RemoveAll(r => r.owner == mb);
                    }
                }
            }
        }

        internal static void BehaviourDestroyed(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                Disable(mb);
                routines.RemoveAll(r => r.owner == mb);
                invocations.RemoveAll(i => i.owner == mb);
                pendingStart.Remove(mb);
                live.Remove(mb);
                if (awoken.Remove(mb))
                {
                    CallMessage(mb, "OnDestroy");
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroy.Add((target, Time.time + delay));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var handle = new Coroutine { routine = routine };
            if (routine == null)
            {
                handle.done = true;
                return handle;
            }
            var state = new RoutineState { owner = owner, handle = handle };
            state.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity logs this same error and returns null, but this stub returns a handle that
                // is already marked done.
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                handle.done = true;
                return handle;
            }
            routines.Add(state);
            Advance(state);
            return handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
                routines.RemoveAll(r => r.handle == routine);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (RoutineState r in routines.Where(r => r.owner == owner && r.handle.routine == routine).ToList())
            {
                StopCoroutine(owner, r.handle);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (RoutineState r in routines.Where(r => r.owner == owner && r.handle.routine.GetType().Name.Contains("<" + methodName + ">")).ToList())
            {
                StopCoroutine(owner, r.handle);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (RoutineState r in routines.Where(r => r.owner == owner).ToList())
            {
                StopCoroutine(owner, r.handle);
            }
        }

        private static bool IsWaiting(RoutineState state)
        {
            switch (state.waitingFor)
            {
                case null:
                    return false;
                case WaitForSeconds _:
                    return Time.time < state.resumeTime;
                case Coroutine c:
                    return !c.done;
                case AsyncOperation op:
                    return !op.isDone;
                case CustomYieldInstruction custom:
                    return custom.keepWaiting;
                default:
                    return false;
            }
        }

        private static void Advance(RoutineState state)
        {
            while (state.stack.Count > 0)
            {
                IEnumerator top = state.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    Finish(state);
                    return;
                }
                if (!more)
                {
                    state.stack.Pop();
                    continue;
                }
                object current = top.Current;
                state.waitingFor = current;
                state.endOfFrame = current is WaitForEndOfFrame;
                if (current is WaitForSeconds w)
                {
                    state.resumeTime = Time.time + w.seconds;
                }
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    state.stack.Push(nested);
                    state.waitingFor = null;
                    continue;
                }
                return;
            }
            Finish(state);
        }

        private static void Finish(RoutineState state)
        {
            state.handle.done = true;
            routines.Remove(state);
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (RoutineState state in routines.ToList())
            {
                if (!routines.Contains(state) || state.endOfFrame != endOfFrame || IsWaiting(state))
                {
                    continue;
                }
                Advance(state);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invocations.Any(i => i.owner == owner && (method == null || i.method == method));
        }

        /// <summary>
        /// Runs the static methods marked [RuntimeInitializeOnLoadMethod] for one phase: the host
        /// runs the methods of BeforeSceneLoad, and those that name no phase, before the first
        /// scene wakes, and those of AfterSceneLoad after it, in the game's assemblies.
        /// </summary>
        public static void RunInitializers(IEnumerable<Assembly> assemblies, bool afterSceneLoad)
        {
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types.Where(t => !t.IsGenericTypeDefinition))
                {
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attribute = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        // A method whose attribute names no phase runs here with the
                        // before-scene-load group. In Unity the attribute's default phase is
                        // AfterSceneLoad, so such methods run only after the first scene has
                        // loaded.
                        if (attribute != null && (attribute.loadType == RuntimeInitializeLoadType.AfterSceneLoad && !attribute.namesNoPhase) == afterSceneLoad)
                        {
                            try
                            {
                                m.Invoke(null, null);
                            }
                            catch (TargetInvocationException e)
                            {
                                Report(e.InnerException);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Plays one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in pendingStart.ToList())
            {
                pendingStart.Remove(mb);
                if (!mb.destroyed && mb.isActiveAndEnabled && started.Add(mb))
                {
                    CallMessage(mb, "Start");
                }
                else if (!mb.destroyed && !started.Contains(mb))
                {
                    pendingStart.Add(mb);
                }
            }
            Input.BeginFrame();
            SendMouseMessages();
            SendTriggerMessages();
            // This stub never sends FixedUpdate and runs no physics step, while Unity calls
            // FixedUpdate at a fixed rate. A coroutine that yields WaitForFixedUpdate matches no
            // case in IsWaiting, so it resumes with the other coroutines after Update.
            SendToAll("Update");
            foreach (Invocation i in invocations.Where(i => i.time <= Time.time).ToList())
            {
                if (i.repeat > 0f)
                {
                    i.time += i.repeat;
                }
                else
                {
                    invocations.Remove(i);
                }
                if (!i.owner.destroyed)
                {
                    CallMessage(i.owner, i.method);
                }
            }
            RunRoutines(false);
            SceneManagement.SceneManager.Update();
            context.Pump();
            animators.RemoveAll(a => a.destroyed);
            foreach (Animator animator in animators.ToList())
            {
                animator.Tick(Time.deltaTime);
            }
            SendToAll("LateUpdate");
            RunRoutines(true);
            foreach (var entry in pendingDestroy.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(entry);
                if (Object.IsAlive(entry.target))
                {
                    entry.target.DestroyNow();
                }
            }
            Input.EndFrame();
        }

        private static GameObject mouseTarget;

        /// <summary>OnMouseDown, OnMouseDrag and OnMouseUp go to the object whose 2D collider is under the mouse when the button goes down.</summary>
        private static void SendMouseMessages()
        {
            // Only OnMouseDown, OnMouseDrag and OnMouseUp are sent, to the first overlapping 2D
            // collider found. Unity also sends OnMouseEnter, OnMouseOver, OnMouseExit and
            // OnMouseUpAsButton, picks the nearest collider by raycast and counts 3D colliders
            // too.
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mouseTarget = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.OverlapPoint(point))?.gameObject;
                if (mouseTarget != null)
                {
                    SendMessage(mouseTarget, "OnMouseDown", null);
                }
            }
            else if (Input.GetMouseButton(0) && Object.IsAlive(mouseTarget))
            {
                SendMessage(mouseTarget, "OnMouseDrag", null);
            }
            if (Input.GetMouseButtonUp(0) && Object.IsAlive(mouseTarget))
            {
                SendMessage(mouseTarget, "OnMouseUp", null);
                mouseTarget = null;
            }
        }

        private static readonly HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// OnTriggerEnter2D and OnTriggerExit2D go to both objects when two box colliders start or
        /// stop overlapping, one of them a trigger and one of them with a Rigidbody2D.
        /// </summary>
        private static void SendTriggerMessages()
        {
            BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    // Only box colliders are tested, and the Rigidbody2D must be on the collider's
                    // own object. In Unity any Collider2D counts, its attached rigidbody may sit
                    // on a parent, and OnTriggerStay2D is also sent each physics step while the
                    // contact lasts.
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Overlaps(b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Where(pair => !contacts.Contains(pair)).ToList())
            {
                SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                SendMessage(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in contacts.Where(pair => !now.Contains(pair)).ToList())
            {
                if (Object.IsAlive(a) && Object.IsAlive(b))
                {
                    SendMessage(a.gameObject, "OnTriggerExit2D", b);
                    SendMessage(b.gameObject, "OnTriggerExit2D", a);
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in live.ToList())
            {
                if (!mb.destroyed && started.Contains(mb) && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, message);
                }
            }
        }

        /// <summary>Sends a message with no arguments, or with one, to every live behaviour.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in live.ToList())
            {
                if (!mb.destroyed)
                {
                    CallMessage(mb, message, args);
                }
            }
        }

        /// <summary>Runs the work that async methods posted to the main thread.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((d, state));
                }
            }

            /// <summary>
            /// The callback runs at once on the calling thread. When called from another thread,
            /// Unity's context queues it for the main thread and blocks until it has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            public void Pump()
            {
                SynchronizationContext.SetSynchronizationContext(this);
                int count;
                lock (queue)
                {
                    count = queue.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (queue)
                    {
                        item = queue.Dequeue();
                    }
                    try
                    {
                        item.d(item.state);
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                }
            }
        }
    }
}
