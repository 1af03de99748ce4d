using System.Threading;

namespace GARVOLIX.TaskServer.Domains.Helpers
{
    /// <summary>
    /// Вспомогательный класс для доменного токена
    /// </summary>
    public static class DomainTokenHelper
    {
        /// <summary>
        /// Создает новый источник в дочернем домене, отменить которого можно через родительский токен
        /// </summary>
        public static CancellationTokenSource NewTokenSource(this CancellationToken token)
        {
            var tokenSourceChild = new CancellationTokenSource();
            // The child source is cancelled whenever the parent token is; if the parent is already
            // cancelled, the callback runs at once and the child comes back cancelled.
            token.Register(tokenSourceChild.Cancel);
            return tokenSourceChild;
        }
    }
}
