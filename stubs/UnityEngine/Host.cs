// Stand-in for the Unity engine (not the engine). The stand-in's own members: the host's part, which Unity plays in
// a game: it runs frames, presses keys, sends pointer events, loads scenes and fills serialized fields.
namespace UnityEngine
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json;
    using EventSystems;
    using SceneManagement;

    public static class Host
    {
        public enum PointerEvent
        {
            Enter,
            Exit,
            Down,
            Up,
            Click,
            BeginDrag,
            EndDrag,
            Select
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static int FrameCount;
        internal static double GameTime;

        /// <summary>
        /// Runs one frame: Start where due, Update, coroutines, animator transitions, LateUpdate, in that order.
        /// What is made during the frame takes part from the next one.
        /// </summary>
        public static void Frame(float pDeltaTime = 0.02f)
        {
            Time.deltaTime = pDeltaTime;
            GameTime += pDeltaTime;
            FrameCount++;
            Input._keysDown.UnionWith(Input._pressedKeys);
            Input._pressedKeys.Clear();

            var behaviours = Objects.ToArray().SelectMany(pObject => pObject.GetComponents<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours.Where(pBehaviour => pBehaviour.isActiveAndEnabled && !pBehaviour._started))
            {
                behaviour._started = true;
                behaviour.Message("Start");
            }
            Send(behaviours, "Update");
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (Coroutines.Contains(coroutine) && coroutine.Due)
                {
                    coroutine.Step();
                }
            }
            foreach (var animator in Objects.ToArray().SelectMany(pObject => pObject.GetComponents<Animator>()))
            {
                animator.Step();
            }
            Send(behaviours, "LateUpdate");
            Input._keysDown.Clear();
        }

        private static void Send(IEnumerable<MonoBehaviour> pBehaviours, string pMessage)
        {
            foreach (var behaviour in pBehaviours)
            {
                if (behaviour.isActiveAndEnabled && behaviour._started)
                {
                    behaviour.Message(pMessage);
                }
            }
        }

        /// <summary>
        /// The key is down in the next frame.
        /// </summary>
        public static void PressKey(KeyCode pKey)
        {
            Input._pressedKeys.Add(pKey);
        }

        /// <summary>
        /// Every active component on the object that handles the event gets it, in the order they were added.
        /// </summary>
        public static void Send(GameObject pTarget, PointerEvent pEvent, PointerEventData.InputButton pButton = PointerEventData.InputButton.Left)
        {
            var eventData = new PointerEventData(Object.FindObjectOfType(typeof(EventSystem)) as EventSystem) { button = pButton };
            foreach (var behaviour in pTarget.GetComponents<Behaviour>())
            {
                if (!behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                switch (pEvent)
                {
                    case PointerEvent.Enter: (behaviour as IPointerEnterHandler)?.OnPointerEnter(eventData); break;
                    case PointerEvent.Exit: (behaviour as IPointerExitHandler)?.OnPointerExit(eventData); break;
                    case PointerEvent.Down: (behaviour as IPointerDownHandler)?.OnPointerDown(eventData); break;
                    case PointerEvent.Up: (behaviour as IPointerUpHandler)?.OnPointerUp(eventData); break;
                    case PointerEvent.Click: (behaviour as IPointerClickHandler)?.OnPointerClick(eventData); break;
                    case PointerEvent.BeginDrag: (behaviour as IBeginDragHandler)?.OnBeginDrag(eventData); break;
                    case PointerEvent.EndDrag: (behaviour as IEndDragHandler)?.OnEndDrag(eventData); break;
                    case PointerEvent.Select: (behaviour as ISelectHandler)?.OnSelect(eventData); break;
                }
            }
        }

        /// <summary>
        /// Loads a new scene: every object not kept with DontDestroyOnLoad is destroyed, then sceneUnloaded and
        /// sceneLoaded are raised.
        /// </summary>
        public static void LoadScene()
        {
            foreach (var rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Object.Destroy(rootObject);
            }
            SceneManager.RaiseSceneChange();
        }

        /// <summary>
        /// Fills the object's serialized fields from JSON, as loading a scene does: strings, numbers, booleans, enums
        /// by name, lists, [Serializable] classes and string dictionaries; a string that names a GameObject fills a
        /// field that holds that GameObject, or its component of the field's type.
        /// </summary>
        public static void Fill(Object pTarget, string pJson)
        {
            using (var document = JsonDocument.Parse(pJson))
            {
                Serialization.Fill(pTarget, document.RootElement);
            }
        }
    }
}
