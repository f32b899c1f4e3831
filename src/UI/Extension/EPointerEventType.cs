/*
 * Pointer event kinds with distinct power-of-two values, so they can be OR-combined.
 */
namespace Branevia.UI.Extension
{
	public enum EPointerEventType
	{
		PointerEnter = 1,
		PointerExit = 2,
		PointerDown = 4,
		PointerUp = 8,
		PointerClick = 16,
		BeginDrag = 32,
		EndDrag = 64
	}
}
