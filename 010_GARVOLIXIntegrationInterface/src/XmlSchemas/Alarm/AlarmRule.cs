/*
 * Pairs an alarm rule's Guid with its name for rule listings.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
    public class AlarmRule
    {
        [DataMember]
        public Guid Guid;

        [DataMember]
        public string Name;
    }
}
