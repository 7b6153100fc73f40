/*
 * Checks that both network waits stop with an OperationCanceledException when their token is
 * already cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TalvaVel.Common.Networking;
using Xunit;

namespace TalvaVel.Tests
{
    public class NetworkTests
    {
        [Fact]
        public async Task WaitingEndsWhenTheTokenIsCancelled()
        {
            using var cancellation = new CancellationTokenSource();
            // Cancelling first means neither method may succeed before it checks the token.
            // ThrowsAnyAsync also accepts derived types such as TaskCanceledException.
            cancellation.Cancel();

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => Network.EnsureAvailableAsync(cancellation.Token));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => Network.EnsureOnlineAsync(cancellation.Token));
        }
    }
}
