/*
 * Base for the configuration tab view models. Setting SelectedIndexTabItem runs the subclass's
 * SwitchTabPage, which can set SelectedTabItemHeader, as ConfigDevicesVm does. A changed header
 * raises OnSelectedTabItemHeaderChanged. Activate and ResetActivate both go through that index
 * setter.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs
{
    /// <summary>
    /// Вьюмодель вкладки на главной странице конфигурации.
    /// </summary>
    public abstract class TabMain : ViewModelBase, ITabMain
    {
        #region Fields

        private const int _initSelectedIndexTabItem = -1;
        /// <summary>
        /// Starts at the reset value of -1, so no tab counts as selected and Activate(0) on a new
        /// instance does run SwitchTabPage.
        /// </summary>
        private int _selectedIndexTabItem = -1;
        private string _selectedTabItemHeader;

        /// <summary>
        /// Переключить вкладку вьюмодели.
        /// </summary>
        protected abstract void SwitchTabPage(int index);

        #endregion

        #region ITabMain

        /// <summary>
        /// Выбранная вкладка в табимейн.
        /// </summary>
        public int SelectedIndexTabItem
        {
            get
            {
                return _selectedIndexTabItem;
            }
            set
            {
                // Selecting the index that is already selected does nothing: SwitchTabPage is not
                // run again and nothing is raised.
                if (_selectedIndexTabItem!= value)
                {
                    _selectedIndexTabItem = value;
                    SwitchTabPage(value);
                    
                    // The header is announced after SwitchTabPage, so bindings see any header the
                    // subclass set during the switch.
                    RaisePropertyChanged(() => SelectedIndexTabItem);
                    RaisePropertyChanged(() => SelectedTabItemHeader);
                }
            }
        }

        #endregion

        #region

        /// <summary>
        /// Заголовок выбраной вкладки.
        /// </summary>
        public string SelectedTabItemHeader
        {
            get
            {
                return _selectedTabItemHeader;
            }
            set
            {   
                if (_selectedTabItemHeader != value)
                {   
                
                    _selectedTabItemHeader = value;

                    RaisePropertyChanged(() => SelectedTabItemHeader);

                    // Raised only when the header value actually changes, after the property
                    // notification.
                    if (OnSelectedTabItemHeaderChanged != null)
                    {
                        OnSelectedTabItemHeaderChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Событие когда выбранная вкладка в главном окне изменилась.
        /// </summary>
        public event EventHandler OnSelectedTabItemHeaderChanged;

        #endregion

        /// <summary>
        /// Метод активации вкладки.
        /// </summary>
        public virtual void Activate(int index)
        {
            SelectedIndexTabItem = index;
        }

        /// <summary>
        /// Метод сброса активации вкладки
        /// </summary>
        public virtual void ResetActivate()
        {
            // After a reset, the next Activate with any index other than -1 runs SwitchTabPage
            // again. In ConfigDevicesVm, -1 matches no case, so nothing is loaded.
            SelectedIndexTabItem = _initSelectedIndexTabItem;
        }
    }
}
