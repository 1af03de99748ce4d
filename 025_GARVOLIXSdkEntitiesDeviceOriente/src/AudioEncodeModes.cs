namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Аудио режим кодирования потока. The codes are the device's audio format codes and those of
    /// MarshalAudioEncodeModes, so a value read from a device converts by cast.
    /// </summary>
    public enum AudioEncodeModes
    {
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
