/*
 * Tree view model for the records-by-channel tree, connecting DriversDeviceTimeModule to a
 * standard TreeController.
 */
using System.Windows;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime
{
    public class TreePerimeterRecordsVm : TreeViewControlBaseVm
    {
        private ITreeController _controller;

        public TreePerimeterRecordsVm()
            : base(true)
        {

        }

        protected override ModuleBase Module
        {
            // Each read builds a new module instance.
            get { return new DriversDeviceTimeModule(); }
        }

        #region Контроллер

        /// <summary>
        /// Создает обработчик View
        /// </summary>
        protected override ITreeController GetController()
        {
            // The controller is created on first request and cached, so it keeps the module
            // instance it was built with.
            return _controller ?? (_controller = new TreeController(this, this.Module));
        }

        #endregion Контроллер
    }
}
