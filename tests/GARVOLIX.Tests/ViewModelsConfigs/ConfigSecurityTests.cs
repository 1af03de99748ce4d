/*
 * Checks the TreeActions singleton behind the role tree. ContainAlls is true only when the granted
 * list covers every operation of a group, Contains answers whether one operation belongs to a
 * group, and a root not among the groups yields false.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.ViewModels.ConfigSecurity.TreeAction;
using GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    public class ConfigSecurityTests
    {
        /// <summary>
        /// The role tree lists a group of operations until the role holds every operation of it.
        /// </summary>
        [Theory]
        [InlineData(new[] { MarshalSecurityOperation.ChannelOnline, MarshalSecurityOperation.ChannelExport }, false)]
        [InlineData(new[] { MarshalSecurityOperation.ChannelOnline, MarshalSecurityOperation.ChannelExport, MarshalSecurityOperation.ChannelPtz, MarshalSecurityOperation.Settings }, true)]
        public void ChannelGroupCountsAsGrantedOnlyWithAllItsOperations(MarshalSecurityOperation[] granted, bool expected)
        {
            // The channel group is found as the first group holding ChannelPtz, not by its name.
            var channelGroup = TreeActions.Instance.Actions.Keys.First(g => TreeActions.Instance.Contains(g, MarshalSecurityOperation.ChannelPtz));

            // With two granted operations the group is incomplete and ContainAlls is false; with
            // four, ChannelPtz and Settings included, it is true.
            Assert.Equal(expected, TreeActions.Instance.ContainAlls(channelGroup, granted.ToList()));
            Assert.False(TreeActions.Instance.Contains(channelGroup, MarshalSecurityOperation.WindowControl));
            // A RootDescription that isn't a key of Actions yields false, even for an empty
            // granted list.
            Assert.False(TreeActions.Instance.ContainAlls(new RootDescription("other"), new List<MarshalSecurityOperation>()));
        }
    }
}
