/*
 * Looks for a newer release in the background. Once the machine is online it reads the release
 * file on the assets host, whose first line is the newest version and second line its download
 * address, retrying with growing waits while the host can't be reached. When that version is newer
 * than the running one, a message box captioned with the application's name offers the download,
 * and Yes opens the address in the browser. Dispose cancels whatever is still pending.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using TalvaVel.Common.Extensions;
using TalvaVel.Common.Networking;

namespace TalvaVel.Common.Utilities
{
    internal class Updater : IDisposable
    {
        private static readonly string _address = "https://assets.talvavel.example/talvavel-release.txt";
        private static readonly TimeSpan _minDelay = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan _maxDelay = TimeSpan.FromHours(1);

        private readonly string _appName;
        private readonly CancellationTokenSource _cancellation = new();
        private bool _disposed;

        public Updater(string appName)
        {
            _appName = appName;

            var token = _cancellation.Token;

            Task.Run(() => CheckAsync(token));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _cancellation.Cancel();
                    _cancellation.Dispose();
                }

                _disposed = true;
            }
        }

        private async Task CheckAsync(CancellationToken token)
        {
            try
            {
                await Network.EnsureOnlineAsync(token).ConfigureAwait(false);

                var lines = (await ReadAsync(token).ConfigureAwait(false)).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                var version = Version.Parse(lines[0].Trim());
                var download = lines[1].Trim();

                if (version > Assembly.GetEntryAssembly().GetName().Version)
                {
                    Offer(version, download);
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Debug(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private static async Task<string> ReadAsync(CancellationToken token)
        {
            var delayer = new Delayer(_minDelay, _maxDelay);

            while (true)
            {
                try
                {
                    using var client = Provider.Provide();

                    return await client.GetTextAsync(_address, token).ConfigureAwait(false);
                }
                catch (HttpRequestException ex)
                {
                    Logger.Debug(ex);
                }

                await delayer.Delay(token).ConfigureAwait(false);
            }
        }

        private void Offer(Version version, string download)
        {
            var accepted = Application.Current.Dispatcher.Invoke(() => MessageBox.Show(
                $"Version {version} of {_appName} is available. Do you want to download it?",
                _appName,
                MessageBoxButton.YesNo,
                MessageBoxImage.Information) == MessageBoxResult.Yes);

            if (accepted)
            {
                Process.Start(new ProcessStartInfo(download) { UseShellExecute = true });
            }
        }
    }
}
