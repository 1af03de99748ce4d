using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.Plugin3.Sunell.Streams;
using GARVOLIX.PluginCore.Base.VendorPartImp;

namespace GARVOLIX.Plugin3.Sunell.VendorPartImp
{
    /// <summary>
    /// Ties the base live streams logic to this vendor's parts; no added behaviour.
    /// </summary>
    class SunellVendorStreamImp : BaseVendorStreamImp<ISunellDeviceAutorization, ISunellDeviceStream, int>, ISunellVendorStreamImp
    {
        public SunellVendorStreamImp(ISunellDeviceAutorization deviceAutorization) : base(deviceAutorization)
        {
        }
    }
}
