/*
 * A Windows Forms panel base that pairs the view with a controller of type T, either passed in or
 * resolved from IoCControls, and registers itself with that controller through SetControllerView.
 */
using System.Windows.Forms;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.Controls.Surveillance.Base
{
    public abstract class BasePanelView<T> : Panel, IBaseView<T> where T : class, IBaseController 
    {
        #region Fields

        protected T _controller;

        #endregion

        #region Constructors

        protected BasePanelView()
        {
            CreateController();
        }

        protected BasePanelView(T controller)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(controller);

            _controller = controller;
            _controller.SetControllerView(this);
        }

        #endregion

        #region Properties

        public T Controller
        {
            // When no controller is held yet, the getter resolves one on first access instead of
            // returning null.
            get { return _controller ?? (CreateController()); }
        }

        #endregion

        #region Methods

        private T CreateController()
        {
            // The resolved controller is stored in the field before registration, so later
            // Controller reads reuse this instance.
            _controller = IoCControls.Instance.ResolveController<T>(this);
            _controller.SetControllerView(this);
            return _controller;
        }

        #endregion
    }
}
