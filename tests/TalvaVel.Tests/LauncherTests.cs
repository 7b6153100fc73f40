/*
 * Checks that Launcher writes the per-user Run entry, publishes LauncherToggled on every Enable
 * and Disable call, and turns itself on during the first run only. Both tests act on the real
 * current-user registry and the shared Preferences instance.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void EnableAndDisableWriteTheRunValueAndPublish()
        {
            // CreateSubKey opens the key or creates it when missing, so the test runs on a clean
            // profile; Dispose just releases the handle.
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Dispose();
            var received = new List<bool>();
            void Handle(LauncherToggled message) => received.Add(message.Enabled);

            Publisher<LauncherToggled>.Subscribe(Handle);
            try
            {
                Launcher.Enable();
                Assert.True(Launcher.IsEnabled());
                Launcher.Disable();
                Assert.False(Launcher.IsEnabled());
                // Disabling again when already off still publishes, which is why three messages
                // are expected.
                Launcher.Disable();
            }
            finally
            {
                // The publisher is static, so a handler left subscribed after a failed assertion
                // would leak into other tests.
                Publisher<LauncherToggled>.Unsubscribe(Handle);
            }

            Assert.Equal(new[] { true, false, false }, received);
        }

        [Fact]
        public void TheFirstRunTurnsStartingWithWindowsOnOnlyOnce()
        {
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Dispose();
            // Clearing the flag and the entry makes the next Initiate behave as a first run.
            Preferences.Instance.StartupInitiated = false;
            Launcher.Disable();

            Launcher.Initiate(Preferences.Instance);
            Assert.True(Launcher.IsEnabled());
            Assert.True(Preferences.Instance.StartupInitiated);

            // Once StartupInitiated is set, Initiate must leave a disabled entry alone.
            Launcher.Disable();
            Launcher.Initiate(Preferences.Instance);
            Assert.False(Launcher.IsEnabled());
        }
    }
}
