/*
 * Gives a playlist time window around a play position, from 10 minutes before to 20 minutes after
 * CurrentPosition, so 12:00 yields 11:50–12:20.
 */
namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Helpers
{
    using System;

    internal class PlayListWindowHelper
    {
        public DateTime CurrentPosition { get; set; }

        public DateTime Start
        {
            get
            {
                // MinValue stands for no position. Returning MinValue avoids AddMinutes(-10),
                // which would go below the DateTime range and throw.
                if (this.CurrentPosition == DateTime.MinValue)
                {
                    return DateTime.MinValue;
                }

                return this.CurrentPosition.AddMinutes(-10);
            }
        }

        public DateTime End
        {
            get
            {
                if (this.CurrentPosition == DateTime.MinValue)
                {
                    return DateTime.MinValue;
                }

                return this.CurrentPosition.AddMinutes(20);
            }
        }

        public PlayListWindowHelper(DateTime currentPlayPosition)
        {
            this.CurrentPosition = currentPlayPosition;
        }

        /// <summary>
        /// Leaves CurrentPosition at MinValue, so Start and End return MinValue until a position is
        /// set.
        /// </summary>
        public PlayListWindowHelper()
        {
        }
    }
}
