/*
 * Sealed integration error for a failed recording start, fixed code 400.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class ArhiveRecordingStartIsErrorException : IntegrationBaseException
    {
        public override int Code => 400;
    }
}
