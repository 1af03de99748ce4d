using System.Windows;
using System.Windows.Controls;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Onvif
{
    /// <summary>
    /// ONVIF devices have no common login page: the browser is shown at once and the user signs in
    /// by hand.
    /// </summary>
    class OnvifWebAuthorizeStrategy : ScriptWebAuthorizeStrategy
    {
        public OnvifWebAuthorizeStrategy(MarshalDevice device) : base(device)
        {
        }

        public override void Authorize(WebBrowser webBrowser)
        {
            webBrowser.Visibility = Visibility.Visible;
        }
    }
}
