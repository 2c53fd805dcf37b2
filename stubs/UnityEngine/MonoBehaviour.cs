// Stands in for UnityEngine.MonoBehaviour: coroutines, Invoke; the lifecycle itself is run by Player.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Player.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Coroutines.Start(this, e, methodName);
        }
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine, null, null);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, null, routine, null);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, null, null, methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1);
        public void CancelInvoke() => Coroutines.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);
        public bool IsInvoking() => Coroutines.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Coroutines.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
