using System;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel
{
    /// <summary>
    /// Player commands plus moving playback to a given time.
    /// </summary>
    public interface IArchiveViewerControlCommands : IPlayerCommands
    {
        /// <summary>
        /// Перейти на указанную позицию воспроизведения
        /// </summary>
        /// <param name="positionDateTime">Информация о перемещении на указанную позицию воспроизведения</param>
        void GoToPosition( DateTime positionDateTime );
   }
}
