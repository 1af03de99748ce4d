/*
 * Integration error for a denied archive channel, carrying fixed code 403.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class ArhiveChannelNotAccessException : IntegrationBaseException
    {
        public override int Code => 403;
    }
}
