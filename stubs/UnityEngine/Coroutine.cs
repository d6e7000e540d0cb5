// Stand-ins of Unity's coroutine types for running the game here: a started IEnumerator that
// EngineLoop resumes after null (next frame), WaitForSeconds, WaitForEndOfFrame or another coroutine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator Routine;
        internal readonly MonoBehaviour Owner;

        internal bool Finished;
        internal bool AtEndOfFrame;
        internal float ResumeTime;
        internal Coroutine WaitingFor;
        internal int LastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal bool CanResume(bool endOfFrame)
        {
            if (Finished || AtEndOfFrame != endOfFrame)
            {
                return false;
            }

            if (WaitingFor != null)
            {
                return WaitingFor.Finished;
            }

            return endOfFrame || (LastFrame != Time.frameCount && Time.time >= ResumeTime);
        }

        internal void Advance()
        {
            LastFrame = Time.frameCount;
            WaitingFor = null;
            AtEndOfFrame = false;
            ResumeTime = 0f;
            bool hasNext;
            try
            {
                hasNext = Routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                hasNext = false;
            }

            if (hasNext == false)
            {
                Stop();
                return;
            }

            object current = Routine.Current;
            if (current is WaitForSeconds)
            {
                ResumeTime = Time.time + ((WaitForSeconds)current).Seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                AtEndOfFrame = true;
            }
            else if (current is Coroutine)
            {
                WaitingFor = (Coroutine)current;
            }
            else if (current is IEnumerator)
            {
                WaitingFor = Owner.StartCoroutine((IEnumerator)current);
            }
        }

        internal void Stop()
        {
            Finished = true;
            Owner.Coroutines.Remove(this);
        }
    }
}
