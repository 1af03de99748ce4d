/*
 * Concrete menu nodes: leaf items that open archive, monitoring, new-surveillance, alarm or
 * settings windows through the operator facade, a plain node, a separator, and two header kinds
 * that build settings children from strings. Each leaf gates its command on a flag from
 * UserSecurityOperationsHelper.Availability. Because the base AddChild uses that check as CanAdd,
 * items the user cannot run are left out of the tree. Every Execute calls the base first, so a
 * click also toggles IsExpanded.
 */
namespace GARVOLIX.ViewModels.AppMenuItems
{
    using ViewModels.Helpers;
    using TaskClient.WcfOperator;
    using ViewModels.AlarmWindow;

    public class DeviceArchiveAppMenuItemVm: BaseAppMenuItemVm
    {
        /// <summary>
        /// Sub-tab index handed to the device archive window when it is opened.
        /// </summary>
        readonly int _childIndexTab;

        public DeviceArchiveAppMenuItemVm(string header, int childIndexTab = 0)
            :base(header)
        {
            _childIndexTab = childIndexTab;
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsArchive;
        }

        protected override void Execute()
        {
            base.Execute();

            var operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            operatorFacade.OpenDeviceArchiveWindow(_childIndexTab);
        }
    }

    public class LocalArchiveAppMenuItemVm : BaseAppMenuItemVm
    {
        readonly int _childIndexTab;

        public LocalArchiveAppMenuItemVm(string header, int childIndexTab = 0)
            : base(header)
        {
            _childIndexTab = childIndexTab;
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsArchive;
        }

        protected override void Execute()
        {
            base.Execute();

            // When the main window is a player window, the local archive window is not opened.
            var mainWindow = System.Windows.Application.Current.MainWindow as Player.IPlayerWindow;
            if (mainWindow != null)
            {
                return;
            }

            var operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            operatorFacade.OpenLocalArchiveWindow(_childIndexTab);
        }
    }

    /// <summary>
    /// Has no override of CanExecuted, so it is always enabled and always added.
    /// </summary>
    public class MonitorAppMenuItemVm : BaseAppMenuItemVm
    {
        public MonitorAppMenuItemVm(string header)
            : base(header)
        {
        }

        protected override void Execute()
        {
            base.Execute();

            var operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            operatorFacade.OpenMonitoringWindow(false);
        }
    }

    public class NewSurvilanceAppMenuItemVm : BaseAppMenuItemVm
    {
        public NewSurvilanceAppMenuItemVm(string header)
            : base(header)
        {
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsOnline &&
                   UserSecurityOperationsHelper.Availability.IsWindowControl;
        }

        protected override void Execute()
        {
            base.Execute();

            var operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            operatorFacade.OpenNewSurvWindow();
        }
    }

    /// <summary>
    /// A plain grouping node; clicking it only expands or collapses it.
    /// </summary>
    public class DefaultAppMenuItemVm : BaseAppMenuItemVm
    {
        public DefaultAppMenuItemVm(string header):base(header)
        {
        }
    }

    public class AlarmAppMenuItemVm : BaseAppMenuItemVm
    {
        readonly IDependencyMonitor _monitor;

        public AlarmAppMenuItemVm(string header, IDependencyMonitor monitor):base(header)
        {
            _monitor = monitor;
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsOnline &&
                   UserSecurityOperationsHelper.Availability.IsWindowControl;
        }

        protected override void Execute()
        {
            base.Execute();
            var helper = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            // The monitor number is read at click time, not when the item is built.
            var number = _monitor.GetMonitorNumber();
            helper.OpenAlarmWindow(number);
        }
    }

    public class ArchiveHeaderAppMenuItemVm : BaseAppMenuItemVm
    {
        readonly AppSettingTabs _mainTab;
        public ArchiveHeaderAppMenuItemVm(string header, AppSettingTabs mainTab)
            : base(header)
        {
            _mainTab = mainTab;
        }

        /// <summary>
        /// The default of -1 means "next position": with two children already present, the new one
        /// gets index 2. A rejected child does not raise the count, so the next child reuses its
        /// index.
        /// </summary>
        public void AddChild(string header, int childIndexTab = -1)
        {
            if (childIndexTab < 0)
            {
                childIndexTab = MenuItems.Count;
            }

            // Children are settings items, so they are gated by the settings permission and open
            // the settings window on _mainTab.
            var childVm = new SettingAppMenuItemVm(header, _mainTab, childIndexTab);
            if (!childVm.Command.CanExecute(null))
            {
                return;
            }

            MenuItems.Add(childVm);
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsArchive;
        }
    }

    public class SettingHeaderAppMenuItemVm : BaseAppMenuItemVm
    {
        readonly AppSettingTabs _mainTab;

        public SettingHeaderAppMenuItemVm(string header, AppSettingTabs mainTab)
            : base(header)
        {
            _mainTab = mainTab;
        }

        /// <summary>
        /// Same index rule as the archive header: a negative index becomes the current child count,
        /// and a child whose command cannot execute is not added.
        /// </summary>
        public void AddChild(string header, int childIndexTab = -1)
        {
            if (childIndexTab < 0)
            {
                childIndexTab = MenuItems.Count;
            }

            var childVm = new SettingAppMenuItemVm(header, _mainTab, childIndexTab);
            if (!childVm.Command.CanExecute(null))
            {
                return;
            }

            MenuItems.Add(childVm);
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsSettings;
        }
    }

    /// <summary>
    /// Leaf that opens the settings window on a main tab and a sub-tab within it.
    /// </summary>
    public class SettingAppMenuItemVm : BaseAppMenuItemVm
    {
        readonly AppSettingTabs _mainTab;

        readonly int _childIndexTab;

        public SettingAppMenuItemVm(string header, AppSettingTabs mainTab, int childIndexTab = 0)
            : base(header)
        {
            _mainTab = mainTab;
            _childIndexTab = childIndexTab;
        }

        protected override bool CanExecuted()
        {
            return UserSecurityOperationsHelper.Availability.IsSettings;
        }

        protected override void Execute()
        {
            base.Execute();

            var operatorFacade = IoCServiceViewModels.Instance.Get<IOperatorFacade>();
            // The main tab is passed as its enum's integer value.
            operatorFacade.OpenSettingsWindow((int)_mainTab, _childIndexTab);
        }
    }

    /// <summary>
    /// Empty-header divider that is always added (CanAdd is true) and can never be executed.
    /// </summary>
    public class SeparatorAppMenuItemVm : BaseAppMenuItemVm
    {
        public SeparatorAppMenuItemVm()
            : base(string.Empty)
        {
        }

        protected override bool CanAdd()
        {
            return true;
        }

        protected override bool CanExecuted()
        {
            return false;
        }
    }
}
