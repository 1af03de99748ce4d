/*
 * Registers the archive module's device and channel icons under their keys in the shared
 * TreeImageHolder when the starter fills the icon holder.
 */
#region using

using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Starter;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
    public class StarterHelper : StarterHelperBase
    {
        #region Methods
        protected override void FillTreeIconHolder()
        {
            TreeImageHolder.Instance.SetIcon("ArchiveSystemModule.IconDevice", ArchiveSystemResource.IconDevice);
            TreeImageHolder.Instance.SetIcon("ArchiveSystemModule.IconChannel", ArchiveSystemResource.IconChannel);
        }
        #endregion
    }
}
