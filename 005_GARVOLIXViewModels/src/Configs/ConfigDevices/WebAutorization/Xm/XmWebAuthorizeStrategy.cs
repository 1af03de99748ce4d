/*
 * Fills the fields with ids username and password, clicks loginBT, and makes the browser visible,
 * all inside one action passed to BeginTryDoAction. If that action fails, the self-removing
 * ActionFailed handler reveals the browser instead. No LoadCompleted handler is used, so the
 * browser is shown without waiting for the post-login page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using mshtml;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Xm
{
    class XmWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public XmWebAuthorizeStrategy(MarshalDevice device) : base(device)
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
            var htmlRoot = webBrowser.Document as HTMLDocument;
            BeginTryDoAction(
                () =>
                {
                    htmlRoot.getElementById("username").setAttribute("value", Device.Login);
                    htmlRoot.getElementById("password").setAttribute("value", Device.Password);
                    htmlRoot.getElementById("loginBT").click();

                    // Runs right after the click, before the resulting navigation completes. The
                    // dispatcher call keeps the change on the UI thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => webBrowser.Visibility = Visibility.Visible);
                });
        }
    }
}
