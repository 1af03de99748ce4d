/*
 * Contract for a server search: Find blocks the caller until the search ends, while FindAsync
 * returns at once. Both report each found server through OnProgress and the full list through
 * OnComplete after the given duration, 10000 by default.
 */
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase
{
    public interface IServerDiscoveryBase
    {
        /// <summary>
        /// Progress may fire many times during a search, and completion fires once when the
        /// duration has elapsed (under Mono at once, with no servers).
        /// </summary>
        event System.EventHandler<ServerFindProgressEventArgs> OnProgress;
        event System.EventHandler<ServerFindCompleteEventArgs> OnComplete;

        /// <summary>
        /// Найти сервера.
        /// </summary>
        /// <param name="duration">
        /// Время фильтрации.
        /// Через это время будет вызвано событие OnComplete
        /// </param>
        void Find(int duration = 10000);

        /// <summary>
        /// Найти сервера, без блокировки основной нити.
        /// </summary>
        /// <param name="duration">
        /// Время фильтрации.
        /// Через это время будет вызвано событие OnComplete
        /// </param>
        void FindAsync(int duration = 10000);
    }
}
