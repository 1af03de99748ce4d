using System;
using System.ComponentModel;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Controls;
using System.Windows.Navigation;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Interfaces;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization
{
    public class WebConfigVm : ViewModelBase, IWebConfigVm
    {
        private readonly MarshalDevice _device;
        private Uri _sourceUri;

        public WebConfigVm(MarshalDevice device)
        {
            _device = device;
            // With a null device, Device and SourceUri stay null and no change handler is
            // attached.
            if (device != null)
            {
                Device = new clDevice(device);
                SourceUri = new Uri(String.Format("http://{0}:{1}", device.Ip, device.HttpPort));
                Device.PropertyChanged += DeviceOnPropertyChanged;
            }
        }

        #region Properties

        public clDevice Device { get; private set; }
        public Uri SourceUri
        {
            get { return _sourceUri; }
            set
            {
                _sourceUri = value;
                RaisePropertyChanged("SourceUri");
            }
        }

        #endregion

        #region Implementation of IWebConfigVm

        public void Authorization(WebBrowser webBrowser)
        {
            // Silencing happens before the strategy navigates, and the Navigating handler repeats
            // it ahead of each new page.
            SuppressScriptErrors(webBrowser, true);
            webBrowser.Navigating += WebBrowserOnNavigating;
            var strategy = AuthorizationStarategyHelper.CreateStrategy(_device);
            strategy.Authorize(webBrowser);
        }

        public void SuppressScriptErrors(WebBrowser webBrowser, bool hide)
        {
            // Reaches the WPF control's private ActiveX browser field by reflection and sets its
            // Silent property by late binding. If the field is absent or not yet created, the
            // method returns without changing anything.
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2",
                                                                    BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;
            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            if (objComWebBrowser == null)
                return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null,
                                                    objComWebBrowser, new object[] { hide });
        }

        #endregion

        #region events handlers

        private void DeviceOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            SourceUri = new Uri(String.Format("http://{0}:{1}", Device.Ip, Device.HttpPort));
        }

        private void WebBrowserOnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            SuppressScriptErrors(sender as WebBrowser, true);
        }

        #endregion
    }
}
