/*
 * A serializable holder for a list of strings, exposed through the Files field.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Tasks.Export
{
    [Serializable]
    public class ExportServerResult
    {
        /// <summary>
        /// Readonly fixes only the reference; the constructor stores the caller's list as is, so
        /// its contents can still change.
        /// </summary>
        public readonly List<string> Files;

        public ExportServerResult( List<string> files )
        {
            Files = files;
        }
    }
}
