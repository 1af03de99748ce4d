/*
 * Integration error for an archive packet not yet ready, code 405.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class ArchivePacketNotReadyException : IntegrationBaseException
    {
        public override int Code => 405;
    }
}
