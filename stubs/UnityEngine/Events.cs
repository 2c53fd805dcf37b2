// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
        /// <summary>
        /// A listener that throws is only logged, and the later listeners still run; in Unity the
        /// exception escapes Invoke and the remaining listeners are skipped.
        /// </summary>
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
        public override void RemoveAllListeners() => ls.Clear();
        public void Invoke() => Each(ls, l => l());
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> ls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => ls.Add(call);
        public override void RemoveAllListeners() => ls.Clear();
        public void Invoke(T0 a) => Each(ls, l => l(a));
    }
}
