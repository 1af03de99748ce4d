/*
 * Sealed integration error for a device still connecting, fixed code 302.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PerimeterDeviceIsConnectingException : IntegrationBaseException
    {
        public override int Code => 302;
    }
}
