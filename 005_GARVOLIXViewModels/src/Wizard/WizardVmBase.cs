/*
 * Generic wizard navigation over a page list supplied by a step context. Whenever the context
 * switches strategy, Pages is refilled with that strategy's pages. The Previous and Next commands
 * move CurrentPage by asking the context for the page at the neighbouring index, and Next on the
 * last page closes the dialog as OK. A derived class sets the first page through the protected
 * CurrentPage setter and may override the command hooks.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy;


namespace GARVOLIX.ViewModels.Wizard
{
    public abstract class WizardVmBase<T, P, S> : DialogViewModelBase, IWizardVmBase
        where T : IWizardObject
        where P : IWizardPageVmBase
        where S : IWizardStepStrategy<T,P>
    {
        /// <summary>
        /// Shared with derived classes. Its OnChangeStrategy event is the route by which this class
        /// refills Pages.
        /// </summary>
        protected readonly IWizardStepContext<T,P,S> _context;

        private ObservableCollection<IWizardPageVmBase> _pages = new ObservableCollection<IWizardPageVmBase>();
        private IWizardPageVmBase _currentPage;

        private DelegateCommand _previousCommand;
        private DelegateCommand _nextCommand;

        protected WizardVmBase(IWizardStepContext<T, P, S> context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            _context = context;
            _context.OnChangeStrategy += Context_OnChangeStrategy;
        }

        private void Context_OnChangeStrategy(object sender, ChangeStrategyEventArgs<T, P> e)
        {
            ContextOnChangeStrategy(e);
        }

        public ObservableCollection<IWizardPageVmBase> Pages
        {
            get { return _pages; }
            protected set { _pages = value; }
        }

        public IWizardPageVmBase CurrentPage
        {
            get { return _currentPage; }
            // Clears IsCurrentPage on the old page and sets it on the new one; assigning the same
            // page does nothing. IsOnLastPage is re-announced because it depends on the current
            // page.
            protected set
            {
                if (value == _currentPage)
                {
                    return;
                }

                if (_currentPage != null)
                {
                    _currentPage.IsCurrentPage = false;
                }

                _currentPage = value;

                if (_currentPage != null)
                {
                    _currentPage.IsCurrentPage = true;
                }

                RaisePropertyChangedCurrentPage();

                RaisePropertyChangedIsOnLastPage();
            }
        }

        /// <summary>
        /// Also -1 when the current page is not in Pages, since IndexOf returns -1.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                if (CurrentPage == null)
                {
                    return -1;
                }

                return Pages.IndexOf(CurrentPage);
            }
        }

        /// <summary>
        /// With no current page and an empty list both sides are -1, so this is true. A null list
        /// also counts as the last page.
        /// </summary>
        public bool IsOnLastPage
        {
            get
            {
                if (Pages == null)
                {
                    return true;
                }

                return CurrentPageIndex == (Pages.Count - 1);
            }
        }

        #region Commands
        
        /// <summary>
        /// Created on first read and bound to the protected hooks for execute and can-execute.
        /// </summary>
        public DelegateCommand PreviousCommand
        {
            get { return _previousCommand ?? (_previousCommand = new DelegateCommand(PreviousCommandInternal, CanPreviousCommandInternal)); }
        }

        public DelegateCommand NextCommand
        {
            get { return _nextCommand ?? (_nextCommand = new DelegateCommand(NextCommandInternal, CanNextCommandInternal)); }
        }
        
        #endregion

        protected virtual bool CanPreviousCommandInternal()
        {
            // Enabled from the second page on, as index 0 has no predecessor.
            return 0 < CurrentPageIndex;
        }

        protected virtual void PreviousCommandInternal()
        {
            CurrentPage = _context.Previos(CurrentPageIndex - 1);
        }

        protected virtual bool CanNextCommandInternal()
        {
            return CurrentPage != null && CurrentPage.IsValid();
        }

        protected virtual void NextCommandInternal()
        {
            // Changes are applied before CanNextPage is asked, so a page that blocks moving on has
            // still applied its input.
            CurrentPage.ApplyChanges();

            if (!CurrentPage.CanNextPage())
            {
                return;
            }

            if (CurrentPageIndex < (Pages.Count - 1))
            {
                CurrentPage = _context.Next(CurrentPageIndex + 1);
            }
            else
            {
                // Reached only on the last page, where Next acts as finish and closes with an OK
                // result.
                RaiseCloseWindow(true);
            }
        }

        protected virtual void ContextOnChangeStrategy(ChangeStrategyEventArgs<T, P> e)
        {
            // The existing collection is cleared and refilled rather than replaced, so views bound
            // to Pages see the new pages. CurrentPage is left as it was.
            Pages.Clear();
            foreach (var page in e.Strategy.Pages)
            {
                Pages.Add(page);
            }
        }

        private void RaisePropertyChangedIsOnLastPage()
        {
            RaisePropertyChanged("IsOnLastPage");
        }

        private void RaisePropertyChangedCurrentPage()
        {
            RaisePropertyChanged("CurrentPage");
        }
    }
}
