using System;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Вью интерфейс ячейки.
    /// </summary>
    public interface ICellView
    {
        /// <summary>
        /// Установить номер ячейки.
        /// </summary>
        /// <param name="num">Номер ячейки.</param>
        void SetCellNumber(int num);

        /// <summary>
        /// Установить имя ячейки.
        /// </summary>
        /// <param name="name">Имя ячейки.</param>
        void SetCellName(string name);

        /// <summary>
        /// Установить дату и время.
        /// </summary>
        /// <param name="dateTime">Дата и время.</param>
        void SetCellDateTime(DateTime dateTime);

        /// <summary>
        /// Установка пространственных соотношений сторон.
        /// </summary>
        /// <param name="isOriginal">Использовать оригинальные соотношения сторон.</param>
        void SetCellAspectRatio(bool isOriginal);


        /// <summary>
        /// Установка статуса ячейки.
        /// </summary>
        /// <param name="cellStatus">Статус ячейки.</param>
        void SetCellStatus(CellStatus cellStatus);

        /// <summary>
        /// Установка контрола плеера.
        /// </summary>
        /// <param name="player">Контрол плеера.</param>
        void SetPlayerControl(Control player);

        /// <summary>
        /// Установка состояния кнопки звука.
        /// </summary>
        /// <param name="isEnabled">Включить.</param>
        void SetSoundSwitch(bool isEnabled);

        /// <summary>
        /// Обновить фокус рамки ячейки.
        /// </summary>
        void UpdateCellFocus();

        /// <summary>
        /// Обновить стиль кнопки увеличения ячейки.
        /// </summary>
        void UpdateExpandButtonStyle();

        /// <summary>
        /// Показать лэйбл снэпшота.
        /// </summary>
        void ShowSnapshotLabel();
    }
}
