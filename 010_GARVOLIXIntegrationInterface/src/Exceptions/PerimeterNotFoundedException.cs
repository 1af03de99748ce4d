/*
 * Sealed integration error for a perimeter that was not found, code 200.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class PerimeterNotFoundedException : IntegrationBaseException
    {
        public override int Code => 200;
    }
}
