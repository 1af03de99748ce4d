/*
 * Keeps a process-wide registry of exported file paths, each paired with a timer that deletes the
 * file and drops the entry when it fires. Register starts the timer, and Unregister performs the
 * same removal at once.
 */
using System;
using System.IO;
using GARVOLIX.Utils.Generics;
using GARVOLIX.Utils.Logger;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.IntegrationSupport.Holders
{
    public class ExportedFileHolder : GenericSimpleHolder<string, TimerAction>
    {

        #region Properties

        public static ExportedFileHolder Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        #endregion Properties

        #region Constructors

        ExportedFileHolder()
            : base(false)
        {
        }

        #endregion Constructors

        #region Methods

        public void Register(string filePath)
        {
            // 60 * 60 = 3600 is the interval passed to TimerAction; its callback removes this path
            // through UnregisterInternal.
            var timerAction = new TimerAction(60 * 60, () => UnregisterInternal(filePath), false);
            SetValue(filePath, timerAction);
            timerAction.Start();
            Logger.Debug(string.Format(Resource.ExportedFileHolder_FileWasAddedToVault, filePath));
        }

        public void Unregister(string filePath)
        {
            UnregisterInternal(filePath);
        }

        /// <summary>
        /// The finally block disposes the timer and removes the entry even when File.Delete throws,
        /// though the exception still propagates to the caller.
        /// </summary>
        void UnregisterInternal(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            finally
            {
                GetValue(filePath).Dispose();
                Remove(filePath);
                Logger.Debug(string.Format(Resource.ExportedFileHolder_FileRemovedFromStorage, filePath));
            }
        }
        #endregion Methods

        #region Fields

        private readonly static Lazy<ExportedFileHolder> _instance = new Lazy<ExportedFileHolder>(() => new ExportedFileHolder());

        #endregion Fields
    }
}
