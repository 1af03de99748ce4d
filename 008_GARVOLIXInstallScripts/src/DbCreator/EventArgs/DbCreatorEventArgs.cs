/*
 * These event payloads carry data from the database updater to its listeners. One carries the step
 * count and the current and target versions, the other names the version and script of a single
 * step. Values are fixed at construction.
 */
using System;

namespace GARVOLIX.InstallScripts.DbCreator.EventArgs
{
    public class DbCreatorInitializationEventArgs : System.EventArgs
    {
        /// <summary>
        /// MainViewModel uses this as the progress bar limit, and each next-script event then adds
        /// 1 toward it.
        /// </summary>
        public int Maximum { get; private set; }
        public string Version { get; private set; }
        public string VersionUpdate { get; private set; }

        public DbCreatorInitializationEventArgs(int maximum, string version, string versionUpdate)
        {
            Maximum = maximum;
            Version = version;
            VersionUpdate = versionUpdate;
        }
    }

    public class DbCreatorNextScriptEventArgs : System.EventArgs
    {
        public string Version { get; private set; }
        public string Script { get; private set; }
        public DbCreatorNextScriptEventArgs(string version, string script)
        {
            Version = version;
            Script = script;
        }
    }
}
