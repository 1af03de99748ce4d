/*
 * General alarm rule integration error, reported through the fixed code 701.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class AlarmRulesErrorException : IntegrationBaseException
    {
        public override int Code => 701;
    }
}
