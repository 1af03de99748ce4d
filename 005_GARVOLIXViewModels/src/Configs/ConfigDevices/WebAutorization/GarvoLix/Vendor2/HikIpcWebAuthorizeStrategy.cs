/*
 * Logs into a device's web page by writing the device's login and password into the page, then
 * clicking its login button. When the next page load completes, it shows the browser and calls the
 * page's ChangeFrame script. Authorize attaches two handlers that each remove themselves once they
 * run. One is on ActionFailed and reveals the browser if the queued login action fails. The other
 * is OnLoadCompleted on the browser.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using mshtml;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.GarvoLix.Vendor2
{
    class HikIpcWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public HikIpcWebAuthorizeStrategy(MarshalDevice device) : base(device)
        {
            
        }

        public override void Authorize(WebBrowser webBrowser)
        {
            // Declared as null first so the lambda can refer to its own delegate and remove itself
            // from ActionFailed.
            EventHandler browserVisible = null;
            browserVisible = (obj, evntArgs) =>
            {
                ActionFailed -= browserVisible;

                // Goes through DispatcherHelper so the WPF control is changed on the UI thread,
                // whichever thread raised ActionFailed.
                DispatcherHelper.CheckBeginInvokeOnUI(() => webBrowser.Visibility = Visibility.Visible);
            };
            ActionFailed += browserVisible;
            var htmlRoot = webBrowser.Document as HTMLDocument;
            // Attached before the login click so that the page load following the click reaches
            // OnLoadCompleted.
            webBrowser.LoadCompleted += OnLoadCompleted;
            BeginTryDoAction(
                () =>
                {
                    htmlRoot.getElementById("UserName").setAttribute("value", Device.Login);
                    htmlRoot.getElementById("Password").setAttribute("value", Device.Password);

                    // Takes the first element with class "loginbtn". If there is none, indexing
                    // the empty array throws inside the action given to BeginTryDoAction.
                    var button = AuthorizationStarategyHelper.ElementsByClass(htmlRoot, "loginbtn").ToArray()[0];

                    button.click();
                });
        }

        private void OnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var webBrowser = sender as WebBrowser;

            if (webBrowser != null)
            {
                // Removed first, so later navigations inside the device page do not repeat the
                // frame switch.
                webBrowser.LoadCompleted -= OnLoadCompleted;

                webBrowser.Visibility = Visibility.Visible;

                // Passes "paramconfig.asp" and 4 as the two arguments of the page's ChangeFrame
                // function.
                BeginTryDoAction(() => webBrowser.InvokeScript("ChangeFrame", new object[] { "paramconfig.asp", 4 }));
            }
        }        
    }
}
