/*
 * Ties the XM device-search service to the base search part; the constructor only forwards it to
 * BaseVendorSearchDeviceImp.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.XM.Interfaces;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorSearchDeviceImp:BaseVendorSearchDeviceImp<IXmDeviceSearch>, IXmVendorSearchDeviceImp
    {
        #region Constructors

        public XmVendorSearchDeviceImp(IXmDeviceSearch deviceSearch)
            :base(deviceSearch)
                    {
        }

        #endregion
    }
}
