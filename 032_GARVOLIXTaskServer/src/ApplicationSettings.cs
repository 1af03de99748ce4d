/*
 * Holds fixed settings: an export file mask read lazily from server node parameters, and a
 * time-of-day window from midnight to 23:59:59.999.
 */
using System;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer
{
    public static class ApplicationSettings
    {
        private static string _exportFileMask;
        public static String ExportFileMask
        {
            get
            {
                // A null or empty value is reread on every access, so only a non-empty extension
                // stays cached.
                if (String.IsNullOrEmpty(_exportFileMask))
                {
                    _exportFileMask = ServerNodeParameters.Instance.CommonParameters.ExportFileExtension;
                }
                return _exportFileMask;
            }
        }

        public static TimeSpan TimeStart
        {
            get { return new TimeSpan(0, 0, 0); }
        }

        public static TimeSpan TimeEnd
        {
            get { return new TimeSpan(0, 23, 59, 59,999); }
        }

    }
}
