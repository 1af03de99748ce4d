/*
 * Request that opens a session; Login and Password are required when deserialized, so leaving out
 * either one fails the whole document.
 */
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class SessionInitialiazationIn : DocumentInBase
    {
      [DataMember(IsRequired = true)]
      public string Login;

      [DataMember(IsRequired = true)]
      public string Password;
    }
}
