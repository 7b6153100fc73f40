/*
 * Hands out HttpClient instances over one shared handler; passing false keeps that handler alive
 * when a client is disposed, so its connections are reused.
 */
using System.Net.Http;

namespace TalvaVel.Common.Utilities
{
    internal static class Provider
    {
        private static readonly HttpClientHandler _handler = new();

        public static HttpClient Provide()
        {
            return new HttpClient(_handler, false);
        }
    }
}
