/*
 * Registers this module's channel and record-type icons in the shared TreeImageHolder, taking the
 * images from the ArchiveSystemTime resources.
 */
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Starter;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System.Windows;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime
{
    public class StarterHelper : StarterHelperBase
    {
        protected override void FillTreeIconHolder()
        {
            // After this runs, node data returning these two keys resolves to the registered
            // images; the per-event time icons are not registered here.
            TreeImageHolder.Instance.SetIcon(DriversDeviceTimeModule.Icons.IconChannel, ArchiveSystemTime.ArchiveSystemTimeResource.IconChannel);
            TreeImageHolder.Instance.SetIcon(DriversDeviceTimeModule.Icons.IconRecordType, ArchiveSystemTime.ArchiveSystemTimeResource.IconRecordType);
        }
    }
}
