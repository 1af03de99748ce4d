using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin3.Sunell.Streams
{
    class SunellDeviceStream : BaseDeviceStream<ISunellStreamHolder, ISunellStream, int>, ISunellDeviceStream
    {
        public SunellDeviceStream(ISunellStreamHolder streamHolder) : base(streamHolder)
        {
        }

        protected override int VendorId
        {
            get { return 3; }
        }
    }
}
