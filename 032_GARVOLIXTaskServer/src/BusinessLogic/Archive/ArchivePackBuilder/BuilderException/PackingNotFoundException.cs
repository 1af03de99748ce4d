/*
 * Exception whose message falls back to a resource text when none is given; ArchivePackDirector
 * forwards it through OnError.
 */
using System;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException
{
    public class PackingNotFoundException : Exception
    {
        public PackingNotFoundException(string message = null)
            : base(message ?? Resource.PackingNotFoundException_NoFilesToExport){}
    }
}
