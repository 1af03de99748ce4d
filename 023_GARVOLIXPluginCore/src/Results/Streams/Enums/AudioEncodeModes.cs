using System;

namespace GARVOLIX.PluginCore.Results.Streams.Enums {
    [Serializable]
    public enum AudioEncodeModes
    {
        /// <summary>
        /// Unknown is -1, so 0 stays G711A and is never taken as unknown.
        /// </summary>
        Unknown = -1,
        G711A = 0,  
        Pcm = 1,    
        G711U = 2,
        Amr = 3,    
        Aac = 4,
        OggVorbis = 5,
        Mp2 = 6,
        G276 = 7
    }
}
