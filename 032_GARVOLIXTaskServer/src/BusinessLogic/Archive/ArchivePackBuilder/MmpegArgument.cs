using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    /// Прокси команд для mmpeg.
    /// </summary>
    public class MmpegArgument
    {
        /// <summary>
        /// Параметры запуска mmpeg.
        /// </summary>
        public string Args { get; private set; }

        /// <summary>
        /// Временный файл mmpeg для этой команды.
        /// </summary>
        public string TempFile { get; private set; }

        /// <summary>
        /// Выходной файл.
        /// </summary>
        public string File { get; private set; }        

        /// <summary>
        /// Set only by the bool constructor, which leaves Args, TempFile and File null and Child
        /// empty.
        /// </summary>
        public bool HasError { get; private set; }

        private readonly List<MmpegArgument> _child = new List<MmpegArgument>();
        /// <summary>
        /// Returns the internal list itself, so callers can add children after construction.
        /// </summary>
        public List<MmpegArgument> Child
        {
            get
            {
                return _child;
            }
        }

        /// <summary>
        /// Требуется ли вырезать из клипов интервалы.
        /// </summary>
        public bool IsNeedExports { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MmpegArgument(string args, string tempFile, string file, List<MmpegArgument> child)
        {
            Args = args;
            TempFile = tempFile;
            File = file;
            // A null child list leaves Child empty; otherwise the items are copied into this
            // object's own list.
            if (child != null)
            {
                _child.AddRange(child);
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MmpegArgument(string args, string tempFile, string file, bool isNeedExports = false) : this(args, tempFile, file, null)
        {            
            // Only this constructor sets it; the child-list constructor always leaves it false.
            IsNeedExports = isNeedExports;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MmpegArgument(string args, string file) : this(args, "", file)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MmpegArgument(bool hasError)
        {
            HasError = hasError;
        }
    }
}
