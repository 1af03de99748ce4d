using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;


namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
    /// <summary>
    /// Same module, but nodes come from the scenario without removed devices.
    /// </summary>
    public class ArchiveSystemWithoutRemovedDevicesModule : ArchiveSystemModule
    {
        /// <summary>
		/// Получить провайдер узлов
		/// </summary>
		/// <param name="tabGuid">UID закладки</param>
		/// <returns>Провайдер узлов</returns>
		public override INodeProvider GetNodeProvider(Guid tabGuid)
		{
            return new WithoutRemovedDevicesScenario();
		}
    }

}
