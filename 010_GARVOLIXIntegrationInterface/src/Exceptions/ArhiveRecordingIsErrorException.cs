/*
 * Sealed integration error for a failed archive recording, fixed code 401.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public sealed class ArhiveRecordingIsErrorException : IntegrationBaseException
    {
        public override int Code => 401;
    }
}
