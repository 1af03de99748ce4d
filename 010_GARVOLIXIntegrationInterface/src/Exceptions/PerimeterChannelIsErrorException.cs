/*
 * Sealed integration error for a faulty perimeter channel, fixed code 304.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PerimeterChannelIsErrorException : IntegrationBaseException
    {
        public override int Code => 304;
    }
}
