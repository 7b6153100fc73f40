/*
 * Waits for the network. EnsureAvailableAsync returns once Windows reports any network as
 * available; EnsureOnlineAsync returns once an interface that is up and not a loopback has a
 * gateway. Both check at once, then again after growing waits of one second up to half a minute,
 * and throw OperationCanceledException when the token is cancelled first.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

using TalvaVel.Common.Utilities;

namespace TalvaVel.Common.Networking
{
    internal static class Network
    {
        private static readonly TimeSpan _minDelay = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan _maxDelay = TimeSpan.FromSeconds(30);

        public static Task EnsureAvailableAsync(CancellationToken token)
        {
            return WaitAsync(NetworkInterface.GetIsNetworkAvailable, token);
        }

        public static Task EnsureOnlineAsync(CancellationToken token)
        {
            return WaitAsync(IsOnline, token);
        }

        private static async Task WaitAsync(Func<bool> check, CancellationToken token)
        {
            var delayer = new Delayer(_minDelay, _maxDelay);

            while (true)
            {
                token.ThrowIfCancellationRequested();

                if (check())
                {
                    return;
                }

                await delayer.Delay(token).ConfigureAwait(false);
            }
        }

        private static bool IsOnline()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Any(adapter =>
                adapter.OperationalStatus == OperationalStatus.Up &&
                adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                adapter.GetIPProperties().GatewayAddresses.Count > 0);
        }
    }
}
