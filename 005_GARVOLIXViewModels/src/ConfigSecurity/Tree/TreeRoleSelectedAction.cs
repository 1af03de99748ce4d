/*
 * Tree view model that pairs itself with a SelectedActionModule through a TreeController and
 * passes true to the base constructor.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role;

namespace GARVOLIX.ViewModels.ConfigSecurity.Tree
{
    public class TreeRoleSelectedAction : TreeViewControlBaseVm
    {
        protected override TreeViewControl.TreeBuilding.ModuleBase Module
        {
            // Returns a new module instance on every read, so two reads never give the same
            // object.
            get { return new SelectedActionModule(); }
        }

        protected override ITreeController GetController()
        {
            return _controller ?? (_controller = new TreeController(this, Module));
        }

        public TreeRoleSelectedAction()
            : base(true)
        {
        }
    }
}
