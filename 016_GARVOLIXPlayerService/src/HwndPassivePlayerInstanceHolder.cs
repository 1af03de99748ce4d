using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.PlayerService
{
    /// <summary>
    /// The players open in this process. A player registers once its native player opened and
    /// releases itself on shutdown; the player hosts count them to decide whether another player
    /// may start here and whether the process may be closed.
    /// </summary>
    public static class HwndPassivePlayerInstanceHolder
    {
        private static readonly object SyncRoot = new object();
        private static readonly List<IHwndPlayer> Instances = new List<IHwndPlayer>();

        public static void RegisterInstance(IHwndPlayer player)
        {
            lock (SyncRoot)
            {
                if (!Instances.Contains(player))
                {
                    Instances.Add(player);
                }
            }
        }

        public static void ReleaseInstance(IHwndPlayer player)
        {
            lock (SyncRoot)
            {
                Instances.Remove(player);
            }
        }

        public static int GetCount()
        {
            lock (SyncRoot)
            {
                return Instances.Count;
            }
        }

        public static IList<string> GetIds()
        {
            lock (SyncRoot)
            {
                return Instances.Select(player => player.PlayerId).ToList();
            }
        }
    }
}
