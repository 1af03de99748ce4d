using System.Threading;
using ExceptionHelper = GARVOLIX.PluginCore.Helpers.ExceptionHelper;

namespace GARVOLIX.PluginCore.Base.Settings.Lockers
{
    /// <summary>
    /// Locks by setting name. A null key throws inside SettingsLockerKey before the base locker is
    /// built.
    /// </summary>
    internal class SettingsHybridLocker : Base.Lockers.BaseHybridLocker<SettingsLockerKey>
    {
        /// <summary>
        /// new instance SettingsHybridLocker
        /// </summary>
        /// <param name="key">key lock</param>
        /// <param name="token">cancellation token</param>
        /// <param name="isEnter">local lock for core settings</param>
        public SettingsHybridLocker(string key, CancellationToken token, bool isEnter = false)
            :base(new SettingsLockerKey(key), token, isEnter)
        {
        }
    }
}
