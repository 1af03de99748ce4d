using System;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Класс для позивола показать MessageBox.
    /// </summary>
    public class MessageBoxEventArgs : EventArgs
    {
        /// <summary>
        /// Получить или установить текст сообщения.
        /// </summary>
        public string Message { get; private set; }
        
        /// <summary>
        /// Получить или установить заголовок окна сообщения.
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// Values are stored as given; null text or caption is passed on unchanged.
        /// </summary>
        public MessageBoxEventArgs(string message, string caption)
        {
            Message = message;
            Caption = caption;
        }
    }
}
