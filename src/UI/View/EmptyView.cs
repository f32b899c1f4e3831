/*
 * Concrete view type with no members, bound to the base controller type.
 */
using Branevia.UI.Base;

namespace Branevia.UI.View
{
	public sealed class EmptyView : BaseView<BaseController>
	{
	}
}
