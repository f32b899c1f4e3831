/*
 * Approves a move to targetState, which implementations may rewrite through the ref parameter.
 */
using System.Collections.Generic;

namespace Branevia.UI.StateValidation
{
	public interface IUIStateValidator
	{
		bool ValidateState(List<string> currentStateList, ref string targetState);
	}
}
