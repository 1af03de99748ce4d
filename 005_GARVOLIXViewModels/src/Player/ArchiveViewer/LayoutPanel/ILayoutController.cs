using System;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel
{
    /// <summary>
    /// Grid of cells: applies layouts, places playlists into cells and tracks focus and sync.
    /// </summary>
    public interface ILayoutController:IBaseController, IMenuCommands, ICommandHandler
    {
        /// <summary>
        /// Ячейки, в которых идет воспроизведение
        /// </summary>
        AsyncObservableCollection<ICellController> ViewCellControllers { get; }

        /// <summary>
        /// Заранее известные и новюе раскладки от просмотра видеопотоков
        /// </summary>
        ObservableCollection<clGridScheme> GridSchemes { get; }

        /// <summary>
        /// Текущая раскладка (сетка)
        /// </summary>
        clGridScheme CurrentGridScheme { get; }

        /// <summary>
        /// Свернуть ячейку (выйти из полноэкранного режима)
        /// </summary>
        void MinimizeExpandedCell();

        /// <summary>
        /// Применить раскладку
        /// </summary>
        /// <param name="gridScheme"></param>
        void ApplyLayout( clGridScheme gridScheme );

        /// <summary>
        /// Опустить (указать) плейлист в конкретную ячейку
        /// </summary>
        /// <param name="playlist">Плейлист для опускания</param>
        /// <param name="cellNum">Опустить в конкретную ячейку, если не указано ( cellNum = -1 ), то опустить в первую пустую</param>
        /// <returns>true - опущено; false - нет места</returns>
        bool PlaceOnLayout( IPlaylist playlist, int cellNum = -1 );

        /// <summary>
        /// Raised when a cell gets focus.
        /// </summary>
        event EventHandler<CellFocusedEventArgs> OnCellFocused;

        /// <summary>
        /// Синхронный просмотр (стоит признак)?
        /// </summary>
        bool IsSynchEnabled { get; set; }

        /// <summary>
        /// Moves focus to the first cell that has a playlist attached.
        /// </summary>
        void FocusOnFirstAttachedCell();

        void DeselectAllCells();

        void ExpandCell(ICellController cellController);

        void CloseAll();

        /// <summary>
        /// Subscriptions for empty cells. Pair each subscribe with an unsubscribe so that handlers
        /// are not left attached to closed cells.
        /// </summary>
        void SubscribeEmptyCellEvents(ICellController cellController);

        void UnsubscribeEmptyCellEvents(ICellController cellController);
    }
}
