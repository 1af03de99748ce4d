/*
 * Abstract base that gives each derived integration class its own ServiceIntegration and
 * LoggerHelper, plus the SessionClient.Instance client, as protected readonly fields.
 */
using GARVOLIX.IntegrationInterface;
using GARVOLIX.IntegrationSupport;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.IntegrationSupport.Session;

namespace GARVOLIX.Integration
{
    public abstract class IntegrationBase
    {
        protected readonly ISessionClient _sessionClient = SessionClient.Instance;

        protected readonly IServiceIntegration _serviceIntegration = new ServiceIntegration();

        protected readonly LoggerHelper _loggerHelper = new LoggerHelper();
    }
}
