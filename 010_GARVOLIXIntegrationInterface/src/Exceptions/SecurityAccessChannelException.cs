/*
 * Integration error for denied access to a channel, fixed code 901.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class SecurityAccessChannelException : IntegrationBaseException
    {
        public override int Code => 901;
    }
}
