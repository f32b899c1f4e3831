// Stand-in for the Unity engine (not the engine): coroutines, stepped by Host.Frame.
namespace UnityEngine
{
    using System.Collections;

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float pSeconds)
        {
            _seconds = pSeconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private int _frame;
        private double _resumeTime;

        internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            _owner = pOwner;
            _routine = pRoutine;
        }

        internal bool Due
        {
            get { return Host.FrameCount > _frame && Host.GameTime >= _resumeTime; }
        }

        /// <summary>
        /// Runs the routine to its next yield; a WaitForSeconds puts the next step off by that much game time.
        /// </summary>
        internal void Step()
        {
            if (!_routine.MoveNext())
            {
                Host.Coroutines.Remove(this);
                return;
            }
            var wait = _routine.Current as WaitForSeconds;
            _frame = Host.FrameCount;
            _resumeTime = Host.GameTime + (wait != null ? wait._seconds : 0f);
        }
    }
}
