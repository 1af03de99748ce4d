/*
 * Integration error for a surveillance grid that does not exist, 1100.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class SurvGridNotExistException : IntegrationBaseException
    {
        public override int Code => 1100;
    }
}
