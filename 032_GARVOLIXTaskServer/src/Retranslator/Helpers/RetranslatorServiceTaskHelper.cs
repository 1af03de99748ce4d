using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator.Helpers
{
    /// <summary>
    /// Класс помошник, для создания и отмены CancellationTokenSource для транслятора.
    /// Использования:
    /// 1. Это требуется для старта транслятора в новом потоке.
    /// 2. Для остановки транслятора.
    /// </summary>
    class RetranslatorServiceTaskHelper
    {
        /// <summary>
        /// Dictionary запущений транслятов мат. поток.
        /// Key - id технологического  клиента.
        /// Value - источник отмены задачи
        /// Для создания: CreateOrUpdate(retranslatorId), для отмены Cancel(retranslatorId)
        /// </summary>
        private static readonly ConcurrentDictionary<RetranslatorId, CancellationTokenSource> _startingTasks =
            new ConcurrentDictionary<RetranslatorId, CancellationTokenSource>();

        /// <summary>
        /// Any running translation with this id is stopped first, so at most one token source
        /// exists per id. With createNew false this only stops it and returns
        /// CancellationToken.None, which can never be cancelled.
        /// </summary>
        public CancellationToken CreateOrUpdate(RetranslatorId retranslatorId, bool createNew = true)
        {
            //останавливаем предыдущий транслят.
            Cancel(retranslatorId);
            if (createNew)
            {
                var cancelSource = new CancellationTokenSource();
                // The update delegate cancels a source added by another thread between Cancel and
                // here before replacing it with the new source.
                _startingTasks.AddOrUpdate(retranslatorId, cancelSource, (id, source) => { source.Cancel(); return cancelSource; });
                return cancelSource.Token;
            }

            return CancellationToken.None;
        }

        public void Cancel(RetranslatorId retranslatorId)
        {
            CancellationTokenSource item = GetValue(retranslatorId);
            if (item == null)
            {
                return;
            }
            //останавливаем.
            item.Cancel();
            //удаляем из отменяемых
            Remove(retranslatorId);
        }

        public void Remove(RetranslatorId retranslatorId)
        {
            // The lookup goes through Equals on the stored keys, so a key that is equal but a
            // different instance still finds its entry.
            RetranslatorId id = GetKey(retranslatorId);
            if (id == null)
            {
                return;
            }

            CancellationTokenSource source;
            _startingTasks.TryRemove(id, out source);
        }

        private RetranslatorId GetKey(RetranslatorId retranslatorId)
        {
            // This is a linear scan over a snapshot of the dictionary; it returns null when no key
            // matches.
            return _startingTasks.Where(r => r.Key.Equals(retranslatorId)).Select(r => r.Key).FirstOrDefault();
        }

        private CancellationTokenSource GetValue(RetranslatorId retranslatorId)
        {
            return _startingTasks.Where(r => r.Key.Equals(retranslatorId)).Select(r => r.Value).FirstOrDefault();
        }
    }
}
