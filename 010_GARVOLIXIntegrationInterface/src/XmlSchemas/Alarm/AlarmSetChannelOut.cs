/*
 * Empty response; the outcome travels in the inherited response header.
 */
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
    public class AlarmSetChannelOut : DocumentOutBase
    { }
}
