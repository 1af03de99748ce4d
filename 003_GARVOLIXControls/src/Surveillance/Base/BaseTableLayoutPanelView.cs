/*
 * TableLayoutPanel base view whose parameterless constructor resolves a controller of type T from
 * IoCControls and registers this panel as that controller's view. The Controller property resolves
 * a new one if the field is null.
 */
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Controls.Surveillance.Base
{
    public abstract class BaseTableLayoutPanelView<T> : TableLayoutPanel, IBaseView<T>, IView where T : class, IBaseController
    {
        protected T _controller;

        protected BaseTableLayoutPanelView()
        {
            CreateController();
        }

        public T Controller
        {
            get
            {
                return _controller ?? CreateController();
            }
        }

        private T CreateController()
        {
            // A derived constructor that assigns _controller afterwards replaces the controller
            // resolved here.
            _controller = IoCControls.Instance.ResolveController(this);
            _controller.SetControllerView(this);
            return _controller;
        }
    }
}
