using System;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Events
{
    /// <summary>
    /// Аргументы для события ShowMessageBoxEvent.
    /// </summary>
    public class ShowMessageBoxEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public ShowMessageBoxEventArgs(string message)
        {
            // Stored as given, without a null check; the private setter keeps it fixed after
            // construction.
            Message = message;
        }

        /// <summary>
        /// Сообщение.
        /// </summary>
        public string Message { get; private set; }

        #endregion
    }
}
