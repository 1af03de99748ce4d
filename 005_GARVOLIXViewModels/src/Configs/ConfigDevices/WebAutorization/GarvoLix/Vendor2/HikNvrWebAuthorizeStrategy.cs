/*
 * Logs into a device web page by loading a login script from ScriptPath and running it. On the
 * next completed page load, it calls the page's changeFrame function with "paramconfig.asp" and 4.
 * Authorize must call InitScript before RunAuthorization. The override of RunAuthorization shows
 * the browser, runs the base logic, and then attaches a one-shot LoadCompleted handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.GarvoLix.Vendor2
{


    class HikNvrWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public HikNvrWebAuthorizeStrategy(MarshalDevice device) : base(device)
        {
            // Built from Environment.CurrentDirectory, so the script location depends on the
            // process working directory, not on where the assembly lives.
            ScriptPath = Environment.CurrentDirectory +  "\\Configs\\ConfigDevices\\WebAutorization\\GarvoLix.Vendor2";
        }

        public override void Authorize(WebBrowser webBrowser)
        {
            InitScript("GarvoLix.Vendor2NvrLogin.js");

            RunAuthorization(webBrowser);
        }

        protected override void RunAuthorization(WebBrowser webBrowser)
        {
            
            webBrowser.Visibility = Visibility.Visible;

            base.RunAuthorization(webBrowser);

            // Attached only after the base run has returned, so the handler waits for a load that
            // completes after that point.
            webBrowser.LoadCompleted += OnLoadCompleted;
        }

        private void OnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs navigationEventArgs)
        {
            var webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                webBrowser.Visibility = Visibility.Visible;

                webBrowser.LoadCompleted -= OnLoadCompleted;

                // Lowercase changeFrame, unlike the IPC strategy's ChangeFrame, because page
                // script functions are looked up by their exact name.
                BeginTryDoAction(() =>  webBrowser.InvokeScript("changeFrame", new object[] { "paramconfig.asp", 4 }));

        }       
        }
    }
}
