using System;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using mshtml;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Interfaces;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization
{
    /// <summary>
    /// Base of the vendor sign-in strategies for a device's web page: holds the device, runs page
    /// actions with retries (the page may not be ready yet) and injects a login script read from
    /// the strategy's script folder.
    /// </summary>
    public abstract class ScriptWebAuthorizeStrategy : IWebStrategy<WebBrowser>
    {
        /// <summary>
        /// How many times a page action is tried before ActionFailed is raised.
        /// </summary>
        private const int TryCount = 10;

        /// <summary>
        /// Pause between two tries, ms.
        /// </summary>
        private const int TryDelay = 500;

        /// <summary>
        /// Name of the function the login script declares; it is called with the login and the password.
        /// </summary>
        private const string LoginFunctionName = "login";

        protected ScriptWebAuthorizeStrategy(MarshalDevice device)
        {
            Device = device;
            ScriptPath = Environment.CurrentDirectory;
        }

        public MarshalDevice Device { get; private set; }

        /// <summary>
        /// Folder the login script is read from.
        /// </summary>
        protected string ScriptPath { get; set; }

        /// <summary>
        /// Text of the login script read by InitScript.
        /// </summary>
        protected string Script { get; private set; }

        public event EventHandler ActionFailed;

        public abstract void Authorize(WebBrowser webBrowser);

        /// <summary>
        /// Reads the login script with the file name from ScriptPath.
        /// </summary>
        protected void InitScript(string scriptName)
        {
            Script = File.ReadAllText(Path.Combine(ScriptPath, scriptName));
        }

        /// <summary>
        /// Injects the login script into the loaded page and calls its login function with the
        /// device's login and password (retried until the page is ready).
        /// </summary>
        protected virtual void RunAuthorization(WebBrowser webBrowser)
        {
            BeginTryDoAction(
                () =>
                {
                    var htmlRoot = webBrowser.Document as HTMLDocument;
                    AuthorizationStarategyHelper.InjectJs(htmlRoot, Script);
                    webBrowser.InvokeScript(LoginFunctionName, Device.Login, Device.Password);
                });
        }

        /// <summary>
        /// Runs the action on the UI thread from a background task, trying again after a pause while
        /// it throws; when every try failed, raises ActionFailed.
        /// </summary>
        protected void BeginTryDoAction(Action action)
        {
            System.Threading.Tasks.Task.Factory.StartNew(
                () =>
                {
                    for (var i = 0; i < TryCount; i++)
                    {
                        try
                        {
                            DispatcherHelper.CheckInvokeOnUI(action, false);
                            return;
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(TryDelay);
                        }
                    }

                    var handler = ActionFailed;
                    if (handler != null)
                        handler(this, EventArgs.Empty);
                });
        }
    }
}
