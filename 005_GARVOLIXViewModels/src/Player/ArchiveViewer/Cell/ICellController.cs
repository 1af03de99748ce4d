using System;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Player;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Cell
{
    /// <summary>
    /// One cell of the layout. It plays media, takes menu commands and accepts drops.
    /// </summary>
    public interface ICellController : IPlayer, IBaseController, IMenuCommands, ICommandHandler
    {
        /// <summary>
        /// The cell's position in the layout.
        /// </summary>
        int LayoutPosition { get; }

        event EventHandler OnSelectCell;

        /// <summary>
        /// Ячейка выделена?
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Событие о выделении ячейки
        /// </summary>
        void SelectCell();

        /// <summary>
        /// Ячейка развернута на весь экран?
        /// </summary>
        bool IsExpanded { get; }

        /// <summary>
        /// К ячейке добавлен плейлист?
        /// </summary>
        bool IsAttached { get; }

        /// <summary>
        /// Приклеплен плейлист
        /// </summary>
        /// <param name="playlist"></param>
        void AttachPlaylist( IPlaylist playlist );

        /// <summary>
        /// Прикрепленный плейлист
        /// </summary>
        IPlaylist AttachedPlaylist { get; }

        /// <summary>
        /// Returns the view that belongs to this cell.
        /// </summary>
        ICellView GetControllerView();

        /// <summary>
        /// Развернуть ячейку
        /// </summary>
        void Expand();

        /// <summary>
        /// Raised when the cell closes.
        /// </summary>
        event EventHandler OnClose;
        /// <summary>
        /// Закрыть ячейку(перд этим открепить плейлист)
        /// </summary>
        void Close();

        /// <summary>
        /// Сделать снапшот
        /// </summary>
        void Snapshot();
        
        /// <summary>
        /// Текущая скорость на ячейке
        /// </summary>
        double CurrentSpeed { get; }

        /// <summary>
        /// Сбросить каналы из меню DragDrop
        /// </summary>
        void DropChannels( IDataObject data );

        /// <summary>
        /// Проверка на DragDrop
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool CanDrop( IDataObject data );
    }
}
