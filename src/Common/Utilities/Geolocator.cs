/*
 * Finds the user's country code by first waiting for the network to become available and then
 * online, and then polling a public lookup endpoint until it answers. LocateAsync owns a
 * three-minute budget token that every later step shares. Each wait step also gets its own
 * one-minute cap linked to that budget, and its failures are swallowed so the query still runs.
 * Any cancellation or error ends with null instead of an exception.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using TalvaVel.Common.Extensions;
using TalvaVel.Common.Networking;

namespace TalvaVel.Common.Utilities
{
    internal static class Geolocator
    {
        private static readonly string _address = "https://ipinfo.io/country";
        private static readonly TimeSpan _ensureTimeout = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan _locateTimeout = TimeSpan.FromMinutes(3);
        private static readonly TimeSpan _queryInterval = TimeSpan.FromSeconds(20);

        public static async Task<string> LocateAsync()
        {
            string code = null;

            try
            {
                // All three steps share this token, so time spent waiting for the network comes
                // out of query time. If both waits reach their one-minute caps, about one minute
                // remains, room for only a few attempts 20 seconds apart.
                using var timeoutCts = new CancellationTokenSource(_locateTimeout);

                await EnsureAvailableAsync(timeoutCts.Token).ConfigureAwait(false);
                await EnsureOnlineAsync(timeoutCts.Token).ConfigureAwait(false);
                code = await QueryAsync(timeoutCts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException ex)
            {
                // Reached when the three-minute budget expires, usually during QueryAsync's delay;
                // code stays null.
                Logger.Debug(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return code;
        }

        private static async Task EnsureAvailableAsync(CancellationToken token)
        {
            try
            {
                using var timeoutCts = new CancellationTokenSource(_ensureTimeout);
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token);
                await Network.EnsureAvailableAsync(linkedCts.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        }

        private static async Task EnsureOnlineAsync(CancellationToken token)
        {
            try
            {
                using var timeoutCts = new CancellationTokenSource(_ensureTimeout);
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutCts.Token);
                await Network.EnsureOnlineAsync(linkedCts.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.Debug(ex);
            }
        }

        private static async Task<string> QueryAsync(CancellationToken token)
        {
            string code = null;

            // Only null counts as failure, so an empty response body ends the loop with an empty
            // string instead of retrying.
            while (code == null)
            {
                code = await ReadAsync(token).ConfigureAwait(false);

                if (code == null)
                {
                    await Task.Delay(_queryInterval, token).ConfigureAwait(false);
                }
            }

            return code;
        }

        private static async Task<string> ReadAsync(CancellationToken token)
        {
            string code = null;

            // A cancellation raised while the budget token is still live, such as the HTTP
            // client's own timeout, is treated like a failed request and yields null so the caller
            // retries; once the budget is cancelled, the exception passes through and stops the
            // polling.
            try
            {
                using var client = Provider.Provide();

                var value = await client.GetTextAsync(_address, token).ConfigureAwait(false);
                code = value.Trim();
            }
            catch (OperationCanceledException) when (!token.IsCancellationRequested)
            {
                // ignores the timeout exception
            }
            catch (HttpRequestException)
            {
                // ignores the request exception
            }

            return code;
        }
    }
}
