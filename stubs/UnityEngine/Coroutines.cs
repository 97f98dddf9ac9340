// Stand-in for the Unity engine: coroutines and what they can wait on (YieldInstruction, WaitForSeconds on
// virtual time, WaitForEndOfFrame, AsyncOperation, WWW). StartCoroutine runs the routine
// at once up to its first yield; the frame loop resumes it after Update, or at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Func<bool> ready;
        internal bool atEndOfFrame;
        internal Coroutine nested;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get { return done; } }
        public float progress { get; internal set; }
        /// <summary>
        /// Complete never checks allowSceneActivation, so setting it to false holds nothing back
        /// here. In Unity, a scene load with it false stops at progress 0.9 and isDone stays false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (done) value(this);
                else completedHandlers += value;
            }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            if (done) return;
            done = true;
            progress = 1f;
            completedHandlers?.Invoke(this);
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Step(c);
            return c;
        }

        /// <summary>Runs the routine up to its next yield and decides when it may go on.</summary>
        private static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            int frame = Time.frameCount;
            object y = c.routine.Current;
            c.atEndOfFrame = false;
            c.nested = null;
            WaitForSeconds seconds = y as WaitForSeconds;
            Coroutine other = y as Coroutine;
            AsyncOperation operation = y as AsyncOperation;
            WWW www = y as WWW;
            IEnumerator enumerator = y as IEnumerator;
            if (seconds != null)
            {
                double until = Time.exactTime + seconds.seconds;
                c.ready = () => Time.frameCount > frame && Time.exactTime >= until;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.atEndOfFrame = true;
                c.ready = () => true;
            }
            else if (other != null)
            {
                c.ready = () => Time.frameCount > frame && other.done;
            }
            else if (operation != null)
            {
                c.ready = () => Time.frameCount > frame && operation.isDone;
            }
            else if (www != null)
            {
                c.ready = () => Time.frameCount > frame && www.isDone;
            }
            else if (enumerator != null)
            {
                Coroutine inner = Start(c.owner, enumerator);
                c.nested = inner;
                c.ready = () => Time.frameCount > frame && inner.done;
            }
            else
            {
                c.ready = () => Time.frameCount > frame;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        /// <summary>Resumes every coroutine whose wait is over (after Update).</summary>
        public static void RunFrame() { Run(false); }

        /// <summary>Resumes the coroutines waiting for the end of the frame.</summary>
        public static void RunEndOfFrame() { Run(true); }

        private static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.atEndOfFrame != endOfFrame) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                    continue;
                }
                if (c.ready()) Step(c);
            }
        }

        public static void Stop(Coroutine c)
        {
            if (c.nested != null) Stop(c.nested);
            Finish(c);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.owner, owner)) Stop(c);
        }

        public static void Clear()
        {
            foreach (Coroutine c in running) c.done = true;
            running.Clear();
        }
    }
}
