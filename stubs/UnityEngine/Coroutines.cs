// Stand-in for the Unity engine: coroutines, the instructions they yield, and the player loop
// that the host steps a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Runs as a nested coroutine that waits a frame while keepWaiting holds.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();
        readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        float _resumeAt;
        bool _done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        /// <summary>
        /// Runs the routine up to its first yield at once, as Unity does.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (coroutine.Resume())
            {
                Running.Add(coroutine);
            }
            return coroutine;
        }

        bool Waiting()
        {
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.realtimeSinceStartup < _resumeAt;
                case AsyncOperation op:
                    return !op.isDone;
                case Coroutine co:
                    return !co._done;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs to the next yield that waits; false once the routine has ended or its owner is destroyed.
        /// </summary>
        internal bool Resume()
        {
            if (_owner == null)
            {
                _done = true;
            }
            if (_done || Waiting())
            {
                return !_done;
            }
            try
            {
                while (_stack.Count > 0 && _owner != null)
                {
                    var top = _stack.Peek();
                    if (!top.MoveNext())
                    {
                        _stack.Pop();
                    }
                    else if (top.Current is IEnumerator nested)
                    {
                        _stack.Push(nested);
                    }
                    else
                    {
                        _wait = top.Current;
                        if (_wait is WaitForSeconds w)
                        {
                            _resumeAt = Time.realtimeSinceStartup + w.seconds;
                        }
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            _done = true;
            return false;
        }
    }

    /// <summary>
    /// The host's side of the engine: the player calls Step once a frame.
    /// </summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// Loads the scenes asked for, resumes once every coroutine started before, and says whether any still runs.
        /// </summary>
        public static bool Step()
        {
            var running = Coroutine.Running.ToArray();
            SceneManagement.SceneManager.LoadPending();
            foreach (var coroutine in running)
            {
                if (!coroutine.Resume())
                {
                    Coroutine.Running.Remove(coroutine);
                }
            }
            return Coroutine.Running.Count > 0 || SceneManagement.SceneManager.HasPending;
        }
    }
}
