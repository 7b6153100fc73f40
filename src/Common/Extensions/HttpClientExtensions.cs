/*
 * Reads a web address as text: a status outside 2xx throws HttpRequestException, and the token
 * cancels the request.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TalvaVel.Common.Extensions
{
    internal static class HttpClientExtensions
    {
        public static async Task<string> GetTextAsync(this HttpClient client, string address, CancellationToken token)
        {
            using var response = await client.GetAsync(address, token).ConfigureAwait(false);

            response.EnsureSuccessStatusCode();

            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
    }
}
