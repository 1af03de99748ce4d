/*
 * Declares one server's sync result row: display, status, error, update time, sync and version
 * values, activity and sync flags, and a count. Rows compare with each other, can be disposed, and
 * raise an event when their status needs a refresh.
 */
using System;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Monitoring.Tabs.Sync
{
    public interface ISyncResultServerVm : IComparable<ISyncResultServerVm>, IDisposable
    {
        string DisplayName { get; }
        string StatusServer { get; }
        Guid ServerGuid { get; }

        // Количество ошибок
        string Error { get; }
        DateTime LastDateUpdate { get; }
        string StatusSync { get; }
        string Version { get; }

        bool IsActiveServer { get; }

        bool IsSyncServer { get; set; }

        int Count { get; }

        void Initialization();
        /// <summary>
        /// Takes another row as the reference that this row's state is checked against.
        /// </summary>
        void CheckState(ISyncResultServerVm etalonVm);

        event EventHandler OnNeedRefreshStatus;
    }
}
