using System;
using System.ServiceModel;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.TaskServer.Interface.DataStreaming
{
    /// <summary>
    /// Serialized as a message header. With [Serializable], the serializer writes the
    /// compiler-generated backing fields of these auto-properties, so renaming a property changes
    /// the wire names and breaks existing clients.
    /// </summary>
    [Serializable]
    public class DataStreamDescription
    {
        /// <summary>
        /// Size of the streamed data in bytes. It travels in the header because the body is a raw
        /// stream whose length the receiver cannot read up front.
        /// </summary>
        public long DataSize { get; set; }
        public string FileName { get; set; }
    }

   /// <summary>
   /// The request is a message contract holding the id of the stream asked for.
   /// </summary>
   [MessageContract]
    public class DataStreamParams
    {
        // In the body: Mono's WCF writes a header without its xsi:type, and the server cannot read the derived id.
        [MessageBodyMember]
        public DataStreamId Id { get; set; }
    }

    /// <summary>
    /// In WCF a streamed body must be the only body member, so everything else about the data has
    /// to go in headers.
    /// </summary>
    [MessageContract]
    public class DataStreamResult : IDisposable
    {
        [MessageHeader]
        public DataStreamDescription Description { get; set; }

        /// <summary>
        /// The reader owns this stream and must dispose it, or the underlying transfer stays open.
        /// </summary>
        [MessageBodyMember]
        public Stream Data { get; set; }

#region IDisposable Members

        /// <summary>
        /// Disposing twice is harmless: after the first call Data is null and nothing else runs.
        /// </summary>
        public void Dispose()
        {
            if (Data != null)
            {
                Data.Dispose();
                Data = null;
            }
        }
#endregion

    }
}
