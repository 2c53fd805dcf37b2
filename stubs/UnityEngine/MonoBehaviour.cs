// Stands in for UnityEngine.MonoBehaviour: coroutines, Invoke; the lifecycle itself is run by Player.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, null, routine);
    }
}
