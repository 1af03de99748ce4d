/*
 * Integration error for an empty external event Guid, fixed code 703.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class AlarmRuleExternalEventGuidIsEmpty : IntegrationBaseException
    {
        public override int Code => 703;
    }
}
