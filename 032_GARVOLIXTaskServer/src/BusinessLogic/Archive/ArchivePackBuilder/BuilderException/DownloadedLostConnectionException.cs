/*
 * Exception with a fixed resource message, which ArchivePackDirector catches and forwards through
 * OnError.
 */
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException
{
    public class DownloadedLostConnectionException : Exception
    {
        public DownloadedLostConnectionException() : base(TaskServerResources.DownloadedLostConnectionException_Message) { }
    }
}
