/*
 * Shows the perimeter configuration tree, driven by a ConfigPerimeterController rather than the
 * TreePerimeterController used by the other two trees here.
 */
using GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters
{
    public class TreeConfigPerimetersVm:TreeViewControlBaseVm
    {
        #region Fields

        private ITreeController _controller;

        #endregion Fields

        #region Instance Methods

        protected override ModuleBase Module
        {
            get { return new ConfigPerimetersModule (); }
        }

        protected override ITreeController GetController()
        {
            // Created on the first call and cached. Later calls return the same controller, built
            // with the ConfigPerimetersModule read at that time.
            return _controller ?? (_controller = new ConfigPerimeterController(this, Module));
        }

        #endregion Instance Methods

        public TreeConfigPerimetersVm() : base(true)
        {
        }

    }
}
