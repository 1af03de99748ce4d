/*
 * Device-level stream container for XM devices; it forwards the holder to BaseDeviceStream and
 * reports the Xm vendor id.
 */
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin4.Xm.Streams
{
    internal class XmDeviceStream:BaseDeviceStream<IXmStreamHolder, IXmStream, int>, IXmDeviceStream
    {
        public XmDeviceStream(IXmStreamHolder streamHolder):base(streamHolder)
        {
        }

        protected override int VendorId
        {
            get { return (int)Vendor.Xm; }
        }
    }   

}
