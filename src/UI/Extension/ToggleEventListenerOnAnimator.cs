/*
 * Maps toggle events onto Animator triggers: an on event fires the entry's OnBehavior trigger, and
 * an off event fires OffBehavior.
 */
using UnityEngine;

namespace Branevia.UI.Extension
{
	[RequireComponent(typeof(Animator))]
	public class ToggleEventListenerOnAnimator : ToggleEventListener<Animator, EventTypeListenerString>
	{
        protected override void ExecuteOnBehaviour(EventTypeListenerString eventTypeListener)
		{
			// Empty trigger names are skipped, and no trigger is set until the Animator is
			// initialized.
			if(!string.IsNullOrEmpty(eventTypeListener.OnBehavior) && _target.isInitialized)
			{
				_target.SetTrigger(eventTypeListener.OnBehavior);
			}
        }

		protected override void ExecuteOffBehaviour(EventTypeListenerString eventTypeListener)
		{
			if (!string.IsNullOrEmpty(eventTypeListener.OffBehavior) && _target.isInitialized)
			{
				_target.SetTrigger(eventTypeListener.OffBehavior);
			}
		}
	}
}
