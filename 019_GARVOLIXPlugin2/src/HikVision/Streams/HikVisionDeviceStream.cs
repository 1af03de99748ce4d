/*
 * Device-level stream for this vendor. It hands its stream holder to the base class and reports
 * the HikVision vendor id, cast from the Vendor enum to int.
 */
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin2.HikVision.Streams
{
    class HikVisionDeviceStream : BaseDeviceStream<IHikVisionStreamHolder, IHikVisionStream, HikSessionId>, IHikVisionDeviceStream
    {
        public HikVisionDeviceStream(IHikVisionStreamHolder streamHolder) : base(streamHolder)
        {
        }

        protected override int VendorId
        {
            get { return (int)Vendor.HikVision; }
        }
    }
}
