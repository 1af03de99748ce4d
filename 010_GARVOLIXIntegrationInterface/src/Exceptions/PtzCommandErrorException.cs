/*
 * Sealed integration error for a failed PTZ command, carrying fixed code 505.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PtzCommandErrorException : IntegrationBaseException
    {
        public override int Code => 505;
    }
}
