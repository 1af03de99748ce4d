using System;

namespace GARVOLIX.MarshalObjects.Helpers
{
    /// <summary>
    /// Parameters of a channel stream as the node reports them: frame rate and codec (encode mode)
    /// name. Sent from the server to clients.
    /// </summary>
    [Serializable]
    public class StreamInfoHelper
    {
        private readonly int _frameRate;
        private readonly string _encodeMode;

        public StreamInfoHelper(int frameRate, string encodeMode)
        {
            _frameRate = frameRate;
            _encodeMode = encodeMode;
        }

        public int FrameRate
        {
            get { return _frameRate; }
        }

        public string EncodeMode
        {
            get { return _encodeMode; }
        }
    }
}
