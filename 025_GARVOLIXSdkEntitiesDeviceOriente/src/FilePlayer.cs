/*
 * Base class for vendor players of recorded files. Subclasses implement the SDK calls for playing,
 * stopping and reading the duration. The base keeps the file name and derives the recording start
 * time from the timestamp embedded in that name.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    using System;
    using System.Text.RegularExpressions;

    public abstract class FilePlayer
    {
        #region Fields

        private readonly string _fileName;

        #endregion

        protected FilePlayer(string fileName)
        {
            _fileName = fileName;
        }

        #region Properties and indexers
        protected abstract SdkImplementor Imp { get; } 

        public string FileName
        {
            get
            {
                return _fileName;
            }
        }

        public abstract TimeSpan FileTimeSpan { get; }

        /// <summary>
        /// Looks for a yyyy-MM-dd-HH-mm-ss stamp in the name. For "ch1_2019-05-12-08-30-15.dav" the
        /// match is "2019-05-12-08-30-15", the date part "2019-05-12", the time part "08:30:15",
        /// and the two are parsed together. Day 30 is rejected for February, but day 29 is accepted
        /// in any year.
        /// </summary>
        internal DateTime StartTime
        {
            get
            {
                // The exception is created once and thrown by each failing step.
                var ex = new ArgumentException("не удалось извлечь дату-время");

                var time = Regex.Match(_fileName,
                    @"(19|20)\d\d-((0[1-9]|1[012])-(0[1-9]|[12]\d)|(0[13-9]|1[012])-30|(0[13578]|1[02])-31)" + "-" +
                    @"([0-1]\d|2[0-3])(-[0-5]\d){2}");
                if (!time.Success) throw ex;
                string timeVal = time.Value;

                var date = Regex.Match(timeVal,
                    @"(19|20)\d\d-((0[1-9]|1[012])-(0[1-9]|[12]\d)|(0[13-9]|1[012])-30|(0[13578]|1[02])-31)");
                if (!date.Success) throw ex;
                string dateVal = date.Value;

                // The $ anchor takes the last three dash-separated groups of the stamp as the
                // time.
                var sec = Regex.Match(timeVal, @"([0-1]\d|2[0-3])(-[0-5]\d){2}$");
                if (!sec.Success) throw ex;
                string secVal = sec.Value.Replace('-', ':');

                return DateTime.Parse(dateVal + " " + secVal);
            }
        }
        #endregion

        #region Methods

        public abstract void Play(IntPtr hWnd);

        public abstract void Play(IntPtr hWnd, DateTime startPlayTime);

        public abstract void Stop();

        #endregion
    }
}
