using System.Runtime.Serialization;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Fields, not properties, carry DataMember because the properties are read-only; renaming a
    /// field changes the wire contract with the host.
    /// </summary>
    [DataContract]
    public class StreamParameters
    {
        #region Поля

        /// <summary>
        /// Ширина кадра
        /// </summary>        
        [DataMember]
        private uint _frameWidth;

        /// <summary>
        /// Высота кадра
        /// </summary>
        [DataMember]
        private uint _frameHeight;

        /// <summary>
        /// Битрейт
        /// </summary>
        [DataMember]
        private uint _bitrate;

        /// <summary>
        /// Fps
        /// </summary>
        [DataMember]
        private uint _fps;

        /// <summary>
        /// Позиция в потоке
        /// </summary>
        [DataMember]
        private long _position;

        /// <summary>
        /// Тип кодека.
        /// </summary>
        [DataMember]
        private CodecType _codecType;
        #endregion

        /// <summary>
        /// Needed so an empty instance exists; all values are then zero and CodecType is Unknown.
        /// </summary>
        public StreamParameters()
        {
            
        }
        /// <summary>
        /// Parameter order differs from field order: codecType comes before position, so positional
        /// callers must match this order.
        /// </summary>
        public StreamParameters(
            uint frameWidth,
            uint frameHeight,
            uint bitrate,
            uint fps,
            CodecType codecType,
            long position)
        {
            _frameWidth = frameWidth;
            _frameHeight = frameHeight;
            _bitrate = bitrate;
            _fps = fps;
            _position = position;
            _codecType = codecType;
        }

        /// <summary>
        /// Тип кодека.
        /// </summary>
        public CodecType CodecType
        {
            get { return _codecType; }
        }

        /// <summary>
        /// Битрейт
        /// </summary>
        public uint Bitrate
        {
            get { return _bitrate; }            
        }

        /// <summary>
        /// Fps
        /// </summary>
        public uint Fps
        {
            get { return _fps; }            
        }

        /// <summary>
        /// Ширина кадра.
        /// </summary>
        public uint FrameWidth
        {
            get { return _frameWidth; }
        }

        /// <summary>
        /// Высота кадра.
        /// </summary>
        public uint FrameHeight
        {
            get { return _frameHeight; }            
        }

        /// <summary>
        /// Позиция в потоке.
        /// </summary>
        public long Position
        {
            get { return _position; }            
        }
    }
}
