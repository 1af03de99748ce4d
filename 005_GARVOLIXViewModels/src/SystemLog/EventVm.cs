/*
 * Base class for tri-state checkable nodes in an event-type tree, where null means the children
 * are mixed. Setting IsChecked pushes a definite value down through the children, then each parent
 * recomputes its own state from its children, up to the root.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.ViewModels.SystemLog
{
    public abstract class EventVm : ViewModelBase, ICheckableItemVm
    {
        private bool? _isChecked = false;
        private List<ICheckableItemVm> _children = new List<ICheckableItemVm>();
        private ICheckableItemVm _parent;

        #region Properties

        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public ICheckableItemVm Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                SetIsChecked(value, updateChildren: true, updateParent: true);
            }
        }

        public List<ICheckableItemVm> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        #endregion

        public void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // Returning early on an unchanged value stops the recursion between parents and
            // children and avoids redundant change notifications.
            if (value == _isChecked)
                return;

            _isChecked = value;

            // Children get updateParent false so they don't re-verify this node once per child. A
            // null value isn't pushed down.
            if (updateChildren && _isChecked.HasValue)
                Children.ForEach(c => c.SetIsChecked(_isChecked, true, false));

            if (updateParent && _parent != null)
                _parent.VerifyCheckState();

            RaisePropertyChanged("IsChecked");
        }

        public void VerifyCheckState()
        {
            // With children true,true the result is true. With true,false it becomes null at the
            // second child. With no children it stays null.
            bool? state = null;

            for (int i = 0; i < Children.Count(); ++i)
            {
                var current = Children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }

            SetIsChecked(state, false, true);
        }
    }
}
