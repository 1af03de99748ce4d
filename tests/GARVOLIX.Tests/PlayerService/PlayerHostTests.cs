/*
 * Tests the per-process player limits and vendor binding in PlayerHost and SdkPlayerHost. Open
 * players are simulated by registering instances with the process-wide
 * HwndPassivePlayerInstanceHolder, which is the count the hosts read. The count is shared, so
 * every registration is shut down at the end of each test. The last test checks that a player
 * which never opened still leaves the count on shutdown.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.PlayerPoolService;
using GARVOLIX.PlayerService;
using Xunit;

namespace GARVOLIX.Tests.PlayerService
{
    // The player count is process-wide, so these tests must not run beside each other.
    [Collection("PlayerInstances")]
    public class PlayerHostTests
    {
        /// <summary>
        /// Registers count SDK players, runs the checks, and shuts the players down in finally so
        /// the shared count returns to its old value even when an assert throws.
        /// </summary>
        private static void WithOpenPlayers(int count, Action action)
        {
            var players = new List<SdkHwndPlayer>();
            for (int i = 0; i < count; i++)
            {
                players.Add(new SdkHwndPlayer());
                HwndPassivePlayerInstanceHolder.RegisterInstance(players[i]);
            }
            try
            {
                action();
            }
            finally
            {
                players.ForEach(player => player.Shutdown());
            }
        }

        [Theory]
        [InlineData(MarshalVendor.RtspId, 6, true)]
        [InlineData(MarshalVendor.RtspId, 7, false)]
        [InlineData((int) MarshalVendors.HikVision, 4, true)]
        [InlineData((int) MarshalVendors.HikVision, 5, false)]
        [InlineData((int) MarshalVendors.Xm, 5, false)]
        [InlineData((int) MarshalVendors.Onvif, 0, false)]
        public void PlayerCountLimitsDependOnVendor(int vendorId, int openPlayers, bool expected)
        {
            // With 6 RTSP players open another is allowed, but not with 7. HikVision allows one at
            // 4 open but not at 5. Xm is refused at 5, and Onvif is refused even with none open.
            WithOpenPlayers(openPlayers, () => Assert.Equal(expected, new PlayerHost().CanStartPlayer((ushort) vendorId)));
        }

        [Fact]
        public void HostBoundToOneVendorRefusesOthersAndCannotBeRebound()
        {
            var host = new PlayerHost();
            host.SetAssociatedVendor((ushort) MarshalVendors.HikVision);

            // Once bound to HikVision, the host refuses any other vendor but still accepts
            // HikVision.
            Assert.False(host.CanStartPlayer((ushort) MarshalVendors.Sunell));
            Assert.True(host.CanStartPlayer((ushort) MarshalVendors.HikVision));
            // Rebinding throws even when the vendor is the same.
            Assert.Throws<InvalidOperationException>(() => host.SetAssociatedVendor((ushort) MarshalVendors.HikVision));
        }

        [Fact]
        public void ProcessMayCloseOnlyWhenNoPlayerIsOpen()
        {
            var host = new PlayerHost();
            Assert.True(host.CanKillProcess());
            Assert.True(host.IsIdle());
            WithOpenPlayers(1, () =>
            {
                // A single open player, counted process-wide, makes the host neither killable nor
                // idle.
                Assert.False(host.CanKillProcess());
                Assert.False(host.IsIdle());
            });
        }

        [Fact]
        public void SdkHostRunsNoRtspPlayers()
        {
            Assert.False(new SdkPlayerHost().CanStartSdkPlayer((ushort) MarshalVendor.RtspId));
        }

        [Fact]
        public void PlayerThatNeverOpenedFaultsAndLeavesTheCount()
        {
            // The player is registered but never opened.
            var player = new RtspHwndPlayer();
            HwndPassivePlayerInstanceHolder.RegisterInstance(player);

            // Playing without an open stream is reported to the caller as a FaultException.
            Assert.Throws<FaultException>(() => player.Play(DateTime.MinValue));
            player.Shutdown();
            // Shutdown removes the player from the count even though it never opened.
            Assert.Equal(0, HwndPassivePlayerInstanceHolder.GetCount());
        }
    }
}
