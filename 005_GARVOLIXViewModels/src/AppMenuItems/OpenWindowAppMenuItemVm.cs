/*
 * One entry in the opened-window list. It is always added, is enabled only while its window info
 * says the window can be operated, and when clicked asks the operator facade to activate that
 * window by number.
 */
namespace GARVOLIX.ViewModels.AppMenuItems
{
    using GARVOLIX.TaskClient.Helpers;
    using GARVOLIX.TaskClient.WcfOperator;

    public class OpenWindowAppMenuItemVm : BaseAppMenuItemVm
    {
        readonly MenuWindowInfo _menuWindowInfo;

        readonly string _windowType;

        public OpenWindowAppMenuItemVm(string header, MenuWindowInfo menuWindowInfo, string windowType)
            : base(header)
        {
            _menuWindowInfo = menuWindowInfo;
            _windowType = windowType;
        }

        protected override bool CanAdd()
        {
            return true;
        }

        protected override bool CanExecuted()
        {
            return _menuWindowInfo.CanOperateWindow;
        }

        protected override void Execute()
        {
            base.Execute();

            // Activation is skipped only when both the window's type and the menu's window type
            // are "PlayerWindow". The expand toggle above still runs.
            if (_menuWindowInfo.WindowType == _windowType && _windowType == "PlayerWindow")
                return;

            var operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            operatorFacade.ActivateWindow(_menuWindowInfo.Number);
        }
    }
}
