using System;

namespace GARVOLIX.PluginCore.Results.Streams.Enums {
    /// <summary>
    /// The plug-ins name the codecs in their SDK's words; those names are aliases of the codec they
    /// stand for, and each plug-in maps its SDK codes by name.
    /// </summary>
    [Serializable]
    public enum AudioEncodeModes
    {
        /// <summary>
        /// Unknown is -1, so 0 stays G711A and is never taken as unknown.
        /// </summary>
        Unknown = -1,
        UNKNOWN = Unknown,
        Unknow = Unknown,
        Unresolved = Unknown,
        N = Unknown,
        G711A = 0,  
        G711a = G711A,
        A_LAW = G711A,
        // The ONVIF plug-in's name for its G.711 audio (read back beside A_LAW).
        mpG726 = G711A,
        Pcm = 1,    
        PCM = Pcm,
        G711U = 2,
        G711u = G711U,
        Amr = 3,    
        AMR = Amr,
        Aac = 4,
        AAC = Aac,
        OggVorbis = 5,
        Mp2 = 6,
        MpegL2 = Mp2,
        MPEG = Mp2,
        G276 = 7,
        G726 = G276,
        G722 = 8,
        G723 = 9,
        G723_53 = 10,
        G723_63 = 11,
        ADPCM = 12
    }
}
