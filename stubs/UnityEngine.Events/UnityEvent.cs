// Stand-in for UnityEngine.Events: a listener whose target is a scene object is kept the way a
// scene keeps it (target and method), so Instantiate points it at the clone; others are kept as
// plain delegates.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEventBase
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public MethodInfo method;
        }

        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> runtimeCalls = new List<Delegate>();

        protected void Add(Delegate call)
        {
            // Unlike Unity, where AddListener only adds runtime calls that Instantiate does not
            // copy, a listener on a scene object is kept with the serialized calls.
            if (call.Target is Object target)
                calls.Add(new PersistentCall { target = target, method = call.Method });
            else
                runtimeCalls.Add(call);
        }

        protected void Call(params object[] arguments)
        {
            foreach (var call in calls.ToArray())
                if (call.target != null)
                    call.method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            foreach (var call in runtimeCalls.ToArray())
                call.Method.Invoke(call.Target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { Call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call(arg0, arg1); }
    }
}
