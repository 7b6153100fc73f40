/*
 * Drives Product through the shared Preferences instance and the static Publisher. It checks that
 * Close stores the Silenced choice a ProductClosed handler makes, and that Disable and Enable
 * publish and persist only when the state actually changes.
 */
using System.Collections.Generic;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class ProductTests
    {
        [Fact]
        public void CloseStoresWhatTheHandlerLeavesAndTheNextCloseIsSilent()
        {
            // Starting unsilenced makes the first Close report Silent as false.
            Preferences.Instance.ProductSilenced = false;
            using var product = Product.Initiate(Preferences.Instance);
            var received = new List<bool>();
            void Handle(ProductClosed message)
            {
                received.Add(message.Silent);
                // Setting the flag here, inside the handler, is what Close is expected to save.
                message.Silenced = true;
            }

            Publisher<ProductClosed>.Subscribe(Handle);
            try
            {
                Product.Close();
                // Reload re-reads the stored preferences, so the assertion checks the saved value
                // rather than the one in memory.
                Preferences.Instance.Reload();
                Assert.True(Preferences.Instance.ProductSilenced);
                Product.Close();
            }
            finally
            {
                Publisher<ProductClosed>.Unsubscribe(Handle);
                // The flag is reset so the silenced state does not carry over into other tests
                // that share Preferences.
                Preferences.Instance.ProductSilenced = false;
            }

            Assert.Equal(new[] { false, true }, received);
        }

        [Fact]
        public void DisableAndEnablePublishAndPersistOnlyRealChanges()
        {
            Preferences.Instance.ProductEnabled = true;
            using var product = Product.Initiate(Preferences.Instance);
            var received = new List<bool>();
            void Handle(ProductToggled message) => received.Add(message.Enabled);

            Publisher<ProductToggled>.Subscribe(Handle);
            try
            {
                Product.Disable();
                // A second Disable while already disabled must publish nothing, so only one
                // message comes from each pair.
                Product.Disable();
                Preferences.Instance.Reload();
                Assert.False(Preferences.Instance.ProductEnabled);
                Product.Enable();
                Product.Enable();
                Preferences.Instance.Reload();
                Assert.True(Preferences.Instance.ProductEnabled);
            }
            finally
            {
                Publisher<ProductToggled>.Unsubscribe(Handle);
            }

            // One message for the change to disabled and one for the change back.
            Assert.Equal(new[] { false, true }, received);
        }
    }
}
