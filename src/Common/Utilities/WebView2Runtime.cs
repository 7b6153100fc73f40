/*
 * Tells whether the WebView2 runtime is installed, and creates the browser environment the web
 * views share. Its user data folder sits under the user's local application data, in a folder
 * named after the application, because the default beside the executable may not be writable.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace TalvaVel.Common.Utilities
{
    internal static class WebView2Runtime
    {
        public static bool Available
        {
            get
            {
                try
                {
                    return !string.IsNullOrEmpty(CoreWebView2Environment.GetAvailableBrowserVersionString());
                }
                catch (Exception ex)
                {
                    // WebNotFoundException and a missing loader both mean the runtime can't be used.
                    Logger.Debug(ex);

                    return false;
                }
            }
        }

        public static Task<CoreWebView2Environment> CreateEnvironmentAsync()
        {
            var folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Assembly.GetEntryAssembly().GetName().Name,
                "WebView2");

            return CoreWebView2Environment.CreateAsync(null, folder);
        }
    }
}
