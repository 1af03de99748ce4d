/*
 * Signs in to a device's web page by running a login script from a fixed folder. It then makes the
 * browser visible either when the script reports failure or when the first page load completes.
 * Authorize sets up both one-shot handlers around the script run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.GarvoLix.Vendor1
{
    /// <summary>
    /// Signs in to the device's web page by running the vendor's login script from the application
    /// folder; shows the browser once the script ran or failed.
    /// </summary>
    class DahuaWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public DahuaWebAuthorizeStrategy(MarshalDevice device) : base(device)
        {
            // The folder is built from the process's current working directory at construction
            // time, not from the program's own location.
            ScriptPath = Environment.CurrentDirectory + "\\Configs\\ConfigDevices\\WebAutorization\\GarvoLix.Vendor1";
        }

        public override void Authorize(WebBrowser webBrowser)
        {
            // The variable is declared as null first so the lambda can refer to itself and
            // unsubscribe on its first call, which makes it a one-shot handler.
            EventHandler browserVisible = null;
            browserVisible = (obj, evntArgs) =>
            {
                ActionFailed -= browserVisible;

                // The visibility change is posted to the UI thread, so it works whichever thread
                // raises ActionFailed.
                DispatcherHelper.CheckBeginInvokeOnUI(() => webBrowser.Visibility = Visibility.Visible);
            };
            ActionFailed += browserVisible;

            InitScript("GarvoLix.Vendor1Login.js");

            RunAuthorization(webBrowser);

            // Subscribed after the script run starts. OnLoadCompleted unsubscribes itself, so only
            // the first completed load shows the browser.
            webBrowser.LoadCompleted += OnLoadCompleted;
        }

        private void OnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                webBrowser.LoadCompleted -= OnLoadCompleted;

                webBrowser.Visibility = Visibility.Visible;
            }
        }
    }
}
