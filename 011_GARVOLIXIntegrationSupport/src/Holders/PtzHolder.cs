/*
 * Keeps a single shared map from PTZ descriptors, identified by device, channel number and number,
 * to timers.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Utils.Generics;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.IntegrationSupport.Holders
{
    /// <summary>
    /// Declares no equality members of its own, so GetPtz finds the stored instance by comparing
    /// its three fields.
    /// </summary>
    public class PtzInfo
    {
        public System.Guid Device;
        public int ChannelNumber;
        public int Number;
    }

    public class PtzHolder : GenericSimpleHolder<PtzInfo, TimerAction>
    {
        public static readonly PtzHolder Instance = new PtzHolder();

        public IEnumerable<KeyValuePair<PtzInfo, TimerAction>> EnumerableCollection { get { return _collection; } }

        private PtzHolder()
            : base(false)
        {

        }

        public void Clear()
        {
            _collection.Clear();
        }

        public void Add(PtzInfo ptzInfo, TimerAction timer)
        {
            SetValue(ptzInfo, timer);
        }

        /// <summary>
        /// Scans every key and returns the first whose device, channel number and number all match,
        /// or null.
        /// </summary>
        public PtzInfo GetPtz(System.Guid device, int channelNumber, int number)
        {
            return
                _collection.Keys.Where(sInfo => sInfo.Device == device && sInfo.ChannelNumber == channelNumber &&
                                                    sInfo.Number == number).FirstOrDefault();
        }

        /// <summary>
        /// Does nothing when no entry matches; otherwise it removes the exact key instance found by
        /// GetPtz.
        /// </summary>
        public void RemovePtz(System.Guid device, int channelNumber, int number)
        {
            var ptz = GetPtz(device, channelNumber, number);
            if (ptz != null)
            {
                Remove(ptz);
            }
        }
    }
}
