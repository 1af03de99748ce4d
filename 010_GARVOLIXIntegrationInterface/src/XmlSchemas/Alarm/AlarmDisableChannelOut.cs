/*
 * Empty response document; only the inherited header carries the result.
 */
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
    public class AlarmDisableChannelOut : DocumentOutBase { }
}
