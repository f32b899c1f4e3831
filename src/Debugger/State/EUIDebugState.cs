/*
 * Byte-sized enum naming two debugger states: configuration loading and state change.
 */
namespace Branevia.UI.Debugger.State
{
	public enum EUIDebugState : byte {
		ConfigurationLoad,
		ChangeState
	}
}
