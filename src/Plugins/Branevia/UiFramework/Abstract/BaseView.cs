/*
 * Base for views bound to a controller of type TC. BindManager asks the UIManager for that
 * controller and keeps it.
 */
namespace Branevia.UI.Base
{
    public abstract class BaseView<TC> : AbstractView where TC : BaseController
    {
        protected TC Controller { get; private set; }

        internal override void BindManager ()
        {
            Controller = UIManager.Instance.Bind<TC>(this);
        }

        protected virtual void Start ()
        {
        }
    }
}
