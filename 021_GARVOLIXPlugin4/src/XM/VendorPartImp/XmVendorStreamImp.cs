/*
 * Ties the XM authorization service to the base stream part for IXmDeviceStream; the constructor
 * only forwards it.
 */
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.Plugin4.Xm.Streams;
using GARVOLIX.Plugin4.XM.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.VendorPartImp
{
    internal class XmVendorStreamImp:BaseVendorStreamImp<IXmDeviceAutorization, IXmDeviceStream, int>, IXmVendorStreamImp
    {
        public XmVendorStreamImp(IXmDeviceAutorization deviceAutorization)
            :base(deviceAutorization)
        {
        }
    }
}
