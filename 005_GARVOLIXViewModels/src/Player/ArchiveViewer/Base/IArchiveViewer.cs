using System.Collections.Generic;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Commands;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Base
{
    /// <summary>
    /// Archive viewer: receives dropped sources and holds the work interval.
    /// </summary>
    public interface IArchiveViewer : IArchiveViewerControlCommands, IPlayerCommands
    {
        /// <summary>
        /// Основная команда DragDrop (здесь и отображение и Справочные данные)
        /// </summary>
        /// <param name="nodes">Справочные данные</param>
        /// <param name="cellNumber">Ячейка, куда можно прикрепить</param>
        /// <param name="setLayoutTo1X">Если меняем источник, то чтобы вернуть раскладку</param>
        void Drop( IEnumerable<IViewerCommand> nodes, int cellNumber = -1, bool setLayoutTo1X = false );

        /// <summary>
        /// Проверка DragDrop на возможность
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="layoutPosition"></param>
        /// <returns></returns>
        bool CanDrop( IEnumerable<IViewerCommand> nodes, int layoutPosition = -1 );

        /// <summary>
        /// Time span the viewer works within.
        /// </summary>
        void SetWorkInterval( ITimeInterval workInterval);

        void Update();

        /// <summary>
        /// Binds the viewer to its view control.
        /// </summary>
        void AttachToControl(IArchiveViewerControl archiveViewerControl);

        void CloseAll();
    }
}
