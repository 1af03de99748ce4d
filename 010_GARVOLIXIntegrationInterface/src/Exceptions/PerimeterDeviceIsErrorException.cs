/*
 * Sealed integration error for a faulty perimeter device, fixed code 303.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PerimeterDeviceIsErrorException : IntegrationBaseException
    {
        public override int Code => 303;
    }
}
