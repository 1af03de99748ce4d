/*
 * Integration error for a denied alarm rule, carrying fixed code 704.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class AlarmRuleAccessDenied : IntegrationBaseException
    {
        public override int Code => 704;
    }
}
