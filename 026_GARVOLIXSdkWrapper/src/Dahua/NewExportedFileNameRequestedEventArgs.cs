using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Asks for the name of the next part file when an AVI conversion (<see cref="FAviConvertCallback"/>)
    /// starts a new part; an empty <see cref="NewFileName"/> keeps the default part naming.
    /// </summary>
    public class NewExportedFileNameRequestedEventArgs : EventArgs
    {
        public NewExportedFileNameRequestedEventArgs(MediaChangeType mediaChangeType)
        {
            MediaChangeType = mediaChangeType;
        }

        /// <summary>
        /// Why the conversion starts a new part.
        /// </summary>
        public MediaChangeType MediaChangeType { get; }

        /// <summary>
        /// Name for the new part, set by a handler.
        /// </summary>
        public string NewFileName { get; set; }
    }
}
