using System;
using System.Runtime.Caching;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Short-lived per-channel config cache; each instance owns its own MemoryCache named after the
    /// guid.
    /// </summary>
    internal class ChannelCfgCache<T> where T: struct  
    {
        private readonly uint _holdingTime;
        private readonly string _name;
        private readonly MemoryCache _cache;

        public ChannelCfgCache(Guid guid, uint holdingTime = 1000)
        {
            _holdingTime = holdingTime;

            _cache = new MemoryCache("ChannelCfgCash" + guid);
           
      
            _name = "_ChannelCfgCash" + guid;
        }

        public void SetCache(T cfg)
        {
            // Set replaces an entry still held, so a cfg read back after a write is what later
            // reads get.
            _cache.Set(_name, cfg, new DateTimeOffset(DateTime.Now.AddMilliseconds(_holdingTime)), null);
        }

        /// <summary>
        /// Returns null once the entry has expired; callers cast to T.
        /// </summary>
        public object GetCache()
        {
            return _cache.Get(_name);
        }
    }
}
