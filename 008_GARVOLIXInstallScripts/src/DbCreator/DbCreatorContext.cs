/*
 * Updates the database by running the script folders newer than its current version. UpdateDb
 * first asks CheckCurrentVersionUpdateScripts for the folders to run, then raises OnInitialization
 * and hands the folders to InstallingVersion. InstallingVersion opens one connection and gives
 * each folder its own transaction and command, which InstallingFileScripts reuses for every script
 * of that folder. OnFinish is raised at the end of UpdateDb, also when there was nothing to run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

using GARVOLIX.InstallScripts.DbCreator.EventArgs;
using GARVOLIX.InstallScripts.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.InstallScripts.DbCreator
{
    /// <summary>
    /// Runs the script folders of Firebird/&lt;version&gt;/ from the database's current version on,
    /// one transaction per version folder: the folder's marker row first, then each script and
    /// the record of its name. A failing script rolls back its folder and stops the update.
    /// </summary>
    public class DbCreatorContext
    {
        private readonly IDbCreator _dbCreator;

        /// <summary>
        /// Carries the total script count, the current version and the target version, which is the
        /// last folder key.
        /// </summary>
        public event EventHandler<DbCreatorInitializationEventArgs> OnInitialization;
        /// <summary>
        /// Raised before each script runs, so a handler sees the script that is about to execute.
        /// </summary>
        public event EventHandler<DbCreatorNextScriptEventArgs> OnNextScript;
        public event EventHandler OnFinish;

        public DbCreatorContext(IDbCreator dbCreator)
        {
            _dbCreator = dbCreator;
        }

        /// <summary>
        /// True when the database answers and a script folder newer than its version stands beside
        /// the program; listExecute then holds the folders to run and version the database's
        /// current version.
        /// </summary>
        public bool CheckCurrentVersionUpdateScripts(out SortedList<string, IList<string>> listExecute, out string version)
        {
            // The out values must be set before the early returns; a failed connection hands back
            // an empty list and an empty version.
            listExecute = new SortedList<string, IList<string>>();
            version = string.Empty;
            if (!_dbCreator.TestConnection())
            {
                Logger.Write(Resource.ConnectionError);
                return false;
            }

            version = _dbCreator.GetCurrentVersion();
            listExecute = ScriptFilesManager.GetFirebirdScripts(version);
            // Only the greatest key is compared. For example, with version "3" and a single folder
            // "3", there is nothing newer and the method returns false.
            if (listExecute.Count == 0 || listExecute.Keys[listExecute.Count - 1] == version)
            {
                Logger.Write(Resource.InstallingVersionIsLatest);
                return false;
            }
            return true;
        }

        public void UpdateDb()
        {
            SortedList<string, IList<string>> listExecute;
            string version;
            if (CheckCurrentVersionUpdateScripts(out listExecute, out version))
            {
                // The total counts the scripts of all folders: two folders holding 2 and 3 scripts
                // give 5.
                Raise(OnInitialization, new DbCreatorInitializationEventArgs(listExecute.Values.Sum(scripts => scripts.Count),
                    version, listExecute.Keys[listExecute.Count - 1]));
                InstallingVersion(listExecute);
            }
            Raise(OnFinish, System.EventArgs.Empty);
        }

        private void InstallingVersion(SortedList<string, IList<string>> listExecute)
        {
            Logger.Write(Resource.InstallingVersionStart);
            // One connection serves all folders; only the transactions change between them.
            using (IDbConnection connection = _dbCreator.CreateConnection())
            {
                connection.Open();
                foreach (var versionScripts in listExecute)
                {
                    Logger.Write(Resource.TransactionStart);
                    using (IDbTransaction transaction = connection.BeginTransaction())
                    using (IDbCommand command = connection.CreateCommand())
                    {
                        // Binding the command to the transaction puts the marker row, the scripts
                        // and the name records all inside it.
                        command.Transaction = transaction;
                        try
                        {
                            int markerId;
                            // The marker row comes first because its id links each stored script
                            // name to this folder.
                            _dbCreator.SetVersionScript(command, versionScripts.Key, out markerId);
                            InstallingFileScripts(command, versionScripts.Key, versionScripts.Value, markerId);
                            transaction.Commit();
                            Logger.Write(Resource.TransactionEnd);
                        }
                        catch (Exception e)
                        {
                            Logger.Write(Resource.TransactionRollbackStart);
                            // Only this folder is undone; folders committed in earlier iterations
                            // stay applied.
                            transaction.Rollback();
                            Logger.Write(Resource.TransactionRollbackEnd);
                            Logger.Write(e.Message);
                            Logger.Write(e.StackTrace);
                            ShowError(e);
                            // Returning here skips the remaining folders and the end log line, so
                            // a newer folder never runs on top of a failed one.
                            return;
                        }
                    }
                }
            }
            Logger.Write(Resource.InstallingVersionEnd);
        }

        /// <summary>
        /// Apart from InstallingVersion, so that the update also runs where WPF is missing (Mono):
        /// PresentationFramework is loaded only when an error is shown.
        /// </summary>
        private static void ShowError(Exception e)
        {
            MessageBox.Show(string.Format(Resource.InstallingScriptError, e.Message), Resource.Title);
        }

        private void InstallingFileScripts(IDbCommand command, string version, IList<string> scripts, int markerId)
        {
            Logger.Write(Resource.InstallingFileScriptsStart);
            foreach (var script in scripts)
            {
                Raise(OnNextScript, new DbCreatorNextScriptEventArgs(version, script));
                _dbCreator.ExecuteScript(command, ScriptFilesManager.GetFileText(script));
                // The name is stored after its script in the same transaction, so a name is kept
                // only if the whole folder commits.
                _dbCreator.StoreScriptName(command, script, markerId);
            }
            Logger.Write(Resource.InstallingFileScriptsEnd);
        }

        private void Raise<T>(EventHandler<T> handler, T args) where T : System.EventArgs
        {
            // A handler is null when nobody subscribed, so the event is skipped.
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void Raise(EventHandler handler, System.EventArgs args)
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
