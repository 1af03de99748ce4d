/*
 * PTZ request that adds a preset Number to the targeted device channel.
 */
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class PtzPresetIn : PtzBaseIn
    {
      [DataMember]

        public int Number;
    }

}
