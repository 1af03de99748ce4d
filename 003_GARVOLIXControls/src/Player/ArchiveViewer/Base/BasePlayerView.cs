/*
 * Abstract UserControl base for player views that pairs each view with a controller of type T and
 * registers the view with it through SetControllerView.
 */
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Base
{
    public abstract class BasePlayerView<T> : UserControl, IBaseView<T>, IView where T : class, IBaseController
    {
        protected T _controller;

        /// <summary>
        /// Resolves the controller from IoCControls, so Register must already have run.
        /// </summary>
        protected BasePlayerView()
        {
            CreateController();
        }

        protected BasePlayerView(T controller)
        {
            // A null controller throws before any state is set.
            ExceptionHelper.ThrowIfArgumentIsNull(controller, "");
            _controller = controller;
            _controller.SetControllerView(this);
        }

        public T Controller
        {
            get
            {
                // Resolves a controller lazily if the field is still null.
                return _controller ?? CreateController();
            }
        }

        private T CreateController()
        {
            _controller = IoCControls.Instance.ResolveController(this);
            _controller.SetControllerView(this);
            return _controller;
        }
    }
}
