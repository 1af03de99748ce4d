/*
 * Starts the update tool. It names the log, builds the WPF application and asks a DbCreatorContext
 * over the Firebird creator whether update scripts are pending. Only then does it show MainWindow;
 * otherwise the process ends with exit code 0 before any window appears.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

using GARVOLIX.InstallScripts.DbCreator;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.InstallScripts
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        static void Main()
        {
            // The logger name is set first because constructing FirebirdDbCreator below already
            // writes the database path to the log.
            Logger.SetLoggerName("InstallScripts");
            var app = new App();
            app.InitializeComponent();

            #region Проверка необходимости обновления.
            System.Collections.Generic.SortedList<string, System.Collections.Generic.IList<string>> listExecute;
            string ver;
            IDbCreator firebirdDbCreator = new FirebirdDbCreator();
            var dbCreator = new DbCreatorContext(firebirdDbCreator);
            if (!dbCreator.CheckCurrentVersionUpdateScripts(out listExecute, out ver))
            {
                System.Environment.Exit(0);
            }
            #endregion

            app.Run(new MainWindow());
        }
    }
}
