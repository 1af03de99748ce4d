/*
 * Checks that UpdateOperations turns a list of role operations into the flags on the shared
 * Availability object. It raises change notifications for them, and CheckOperations tests a list
 * against what was granted.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.ViewModels.Helpers;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// What the operator's menus and windows may do, taken from the operations of the user's roles.
    /// </summary>
    public class UserSecurityOperationsTests
    {
        [Fact]
        public void OperationsOfTheRolesSwitchTheMatchingFlagsAndOnlyThose()
        {
            var changed = new List<string>();
            // Subscribed before the update so the notifications it raises are recorded.
            UserSecurityOperationsHelper.Availability.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            UserSecurityOperationsHelper.UpdateOperations(new List<MarshalSecurityOperation>
            {
                MarshalSecurityOperation.ChannelOnline,
                MarshalSecurityOperation.Settings
            });

            // ChannelOnline sets IsOnline and Settings sets IsSettings; the other flags stay off.
            Assert.True(UserSecurityOperationsHelper.Availability.IsOnline);
            Assert.True(UserSecurityOperationsHelper.Availability.IsSettings);
            Assert.False(UserSecurityOperationsHelper.Availability.IsPtz);
            Assert.False(UserSecurityOperationsHelper.Availability.IsArchive);
            Assert.False(UserSecurityOperationsHelper.Availability.IsWindowControl);
            Assert.Contains("IsOnline", changed);

            // The test expects a list to pass only if every operation in it is granted. None does
            // not count against it, and ChannelPtz, which was not granted, makes the check fail.
            Assert.True(UserSecurityOperationsHelper.CheckOperations(new List<MarshalSecurityOperation> { MarshalSecurityOperation.ChannelOnline, MarshalSecurityOperation.None }));
            Assert.False(UserSecurityOperationsHelper.CheckOperations(new List<MarshalSecurityOperation> { MarshalSecurityOperation.ChannelOnline, MarshalSecurityOperation.ChannelPtz }));
        }
    }
}
