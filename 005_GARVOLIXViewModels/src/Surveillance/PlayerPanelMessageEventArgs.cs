using System;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Immutable payload for a player-panel message; properties are set only by the constructor.
    /// </summary>
    public class PlayerPanelMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Получить или установить сообщение.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Получить или установить признак отображения панели плейера.
        /// </summary>
        public bool ShowPanels { get; private set; }

        /// <summary>
        /// With no arguments the message is null and the player panels are shown.
        /// </summary>
        public PlayerPanelMessageEventArgs(string message = null, bool showPanels = true)
        {
            Message = message;
            ShowPanels = showPanels;
        }
    }
}
