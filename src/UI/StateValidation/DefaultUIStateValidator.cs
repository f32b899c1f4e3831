/*
 * Validator that accepts every state change and leaves targetState unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.UI.StateValidation
{
	public class DefaultUIStateValidator : IUIStateValidator
	{
		public bool ValidateState(List<string> currentStateList, ref string targetState)
		{
			return true;
		}
	}
}
