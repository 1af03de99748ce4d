/*
 * Integration error for an alarm rule that does not exist, code 702.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class AlarmRuleNotExistException : IntegrationBaseException
    {
        public override int Code => 702;
    }
}
