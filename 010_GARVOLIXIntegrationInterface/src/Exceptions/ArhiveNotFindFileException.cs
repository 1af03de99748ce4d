/*
 * Integration error for an archive file not found, fixed code 404.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class ArhiveNotFindFileException : IntegrationBaseException
    {
        public override int Code => 404;
    }
}
