/*
 * Holds one ffmpeg command line with its temp files, output file and nested child arguments. Most
 * constructors chain into the first one, which wraps a single temp file in a list and copies the
 * children in. The bool-only constructor builds an error marker and leaves Args, File and
 * TempFiles null.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{

    public class FFmpegArgument
    {
        #region Properties
        public string Args { get; set; }
        public List<string> TempFiles { get; private set; }
        public string File { get; private set; }
        public bool HasError { get; private set; }
        /// <summary>
        /// Returns the readonly backing list itself, so callers can add children even though the
        /// list cannot be replaced.
        /// </summary>
        public List<FFmpegArgument> Child { get { return _child; } }
        private readonly List<FFmpegArgument> _child = new List<FFmpegArgument>();
        public bool IsNeedExports { get; private set; }
        public Guid FileId { get; set; }
        #endregion

        #region Конструкторы
        public FFmpegArgument(string args, string tempFile, string file, List<FFmpegArgument> child)
        {
            Args = args;
            TempFiles = new List<string> { tempFile };
            File = file;
            // Children go into this object's own list, so later changes to the caller's list are
            // not seen, and a null leaves Child empty.
            if (child != null) Child.AddRange(child);
        }
        public FFmpegArgument(string args, string tempFile, string file, bool isNeedExports=false) : this(args, tempFile, file, (List<FFmpegArgument>)null)
        {
            IsNeedExports = isNeedExports; 
        }

        /// <summary>
        /// Passing an empty string as the temp file leaves TempFiles holding one empty entry.
        /// </summary>
        public FFmpegArgument(string args, string file) : this(args, "", file, (List<FFmpegArgument>)null)
        {

        }
        public FFmpegArgument(string args, List<string> tempFiles, string file, List<FFmpegArgument> child = null) : this(args, "", file, (List<FFmpegArgument>)null)
        {
            // Replaces the single empty entry set by the chained call with the caller's list,
            // keeping that list by reference.
            TempFiles = tempFiles;
            if (child != null) Child.AddRange(child);
        }

        public FFmpegArgument(bool hasError)
        {
            HasError = hasError;
        }

        #endregion
    }
}
