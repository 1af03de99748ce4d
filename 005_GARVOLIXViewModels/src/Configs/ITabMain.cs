using System;

namespace GARVOLIX.ViewModels.Configs
{
    /// <summary>
    /// Интерфейс главного таба
    /// </summary>
    public interface ITabMain
    {
        /// <summary>
        /// Выбранный индекс.
        /// </summary>
        int SelectedIndexTabItem { get; set; }

        /// <summary>
        /// Заголовок выбранной вкладки .
        /// </summary>
        string SelectedTabItemHeader { get; set; }

        /// <summary>
        /// Активация вкладки.
        /// </summary>
        /// <param name="index">Индех вкладки.</param>
        void Activate(int index);

        /// <summary>
        /// Сбрасывает активацию вкладки.
        /// </summary>
        void ResetActivate();

        /// <summary>
        /// Срабатывает при изменении заголовка выбранной вкладки.
        /// </summary>
        event EventHandler OnSelectedTabItemHeaderChanged;
    }
}
