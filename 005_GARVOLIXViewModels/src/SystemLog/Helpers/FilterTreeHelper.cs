/*
 * Builds a three-level tree of checkable view models (general type, subtype, concrete type) from
 * the event filter that clSystemLogs.GetFilter returns for a server, then reads back the Ids of
 * the checked leaves. Get links each child to its parent through both Parent and the parent's
 * Children. GetSelectConcreteType walks exactly those three levels of the same shape.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using EventGeneralType = GARVOLIX.Client.SystemLogs.clEventGeneralType;
using EventSubtype = GARVOLIX.Client.SystemLogs.clEventSubtype;
using EventConcreteType = GARVOLIX.Client.SystemLogs.clEventConcreteType;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.SystemLogs;

namespace GARVOLIX.ViewModels.SystemLog.Helpers
{
    /// <summary>
    /// Helper of filter system logs
    /// </summary>
    public class FilterTreeHelper
    {
        /// <summary>
        /// Get tree general type of events
        /// </summary>
        /// <param name="server">Server</param>
        /// <returns>Tree event</returns>
        public static List<ICheckableItemVm> Get(clConfigServer server)
        {
            var result = new List<ICheckableItemVm>();
            //get the list of available event
            foreach (var eventGeneralType in clSystemLogs.GetFilter(server))
            {
                var eventGeneralTypeVm = new EventGeneralTypeVm(eventGeneralType);
                result.Add(eventGeneralTypeVm);
                foreach (var eventSubtype in eventGeneralType.SubTypes)
                {
                    var eventSubtypeVm = new EventSubtypeVm(eventSubtype);
                    // Each node points back to the node above it, so a leaf can reach its subtype
                    // and general type.
                    eventSubtypeVm.Parent = eventGeneralTypeVm;
                    eventGeneralTypeVm.Children.Add(eventSubtypeVm);
                    foreach (var eventConcreteType in eventSubtype.ConcreteTypes)
                    {
                        var eventConcreteTypeVm = new EventConcreteTypeVm(eventConcreteType);
                        eventConcreteTypeVm.Parent = eventSubtypeVm;
                        eventSubtypeVm.Children.Add(eventConcreteTypeVm);
                    }
                }
            }
            // Only general-type nodes are in the list; the deeper levels are reached through
            // Children.
            return result;
        }

        /// <summary>
        /// Get select concreat type
        /// </summary>
        /// <param name="tree">Tree general type of events</param>
        /// <returns>List uniq identifier concreat type of events</returns>
        public static List<System.Guid> GetSelectConcreteType(List<ICheckableItemVm> tree)
        {
            // Only third-level nodes are read, and checks on general types or subtypes are
            // ignored. A leaf whose IsChecked is not exactly true is skipped, and an empty tree
            // gives an empty list.
            return (from eventGeneralType in tree
                from eventSubType in eventGeneralType.Children
                from eventConcreteType in eventSubType.Children
                where eventConcreteType.IsChecked == true
                    select eventConcreteType.Id).ToList();
        }
    }
}
