/*
 * Table-layout base for archive player views that takes its controller from the caller and links
 * that controller back to this panel.
 */
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Controls.Surveillance.Base;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Base
{
    public class BasePlayerTableLayoutPanelView<T> : BaseTableLayoutPanelView<T> where T : class, IBaseController
    {
        protected BasePlayerTableLayoutPanelView(T controller)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(controller, "");
            _controller = controller;
            // The base parameterless constructor has already resolved a controller through
            // IoCControls, so this assignment replaces that one with the passed controller.
            _controller.SetControllerView(this);
        }
    }
}
