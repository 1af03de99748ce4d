/*
 * Tests the tri-state check boxes of the system log's event type tree and
 * FilterTreeHelper.GetSelectConcreteType. That method returns the Guids of the checked concrete
 * types in tree order. Tree builds one general type, System, with the subtypes User (Login,
 * Logout) and Device (Motion), and links each node to its Parent. Checking a parent checks
 * everything below it, and unchecking one leaf leaves its ancestors null, meaning partly checked.
 * Checking every leaf of a subtype checks that subtype, while the general type stays partial.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.ViewModels.SystemLog;
using GARVOLIX.ViewModels.SystemLog.Helpers;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// The system log's type filter: the check boxes of the event type tree (general type, subtype,
    /// concrete type) and the concrete types the search sends to the server.
    /// </summary>
    public class SystemLogFilterTests
    {
        /// <summary>
        /// Fixed Guids for the concrete types, so the returned lists can be compared with them.
        /// </summary>
        private static readonly Guid Login = Guid.NewGuid();
        private static readonly Guid Logout = Guid.NewGuid();
        private static readonly Guid Motion = Guid.NewGuid();

        /// <summary>The tree as FilterTreeHelper.Get builds it from the server's filter.</summary>
        private static List<ICheckableItemVm> Tree()
        {
            // All marshal types are built against the same server object.
            var server = new MarshalConfigServer { ServerId = "node-1" };
            var user = new MarshalEventSubtype(server) { Guid = Guid.NewGuid(), Name = "User", ConcreteTypes = new List<MarshalEventConcreteType>
            {
                new MarshalEventConcreteType(server) { Guid = Login, Name = "Login" },
                new MarshalEventConcreteType(server) { Guid = Logout, Name = "Logout" }
            } };
            var device = new MarshalEventSubtype(server) { Guid = Guid.NewGuid(), Name = "Device", ConcreteTypes = new List<MarshalEventConcreteType>
            {
                new MarshalEventConcreteType(server) { Guid = Motion, Name = "Motion" }
            } };
            var general = new clEventGeneralType(new MarshalEventGeneralType(server) { Guid = Guid.NewGuid(), Name = "System", SubTypes = new List<MarshalEventSubtype> { user, device } });

            var generalVm = new EventGeneralTypeVm(general);
            foreach (var subtype in general.SubTypes)
            {
                // The Parent links let a child's check change move up to its subtype and general
                // type.
                var subtypeVm = new EventSubtypeVm(subtype) { Parent = generalVm };
                generalVm.Children.Add(subtypeVm);
                foreach (var concrete in subtype.ConcreteTypes)
                {
                    subtypeVm.Children.Add(new EventConcreteTypeVm(concrete) { Parent = subtypeVm });
                }
            }
            return new List<ICheckableItemVm> { generalVm };
        }

        [Fact]
        public void CheckingAGeneralTypeSelectsEveryConcreteTypeUnderIt()
        {
            var tree = Tree();

            tree[0].IsChecked = true;

            // The order follows the tree: User's Login and Logout, then Device's Motion.
            Assert.Equal(new[] { Login, Logout, Motion }, FilterTreeHelper.GetSelectConcreteType(tree));
            Assert.True(tree[0].Children[1].IsChecked);
        }

        [Fact]
        public void UncheckingOneConcreteTypeLeavesItsParentsPartlyChecked()
        {
            var tree = Tree();
            tree[0].IsChecked = true;

            // Unchecks Logout, the second concrete type under User.
            tree[0].Children[0].Children[1].IsChecked = false;

            Assert.Null(tree[0].Children[0].IsChecked);
            Assert.Null(tree[0].IsChecked);
            Assert.True(tree[0].Children[1].IsChecked);
            // Only Logout is dropped from the search; Login and Motion remain.
            Assert.Equal(new[] { Login, Motion }, FilterTreeHelper.GetSelectConcreteType(tree));
        }

        [Fact]
        public void CheckingTheLastConcreteTypeChecksItsSubtypeButNotTheGeneralType()
        {
            var tree = Tree();

            tree[0].Children[0].Children[0].IsChecked = true;
            tree[0].Children[0].Children[1].IsChecked = true;

            Assert.True(tree[0].Children[0].IsChecked);
            // Device is still unchecked, so the general type is null, partly checked, rather than
            // true.
            Assert.Null(tree[0].IsChecked);
            Assert.Equal(new[] { Login, Logout }, FilterTreeHelper.GetSelectConcreteType(tree));
        }
    }
}
