/*
 * Code-behind that hosts a filter view model and shows a channels dialog whenever that view model
 * raises OnOpen. The constructor hooks Loaded and DataContextChanged. Loaded remembers the parent
 * window and listens for its Closed event, and DataContextChanged subscribes to OnOpen on the new
 * view model. On each OnOpen the dialog is created once, reused and re-centred on its owner. When
 * the parent window closes, the control unsubscribes, closes the view model and drops the dialog.
 * GetControl and DataContextControl expose the control and its DataContext through IFilterControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.FilterControl
{
    /// <summary>
    /// Интерфейс контрола фильтрации по описанию ЦУС
    /// </summary>
    public partial class FilterControl : IFilterControl, GARVOLIX.Controls.TabControl.Tabs.ITabCustomControl
    {
        #region Поля

        /// <summary>
        /// Окно отображения каналов
        /// </summary>
        private ChannelsDialog.ChannelsDialogWindow _window;

        /// <summary>
        /// Ссылка на родительское окно
        /// </summary>
        private Window _parentWindow;

        #endregion // Поля

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public FilterControl()
        {
            InitializeComponent();

            Loaded += FilterControl_Loaded;
            DataContextChanged += FilterControl_DataContextChanged;
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// Обработчик события загрузки контрола
        private void FilterControl_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null if the control is not hosted in a window. In that case Closed
            // is not hooked, and the dialog owner falls back to the application's main window.
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null)
            {
                _parentWindow.Closed += FilterControl_OnClosed;
            }
        }

        /// <summary>
        /// Обработчик изменения свойства DataContext. Добавляет реакцию
        /// на событие вьюмодели.
        /// </summary>
        private void FilterControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the incoming DataContext. Null, or any object that does not implement
            // IFilterVm, is ignored.
            var fltrVmOld = e.NewValue as GARVOLIX.ViewModels.FilterControl.IFilterVm;
            if (fltrVmOld != null)
            {
                fltrVmOld.OnOpen += vm_OnOpen;
            }
        }

        /// <summary>
        /// Обработчик события закрытия контрола
        /// </summary>
        private void FilterControl_OnClosed(object sender, System.EventArgs eventArgs)
        {
            var vm = this.DataContext as GARVOLIX.ViewModels.FilterControl.IFilterVm;
            if (vm == null)
                return;
            
            // Unsubscribing first means an OnOpen raised during or after Close no longer reaches
            // this control.
            vm.OnOpen -= vm_OnOpen;
            vm.Close();

            // _parentWindow is non-null here, because this handler is attached only when it was
            // found.
            _parentWindow.Closed -= FilterControl_OnClosed;

            if (_window != null)
            {
                // Clearing the DataContext detaches the dialog from the window view model. The
                // next OnOpen will build a new dialog.
                _window.DataContext = null;
                _window = null;
            }
        }

        #endregion // Обработчики событий

        #region Обработчики событий ВМ

        /// <summary>
        /// Обработчик события OnOpen вьюмодели
        /// </summary>        
        private void vm_OnOpen(object sender, GARVOLIX.ViewModels.FilterControl.EventArgs.OpenChannelDialogEventArgs e)
        {
            // The dialog is built only on the first open. Later opens reuse it with the
            // DataContext it already has, so e.WindowVm is read only at creation.
            if (_window == null)
            {
                _window = new GARVOLIX.Controls.ChannelsDialog.ChannelsDialogWindow()
                {
                    DataContext = e.WindowVm,
                    Owner = _parentWindow ?? Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
            }

            var owner = _window.Owner;
            if (owner != null)
            {
                // Centring is recomputed on every open from the owner's current position. For
                // example, owner Top 100, Height 800 and dialog Height 400 give Top = 100 + (800 −
                // 400) / 2 = 300.
                _window.Top = owner.Top + (owner.Height - _window.Height) / 2;
                _window.Left = owner.Left + (owner.Width - _window.Width) / 2;
            }

            // ShowDialog blocks until the dialog is closed.
            _window.ShowDialog();
        }

        #endregion // Обработчики событий ВМ
        
        #region Реализация IFilterControl

        /// <summary>
        /// Возвращает текущий контрол
        /// </summary>
        public System.Windows.Controls.Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// Свойство, представляющее DataContext контрола
        /// </summary>
        public object DataContextControl
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion
    }
}
