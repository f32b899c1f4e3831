/*
 * Keeps one current UI state per integer layer, checks change requests through a replaceable
 * validator, and shares one controller instance per controller type among the views that bind to
 * it. ChangeState finds the layer from names added with RegisterState, fires the before event,
 * updates the layer maps, fires the after event, and then asks every controller to recheck its
 * views. An optional per-layer cooldown holds back non-forced changes in a one-slot queue per
 * layer, which Update replays once the timer runs out. Scene load and unload drop controllers left
 * with no views, and the bracket keys toggle a debug state on its own layer.
 */
using System;
using System.Collections.Generic;
using Branevia.UI.Base.Config;
using Branevia.UI.Base.Data;
using Branevia.UI.StateValidation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.UI.Base
{
    public class UIManager : MonoBehaviour
    {
        internal static bool UseMockData = true;

        //UIState Validation
        private Dictionary<string, int> _possibleStateMap;

        //Current State
        private readonly Dictionary<int, KeyValuePair<string, UIContext>> _currentStateContextMap = new Dictionary<int, KeyValuePair<string, UIContext>>();
        /// <summary>
        /// Mirrors _currentStateContextMap by name only; ChangeState writes both and DisableLayer
        /// removes from both, so a layer is present in one map exactly when it is present in the
        /// other.
        /// </summary>
        private readonly Dictionary<int, string> _currentStateMap = new Dictionary<int, string>();
        /// <summary>
        /// Seconds left before a layer accepts non-forced changes again; a layer has an entry only
        /// while its timer runs, and Update removes it once the value drops below zero.
        /// </summary>
        private readonly Dictionary<int, float> _currentLayerCooldown = new Dictionary<int, float>();
        /// <summary>
        /// Holds one pending request per layer; a later deferred request for the same layer
        /// overwrites the earlier one, so only the newest is replayed.
        /// </summary>
        private readonly Dictionary<int, KeyValuePair<string, UIContext>> _currentStateQueue = new Dictionary<int, KeyValuePair<string, UIContext>>();
        /// <summary>
        /// Scratch lists that Update reuses each frame; the cooldown keys are copied out because
        /// the loop writes back into _currentLayerCooldown, which would break enumeration of its
        /// Keys.
        /// </summary>
        private readonly List<int> _allLayers = new List<int>();
        private readonly List<int> _layersWithCooldownFinished = new List<int>();

        //Config
        private float _stateChangeCooldown = 0f;
        /// <summary>
        /// Active validator; Awake sets it to the default, SetUIStateValidator replaces it, and
        /// UseDefaultUIStateValidator restores the default instance.
        /// </summary>
        private IUIStateValidator _uiStateValidator;
        private DefaultUIStateValidator _defaultUIStateValidator;
        private bool _blockStateChangeDuringTransitions = false;

        //Controllers
        private readonly Dictionary<Type, BaseController> _controllers = new Dictionary<Type, BaseController>();

        //Special Events
        public event Action<string, string, int, UIContext> OnBeforeViewStateChange;
        public event Action<string, string, int, UIContext> OnAfterViewStateChange;


        #region Public Properties
        /// <summary>
        /// Both properties build a new list from the current values on every read, so callers get a
        /// snapshot that later changes do not affect, at the cost of an allocation per call.
        /// </summary>
        public List<KeyValuePair<string, UIContext>> CurrentStateContextMap { get { return new List<KeyValuePair<string, UIContext>>(_currentStateContextMap.Values); } }
        public List<string> CurrentStates { get { return new List<string>(_currentStateMap.Values); } }
        /// <summary>
        /// Unlike the two above, this returns the live dictionary, so changes made through it
        /// affect registration and lookup.
        /// </summary>
        public Dictionary<string, int> PossibleStateMap { get { return _possibleStateMap; } }
        /// <summary>
        /// Zero or less turns the cooldown off; ChangeState reads this value only when a change
        /// happens, so a new value does not alter timers already running.
        /// </summary>
        public void SetStateChangeCooldown(float pCooldown)
        {
            _stateChangeCooldown = pCooldown;
        }
        /// <summary>
        /// When true, ChangeState drops any request made while a controller reports ViewHiding,
        /// without queuing it.
        /// </summary>
        public void SetBlockStateChangeDuringTransitions(bool doBlock)
        {
            _blockStateChangeDuringTransitions = doBlock;
        }
        #endregion

        #region Debug
        public readonly int DebugLayer = -1;
        public readonly string DebugState = "DEBUG_STATE_TEMP";
        private bool _includedDebugStates;
        #endregion

        #region Instance
        private static UIManager _instance;
        private static bool _created;

        /// <summary>
        /// Created lazily on first access; _created stays true afterwards, so this getter never
        /// builds a second manager.
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                if (_instance == null && !_created)
                {
                    _instance = new GameObject("UIManager")
                        .AddComponent<UIManager>();
                    _created = true;
                }
                return _instance;
            }
        }
        #endregion

        #region Controllers
        /// <summary>
        /// Controllers are keyed by their exact type: the first Bind for a type creates it through
        /// Activator.CreateInstance, and every later Bind for that type registers its view with the
        /// same instance and returns it.
        /// </summary>
        public TC Bind<TC>(BaseView<TC> pView) where TC : BaseController
        {
            var viewControllerType = typeof(TC);
            if (!_controllers.ContainsKey(viewControllerType))
            {
                _controllers[viewControllerType] = Activator.CreateInstance<TC>();
            }
            _controllers[viewControllerType].RegisterView(pView);
            return _controllers[viewControllerType] as TC;
        }

        /// <summary>
        /// Returns null when no view of that type is bound or when the controller was dropped after
        /// losing its views.
        /// </summary>
        public TC FindController<TC>() where TC : BaseController
        {
            var viewControllerType = typeof(TC);
            return _controllers.ContainsKey(viewControllerType) ? _controllers[viewControllerType] as TC : null;
        }

        private void CheckAllRegisteredViews()
        {
            foreach (var controllerType in _controllers.Keys)
            {
                _controllers[controllerType].CheckRegisteredViews();
            }
        }
        #endregion

        #region Change State
        /// <summary>
        /// A state name belongs to one layer; the first registration wins, a repeat on the same
        /// layer is ignored silently, and a repeat on a different layer only logs a warning.
        /// </summary>
        public void RegisterState(int pStateLayer, string pStateName)
        {
            if (_possibleStateMap.ContainsKey(pStateName))
            {
                if (_possibleStateMap[pStateName] != pStateLayer)
                {
                    Debug.LogWarningFormat("Cant register {0} in layer {1}, it was already registered in layer {2}", pStateName, pStateLayer, _possibleStateMap[pStateName]);
                }
            }
            else
            {
                _possibleStateMap[pStateName] = pStateLayer;
            }
        }

        /// <summary>
        /// Steps run in this order: validation, the transition block, layer lookup, change
        /// detection, cooldown deferral, then the change itself; pForce skips only the cooldown
        /// deferral.
        /// </summary>
        public void ChangeState(string pViewState, bool pForce = false, UIContext pUiContext = null)
        {
            // The validator receives the name by ref and may replace it; everything below uses the
            // possibly rewritten name.
            if (!_uiStateValidator.ValidateState(CurrentStates, ref pViewState))
            {
                Debug.LogWarning("STATE NOT VALID: " + pViewState);
                return;
            }

            if (_blockStateChangeDuringTransitions)
            {
                foreach (var controller in _controllers.Values)
                {
                    if (controller.ViewHiding)
                    {
                        return;
                    }
                }
            }

            if (_possibleStateMap.ContainsKey(pViewState))
            {
                var layer = _possibleStateMap[pViewState];

                // A layer seen for the first time starts at the empty state with no context, so
                // its first real change reports StateEntry.EmptyStateName as the previous state.
                if (!_currentStateContextMap.ContainsKey(layer))
                {
                    _currentStateContextMap[layer] = new KeyValuePair<string, UIContext>(StateEntry.EmptyStateName, null);
                    _currentStateMap[layer] = StateEntry.EmptyStateName;
                }

                // A change happens when the name differs, when the stored context is non-null and
                // not Equal to the new one, or when the stored context is null and the new one is
                // not. For example, the same name with both contexts null makes no change and
                // fires no events, but views are still rechecked below.
                if (!_currentStateContextMap[layer].Key.Equals(pViewState) ||
                     _currentStateContextMap[layer].Value != null && !_currentStateContextMap[layer].Value.Equals(pUiContext) ||
                     _currentStateContextMap[layer].Value == null && pUiContext != null)
                {
                    // Deferral only happens for a real change, so asking for the layer's current
                    // state during a cooldown queues nothing; a queued request returns before
                    // views are rechecked.
                    if (!pForce && _currentLayerCooldown.ContainsKey(layer))
                    {
                        _currentStateQueue[layer] = new KeyValuePair<string, UIContext>(pViewState, pUiContext);
                        return;
                    }

                    var currentContextState = _currentStateContextMap[layer];
                    // The before event fires while the maps still hold the old state, and the
                    // after event fires once both are updated, so handlers reading CurrentStates
                    // see the old and the new state respectively.
                    NotifyViewStateWillChange(currentContextState.Key, pViewState, layer, pUiContext);
                    _currentStateContextMap[layer] = new KeyValuePair<string, UIContext>(pViewState, pUiContext);
                    _currentStateMap[layer] = pViewState;
                    NotifyViewStateChanged(currentContextState.Key, pViewState, layer, pUiContext);

                    // For example, with a 0.5 second cooldown, a second request on this layer
                    // within that time is queued and applied by Update once the timer ends, and
                    // that replay starts a new 0.5 second timer.
                    if (_stateChangeCooldown > 0f)
                    {
                        _currentLayerCooldown[layer] = _stateChangeCooldown;
                    }
                }
                CheckAllRegisteredViews();
            }
            else
            {
                Debug.LogWarning("STATE NOT FOUND: " + pViewState);
            }
        }

        private void NotifyViewStateChanged(string pPreviousState, string pViewState, int pLayer, UIContext pUiContext)
        {
            if (OnAfterViewStateChange == null)
            {
                return;
            }

            OnAfterViewStateChange(pPreviousState, pViewState, pLayer, pUiContext);
        }

        private void NotifyViewStateWillChange(string pPreviousState, string pViewState, int pLayer, UIContext pUiContext)
        {
            if (OnBeforeViewStateChange == null)
            {
                return;
            }

            OnBeforeViewStateChange(pPreviousState, pViewState, pLayer, pUiContext);
        }

        /// <summary>
        /// Does nothing for a layer with no current state; otherwise it reports a change to the
        /// empty state with null context and removes the layer, so the next ChangeState on it
        /// starts from the empty state again.
        /// </summary>
        public void DisableLayer(int pLayer)
        {
            if (!_currentStateMap.ContainsKey(pLayer))
            {
                return;
            }

            var currentStateContext = _currentStateContextMap[pLayer];
            NotifyViewStateWillChange(currentStateContext.Key, StateEntry.EmptyStateName, pLayer, null);
            _currentStateContextMap.Remove(pLayer);
            _currentStateMap.Remove(pLayer);
            NotifyViewStateChanged(currentStateContext.Key, StateEntry.EmptyStateName, pLayer, null);
        }

        public void SetUIStateValidator(IUIStateValidator uiStateValidator)
        {
            // A null validator is rejected with a warning and the current one stays active.
            if (uiStateValidator == null)
            {
                Debug.LogWarning("uiStateValidator can't be null.", this);
                return;
            }

            _uiStateValidator = uiStateValidator;
        }

        public void UseDefaultUIStateValidator()
        {
            _uiStateValidator = _defaultUIStateValidator;
        }
        #endregion

        #region Unity
        private void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            CheckRegisteredViews();
        }

        private void SceneUnloaded(Scene scene)
        {
            CheckRegisteredViews();
        }

        /*
         * This is an important fix to ensure that all views are correctly removed
         * It's possible that one controller destroy all of it registered views but still try to remove itself.
         * This may happen when the unity destroys objects in random order resulting in scene unload view destroy each one calling unbind
         */
        private void CheckRegisteredViews()
        {
            // Types are collected first and removed after the loop because removing from
            // _controllers while enumerating its Keys would throw. A dropped controller is
            // disabled, and a later Bind for its type creates a fresh instance.
            var emptyControllerTypes = new List<Type>();
            foreach (var controllerType in _controllers.Keys)
            {
                var controller = _controllers[controllerType];
                controller.CheckRegisteredViews();
                if (controller.HasRegisteredView())
                {
                    continue;
                }
                emptyControllerTypes.Add(controllerType);
                controller.DisableController();
            }

            foreach (var controllerType in emptyControllerTypes)
            {
                _controllers.Remove(controllerType);
            }
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// _possibleStateMap and the validator exist only after Awake, so RegisterState and
        /// ChangeState depend on it having run. DontDestroyOnLoad keeps the manager, its
        /// controllers and its layer state across scene loads.
        /// </summary>
        private void Awake()
        {
            _possibleStateMap = new Dictionary<string, int>();
            _defaultUIStateValidator = new DefaultUIStateValidator();
            UseDefaultUIStateValidator();
            DontDestroyOnLoad(gameObject);

            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.sceneUnloaded += SceneUnloaded;
        }

        /// <summary>
        /// The scene events are static, so unsubscribing keeps them from calling into a destroyed
        /// manager.
        /// </summary>
        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneUnloaded -= SceneUnloaded;
        }

        private void Update()
        {
            // Check if we have any timer rolling
            if (_currentLayerCooldown.Count > 0)
            {
                _allLayers.Clear();
                _allLayers.AddRange(_currentLayerCooldown.Keys);
                _layersWithCooldownFinished.Clear();
                for (var i = 0; i < _allLayers.Count; i++)
                {
                    var layer = _allLayers[i];
                    var layerCooldown = _currentLayerCooldown[layer];
                    // For example, a 0.5 cooldown with frames of 0.2 seconds goes 0.3, then 0.1,
                    // then -0.1, so the layer finishes on the third frame; a value of exactly zero
                    // waits one more frame.
                    layerCooldown -= Time.deltaTime;
                    if (layerCooldown < 0f)
                    {
                        _layersWithCooldownFinished.Add(layer);
                    }
                    else
                    {
                        _currentLayerCooldown[layer] = layerCooldown;
                    }
                }

                for (var i = 0; i < _layersWithCooldownFinished.Count; i++)
                {
                    var finishedLayer = _layersWithCooldownFinished[i];
                    // The timer is removed before the queued state is replayed, so any cooldown
                    // the replayed ChangeState starts for this layer is kept. The replay still
                    // passes through validation and the transition block, so it can be dropped
                    // there.
                    _currentLayerCooldown.Remove(finishedLayer);
                    if (_currentStateQueue.ContainsKey(finishedLayer))
                    {
                        var queuedState = _currentStateQueue[finishedLayer];
                        _currentStateQueue.Remove(finishedLayer);
                        ChangeState(queuedState.Key, true, queuedState.Value);
                    }
                }
            }
        }

        private void IncludeDebugStates()
        {
            // Runs from LateUpdate each frame; the flag makes the registration happen only once.
            if (!_includedDebugStates)
            {
                _includedDebugStates = true;
                RegisterState(DebugLayer, DebugState);
            }
        }

        public void LateUpdate()
        {
            IncludeDebugStates();

            // Either bracket key toggles the debug state: it is removed with DisableLayer when it
            // is current, and otherwise it is requested through the normal ChangeState path, so
            // the validator, the transition block and the cooldown can still refuse or defer it.
            if (Input.GetKeyDown(KeyCode.LeftBracket) || Input.GetKeyDown(KeyCode.RightBracket))
            {
                var previousDebugState = CurrentStates.Contains(DebugState);
                if (previousDebugState)
                {
                    DisableLayer(DebugLayer);
                }
                else
                {
                    ChangeState(DebugState);
                }
            }
        }
        #endregion

    }
}
