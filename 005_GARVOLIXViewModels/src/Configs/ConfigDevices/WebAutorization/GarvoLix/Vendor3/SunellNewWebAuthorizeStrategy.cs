/*
 * Logs into a device web page by loading a login script from ScriptPath and running it, with the
 * browser already made visible. On the next completed page load, it calls the page's changeUrl
 * function with "conf". The constructor sets the script folder, and Authorize loads the named
 * script before calling RunAuthorization. The override of RunAuthorization attaches a
 * LoadCompleted handler that removes itself after the first load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.GarvoLix.Vendor3
{


    class SunellNewWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public SunellNewWebAuthorizeStrategy(MarshalDevice device) : base(device)
        {
            // The path depends on the process working directory, because it is built from
            // Environment.CurrentDirectory.
            ScriptPath = Environment.CurrentDirectory + "\\Configs\\ConfigDevices\\WebAutorization\\GarvoLix.Vendor3";
        }

        public override void Authorize(WebBrowser webBrowser)
        {
            InitScript("GarvoLix.Vendor3NewLogin.js");

            RunAuthorization(webBrowser);
        }

        protected override void RunAuthorization(WebBrowser webBrowser)
        {
            webBrowser.Visibility = Visibility.Visible;

            base.RunAuthorization(webBrowser);

            webBrowser.LoadCompleted += OnLoadCompleted;
        }

        private void OnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                // Unsubscribing first means later page loads do not call changeUrl again.
                webBrowser.LoadCompleted -= OnLoadCompleted;

                // "conf" is the only argument passed to changeUrl.
                BeginTryDoAction(() =>  webBrowser.InvokeScript("changeUrl", "conf"));

                webBrowser.Visibility = Visibility.Visible;
            }
        }
    }
}
