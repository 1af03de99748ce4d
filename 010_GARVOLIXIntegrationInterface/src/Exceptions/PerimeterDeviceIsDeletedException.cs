/*
 * Sealed integration error for an already deleted device, fixed code 300.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PerimeterDeviceIsDeletedException : IntegrationBaseException
    {
        public override int Code => 300;
    }
}
