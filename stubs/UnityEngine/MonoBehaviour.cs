// Stand-in of Unity's UnityEngine.MonoBehaviour for running the game here: scripts get Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy from EngineLoop, and run coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Starting hands the routine to EngineLoop; stopping by enumerator, or stopping all, stops the
    /// matching Coroutines while iterating over a copy of the list.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (coroutine.Routine == routine)
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
