/*
 * Writes the device's credentials into the fields named UserName and Password, then clicks the
 * element with id ATButton_login. All of this runs directly inside Authorize rather than through
 * BeginTryDoAction. The browser is revealed either by the one-shot OnLoadCompleted handler after
 * the click's navigation finishes, or by the self-removing ActionFailed handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using mshtml;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.GarvoLix.Vendor3
{
    class SunellOldWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public SunellOldWebAuthorizeStrategy(MarshalDevice device) : base(device)
        {

        }

        public override void Authorize(WebBrowser webBrowser)
        {          
            EventHandler browserVisible = null;
            browserVisible = (obj, evntArgs) =>
            {
                ActionFailed -= browserVisible;

                DispatcherHelper.CheckBeginInvokeOnUI(() => webBrowser.Visibility = Visibility.Visible);
            };
            ActionFailed += browserVisible;

            // Everything below runs synchronously. If Document is not an HTMLDocument or an
            // element is missing, the resulting exception leaves Authorize to its caller.
            var htmlRoot = webBrowser.Document as HTMLDocument;
            webBrowser.LoadCompleted += OnLoadCompleted;

            var loginButton = htmlRoot.getElementById("ATButton_login");
            // getElementsByName can match several elements, and item(0) takes the first. The
            // result is held as dynamic so that setAttribute is bound at run time on the COM
            // element.
            dynamic result = htmlRoot.getElementsByName("UserName").item(0);
            result.setAttribute("value", Device.Login);
            dynamic result1 = htmlRoot.getElementsByName("Password").item(0);
            result1.setAttribute("value", Device.Password);
            // The click starts the navigation whose completion reaches OnLoadCompleted, which was
            // attached above before any field was touched.
            loginButton.click();
        }

        private void OnLoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs navigationEventArgs)
        {
            var webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                // Removed on the first load, so later navigations leave the handler list
                // unchanged.
                webBrowser.LoadCompleted -= OnLoadCompleted;

                webBrowser.Visibility = Visibility.Visible;
            }
        }
    }
}
