/*
 * Integration error in the streaming configuration, carrying the fixed code 801.
 */
namespace GARVOLIX.IntegrationInterface.Exceptions
{
    public class StreamingConfigurationException : IntegrationBaseException
    {
        public override int Code => 801;
    }
}
