/*
 * Adds nothing to the archive BasicScenario: it reuses that class's node lookups, node factories
 * and ID unchanged, and serves as the base of AlarmNumberScenario.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
    public class WithoutRemovedDevicesScenario : BasicScenario
    {}
}
