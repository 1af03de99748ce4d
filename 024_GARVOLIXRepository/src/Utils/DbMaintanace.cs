/*
 * Runs a Firebird sweep of the application's database on a background task and logs its start,
 * each line of service output and its finish.
 */
using System.Threading.Tasks;
using FirebirdSql.Data.Services;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Repository.Utils
{
  public class DbMaintanace
  {
    public void StartDbSweep()
    {
      // The connection string is read on the calling thread from a short-lived context, so the
      // task needs only the string, and StartDbSweep returns without waiting for the sweep to
      // finish.
      string connStr = GetConnStr();
      System.Threading.Tasks.Task.Factory.StartNew(() =>
      {
        var dbValidation = new FbValidation(connStr)
        {
          Options = FbValidationFlags.SweepDatabase
        };
        dbValidation.ServiceOutput += FbServiceOutputHandler;
        Logger.Debug("Starting database sweep...");
        dbValidation.Execute();
        Logger.Debug("Database sweep finished.");
        dbValidation.ServiceOutput -= FbServiceOutputHandler;
      });
    }


    private static string GetConnStr()
    {
      using (var context = GarvolixVmsManager.Get)
      {
        return context.Database.Connection.ConnectionString;
      }
    }
    
    private void FbServiceOutputHandler(object sender, ServiceOutputEventArgs e)
    {
      Logger.Debug("FbService output: {0}", e.Message);
    }
  }
}
