/*
 * Binds this vendor's stream holder, stream and int session types to the shared device-stream
 * base, and reports this vendor's entry of the Vendor enumeration, cast to int, as VendorId.
 */
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin3.Sunell.Streams
{
    class SunellDeviceStream : BaseDeviceStream<ISunellStreamHolder, ISunellStream, int>, ISunellDeviceStream
    {
        public SunellDeviceStream(ISunellStreamHolder streamHolder) : base(streamHolder)
        {
        }

        protected override int VendorId
        {
            get { return (int)Vendor.Sunell; }
        }
    }
}
