/*
 * Sealed integration error for a channel without PTZ support, code 501.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PtzNotSupportException : IntegrationBaseException
    {
        public override int Code => 501;
    }
}
