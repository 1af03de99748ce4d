using System.Data;

namespace GARVOLIX.InstallScripts.DbCreator
{
    /// <summary>
    /// The database side of an update: DbCreatorContext reads the current version through it and
    /// runs the script files of each version folder on its connection.
    /// </summary>
    public interface IDbCreator
    {
        string GetCurrentVersion();

        bool TestConnection();

        IDbConnection CreateConnection();

        void ExecuteScript(IDbCommand command, string text);

        void SetVersionScript(IDbCommand command, string version, out int recId);

        void StoreScriptName(IDbCommand command, string scriptFilePath, int markerId);
    }
}
