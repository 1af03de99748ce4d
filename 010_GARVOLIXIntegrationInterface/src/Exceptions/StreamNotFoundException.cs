/*
 * Integration error for a requested stream that is missing, code 308.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class StreamNotFoundException : IntegrationBaseException
    {
        public override int Code => 308;
    }
}
