/*
 * Sealed integration error for a device being deleted, fixed code 301.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PerimeterDeviceIsDeletingException : IntegrationBaseException
    {
        public override int Code => 301;
    }
}
