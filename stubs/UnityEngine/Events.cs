// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
        internal static void Each<D>(List<D> ls, Action<D> call) where D : Delegate
        {
            foreach (var l in ls.ToArray())
                try { call(l); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> ls = new List<UnityAction>();
        public void AddListener(UnityAction call) => ls.Add(call);
        public void RemoveListener(UnityAction call) => ls.Remove(call);
        public override void RemoveAllListeners() => ls.Clear();
        public void Invoke() => Each(ls, l => l());
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> ls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => ls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => ls.Remove(call);
        public override void RemoveAllListeners() => ls.Clear();
        public void Invoke(T0 a) => Each(ls, l => l(a));
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> ls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => ls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => ls.Remove(call);
        public override void RemoveAllListeners() => ls.Clear();
        public void Invoke(T0 a, T1 b) => Each(ls, l => l(a, b));
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1, T2>> ls = new List<UnityAction<T0, T1, T2>>();
        public void AddListener(UnityAction<T0, T1, T2> call) => ls.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => ls.Remove(call);
        public override void RemoveAllListeners() => ls.Clear();
        public void Invoke(T0 a, T1 b, T2 c) => Each(ls, l => l(a, b, c));
    }
}
