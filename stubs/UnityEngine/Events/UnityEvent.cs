// Stand-in for UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0>. An event holds the
// persistent calls that a scene or prefab file wires (serialized, so Instantiate copies them and
// points them at the clone) and the listeners added at run time (not serialized).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { Void, EventDefined, Object, Int, Bool }

    /// <summary>A call wired in the scene file: a public method of the target, with no argument, a fixed one, or the event's own.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public Object objectArgument;
        public int intArgument;
        public bool boolArgument;
        [NonSerialized] internal MethodInfo method;

        internal object Argument => mode switch
        {
            PersistentListenerMode.Object => objectArgument,
            PersistentListenerMode.Int => intArgument,
            _ => boolArgument
        };
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        /// <summary>The types of Invoke's arguments, which an EventDefined call receives.</summary>
        protected abstract Type[] ArgumentTypes { get; }

        /// <summary>
        /// The host's: wires a public method of target, as a scene file does. A method taking the
        /// event's own arguments gets them (EventDefined); otherwise it must take none.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            var call = new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.EventDefined };
            if (ArgumentTypes.Length == 0 || Method(call) == null) call.mode = PersistentListenerMode.Void;
            Add(call);
        }

        /// <summary>The host's: wires a public method of target that takes this one fixed argument.</summary>
        public void AddPersistentListener(Object target, string methodName, int argument) =>
            Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Int, intArgument = argument });

        public void AddPersistentListener(Object target, string methodName, bool argument) =>
            Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Bool, boolArgument = argument });

        public void AddPersistentListener(Object target, string methodName, Object argument) =>
            Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Object, objectArgument = argument });

        void Add(PersistentCall call)
        {
            if (Method(call) == null)
                throw new ArgumentException($"{call.target?.GetType().Name} has no public method {call.methodName} for a {call.mode} call");
            m_PersistentCalls.Add(call);
        }

        MethodInfo Method(PersistentCall c)
        {
            if (c.method != null || c.target is null) return c.method;
            Type[] want = c.mode switch
            {
                PersistentListenerMode.Void => Type.EmptyTypes,
                PersistentListenerMode.EventDefined => ArgumentTypes,
                PersistentListenerMode.Object => null,
                _ => new[] { c.Argument.GetType() }
            };
            c.method = c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m =>
            {
                if (m.Name != c.methodName || m.ReturnType != typeof(void)) return false;
                Type[] p = m.GetParameters().Select(x => x.ParameterType).ToArray();
                return want != null ? p.SequenceEqual(want)
                    : p.Length == 1 && typeof(Object).IsAssignableFrom(p[0]) && (c.objectArgument is null || p[0].IsInstanceOfType(c.objectArgument));
            });
            return c.method;
        }

        protected void AddCall(Delegate call) => m_Calls.Add(call);

        /// <summary>Runs the persistent calls (skipping a destroyed target) and returns the run-time listeners to call next.</summary>
        protected Delegate[] InvokePersistent(object[] args)
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (c.target == null) continue;
                try { Method(c).Invoke(c.target, c.mode == PersistentListenerMode.EventDefined ? args : c.mode == PersistentListenerMode.Void ? null : new[] { c.Argument }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return m_Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        protected override Type[] ArgumentTypes => Type.EmptyTypes;
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (Delegate d in InvokePersistent(null)) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0) };
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in InvokePersistent(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0);
        }
    }
}
