// Stand-in for the Unity engine (not the engine): an Animator whose controller, given by the host as the
// controller asset would give it, holds parameters and the state that each trigger leads to.
namespace UnityEngine
{
    using System.Collections.Generic;

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; }
        public AnimatorControllerParameterType type { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _state;

        internal AnimatorStateInfo(string pState)
        {
            _state = pState;
        }

        public bool IsName(string pName)
        {
            return _state == pName;
        }
    }

    public class Animator : Behaviour
    {
        private class Controller
        {
            public string FirstState;
            public readonly List<AnimatorControllerParameter> Parameters = new List<AnimatorControllerParameter>();
            public readonly Dictionary<string, string> TriggerStates = new Dictionary<string, string>();
        }

        [SerializeField] private Controller _controller;
        private string _state = "";
        private readonly List<string> _pendingTriggers = new List<string>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        /// <summary>
        /// The stand-in's own: gives the animator its controller, its first state and its parameters; a trigger's
        /// ToState is the state that it leads to.
        /// </summary>
        public void SetController(string pFirstState, params (string Name, AnimatorControllerParameterType Type, string ToState)[] pParameters)
        {
            _controller = new Controller { FirstState = pFirstState };
            foreach (var parameter in pParameters)
            {
                _controller.Parameters.Add(new AnimatorControllerParameter { name = parameter.Name, type = parameter.Type });
                if (parameter.ToState != null)
                {
                    _controller.TriggerStates[parameter.Name] = parameter.ToState;
                }
            }
            OnEnable();
        }

        public bool isInitialized
        {
            get { return _controller != null && isActiveAndEnabled; }
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return _controller == null ? new AnimatorControllerParameter[0] : _controller.Parameters.ToArray(); }
        }

        public int parameterCount
        {
            get { return parameters.Length; }
        }

        public AnimatorControllerParameter GetParameter(int pIndex)
        {
            return parameters[pIndex];
        }

        public static int StringToHash(string pName)
        {
            return pName.GetHashCode();
        }

        public void SetTrigger(string pName)
        {
            if (isInitialized)
            {
                _pendingTriggers.Add(pName);
            }
        }

        public void SetBool(int pId, bool pValue)
        {
            _bools[pId] = pValue;
        }

        public bool GetBool(int pId)
        {
            bool value;
            return _bools.TryGetValue(pId, out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int pLayerIndex)
        {
            return new AnimatorStateInfo(_state);
        }

        /// <summary>
        /// Enabled again, the animator starts over in its first state.
        /// </summary>
        private void OnEnable()
        {
            _state = _controller != null ? _controller.FirstState : "";
            _pendingTriggers.Clear();
        }

        /// <summary>
        /// Once a frame: the triggers set since the last frame take the animator to their states.
        /// </summary>
        internal void Step()
        {
            string state;
            foreach (var trigger in _pendingTriggers)
            {
                if (isInitialized && _controller.TriggerStates.TryGetValue(trigger, out state))
                {
                    _state = state;
                }
            }
            _pendingTriggers.Clear();
        }
    }
}
