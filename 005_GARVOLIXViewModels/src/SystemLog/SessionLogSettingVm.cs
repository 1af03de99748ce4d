/*
 * Extends the system log settings with an event-type filter tree and an Apply command that raises
 * OnApply. Initialization loads the base settings first, then builds the tree. SessionLogVm
 * handles OnApply by reinitializing and reloading its entries using the checked types.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using GARVOLIX.ViewModels.SystemLog.Helpers;

namespace GARVOLIX.ViewModels.SystemLog
{
    /// <summary>
    /// Session log setting's view model
    /// </summary>
    public class SessionLogSettingVm : SystemLogSettingVm, ISessionLogSettingVm
    {
        #region fields

        /// <summary>
        /// General type of events
        /// </summary>
        private List<ICheckableItemVm> _filterTree;

        /// <summary>
        /// Apply setting command
        /// </summary>
        private DelegateCommand _applyCommand;

        #endregion fields

        #region OnApply

        protected void ApplyInternal()
        {
            if (OnApply != null)
            {
                // No data is passed; handlers read FilterTree and NumberRecords from the sender
                // themselves.
                OnApply(this, EventArgs.Empty);
            }
        }

        #endregion OnApply

        #region public properties

        /// <summary>
        /// General type of events
        /// </summary>
        public List<ICheckableItemVm> FilterTree
        {
            get { return _filterTree; }
            private set
            {
                // Only the first tree is kept. Later Initialization calls build a new tree and
                // drop it, so the user's check states survive an Apply.
                if (_filterTree == null)
                {
                    _filterTree = value;
                    RaisePropertyChanged("FilterTree");
                }
            }
        }

        /// <summary>
        /// Apply setting command
        /// </summary>
        public DelegateCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyInternal, true)); }
        }

        #endregion public properties

        #region load data in thread

        /// <summary>
        /// Loading settings
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();
            // The server passed is null, and the resulting tree is stored only on the first call.
            FilterTree = FilterTreeHelper.Get(null);
        }

        #endregion load data in thread

        #region public events

        //OnApply settings
        public event EventHandler OnApply;

        #endregion public events
    }
}
