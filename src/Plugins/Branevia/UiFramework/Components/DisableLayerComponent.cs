/*
 * Asks the UIManager to disable one layer when the object is left-clicked, when it is enabled, or
 * both, optionally after a delay.
 */
namespace Branevia.UI.Base.Components
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class DisableLayerComponent : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The values are bit flags combined in _disableLayerBehaviour, so a stored 3 enables both
        /// behaviours.
        /// </summary>
        public enum EDisableLayerBehaviour
        {
            DisableLayerOnClick = 1,
            DisableLayerOnEnable = 2
        }

        [SerializeField, HideInInspector] private int _layer;
        [SerializeField, HideInInspector] private float _delayTime;
        [SerializeField, HideInInspector] private int _disableLayerBehaviour = (int) EDisableLayerBehaviour.DisableLayerOnClick;

        public int Layer
        {
            set { _layer = value; }
            get { return _layer; }
        }

        public int DisableLayerBehavour
        {
            set { _disableLayerBehaviour = value; }
            get { return _disableLayerBehaviour; }
        }

        public float DelayTime
        {
            set { _delayTime = value; }
            get { return _delayTime; }
        }

        private bool IsBehaviourEnabled(EDisableLayerBehaviour behaviour)
        {
            // Bitwise test of the stored mask. For example, a mask of 2 disables the layer on
            // enable but ignores clicks.
            return (_disableLayerBehaviour & (int) behaviour) > 0;
        }

        private void OnEnable()
        {
            if (IsBehaviourEnabled(EDisableLayerBehaviour.DisableLayerOnEnable))
            {
                DisableLayer();
            }
        }

        public void OnPointerClick(PointerEventData pEventData)
        {
            if (IsBehaviourEnabled(EDisableLayerBehaviour.DisableLayerOnClick))
            {
                // The left-button check applies only when the click behaviour is set.
                if (pEventData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }
                DisableLayer();
            }
        }

        private void DisableLayer()
        {
            // A positive delay waits in a coroutine, which needs the object to be active. A zero
            // or negative delay disables the layer at once.
            if (_delayTime > 0.0f)
            {
                StartCoroutine(DisableAfterDelay());
            }
            else
            {
                UIManager.Instance.DisableLayer(_layer);
            }
        }

        public IEnumerator DisableAfterDelay()
        {
            // WaitForSeconds counts scaled game time.
            yield return new WaitForSeconds(_delayTime);
            UIManager.Instance.DisableLayer(_layer);
        }
    }
}
