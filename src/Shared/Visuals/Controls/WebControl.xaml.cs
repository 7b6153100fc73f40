/*
 * Picks the browser engine once, at construction. If the WebView2 runtime is reported available it
 * hosts a WebViewControl, otherwise a WebBrowserControl, and binds the inner control's Source one
 * way to this control's Source. With either engine, navigations to a host other than Source's and
 * requests for new windows are cancelled and passed to the system browser through OpenInBrowser.
 * Restart sends the inner control to Source again.
 */
using TalvaVel.Shared.Visuals.Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace TalvaVel.Shared.Visuals.Controls
{
    internal class WebControl : ContentControl
	{
		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
			"Source",
			typeof(string),
			typeof(WebControl),
			new PropertyMetadata(null));

		public string Source
		{
			get { return (string)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public WebControl()
		{
			// Setting this control's Source flows through this one-way binding into whichever
			// inner control is created below, which then navigates.
			var source = new System.Windows.Data.Binding("Source")
			{
				Source = this,
				Mode = System.Windows.Data.BindingMode.OneWay
			};
			if (TalvaVel.Common.Utilities.WebView2Runtime.Available)
			{
				var view = new WebViewControl();
                Content = view;
				view.NavigationStarting += HandleWebViewNavigationStarting;
				view.NewWindowRequested += HandleWebViewNewWindowRequested;
				view.SetBinding(WebViewControl.SourceProperty, source);
			}
			else
			{
				var browser = new WebBrowserControl();
                Content = browser;
				browser.Navigating += HandleWebBrowserNavigating;
				browser.NavigateError += HandleWebBrowserNavigateError;
				browser.NewWindow3 += HandleWebBrowserNewWindow3;
				browser.SetBinding(WebBrowserControl.SourceProperty, source);
			}
        }

		public void Restart()
		{
            if (Content is WebViewControl view)
                view.Reload();
			else if (Content is WebBrowserControl browser)
				browser.Reload();
		}

		private void HandleWebBrowserNavigateError(object sender, WebBrowser2NavigateErrorEventArgs e)
		{
			// Every navigation error is marked cancelled, with no other handling.
			e.Cancel = true;
		}

		private void HandleWebBrowserNavigating(object sender, WinForms.WebBrowserNavigatingEventArgs e)
		{
			try
			{
				var source = new Uri(Source);
				if (source.Host != e.Url.Host)
				{
					OpenInBrowser(e.Url.AbsoluteUri);
					e.Cancel = true;
				}
			}
			catch
			{
				// Ignored
			}
		}

		private void HandleWebBrowserNewWindow3(object sender, WebBrowser2NewWindow3EventArgs e)
		{
			try
			{
				OpenInBrowser(e.Url);
				e.Cancel = true;
			}
			catch
			{
				// Ignored
			}
		}

		private void HandleWebViewNavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
		{
			try
			{
				var source = new Uri(Source);
				// Same host check as the legacy handler. A start URI that cannot be parsed also
				// lands in the catch, so that navigation proceeds.
				var start = new Uri(e.Uri);
				if (source.Host != start.Host)
				{
					OpenInBrowser(e.Uri);
					e.Cancel = true;
				}
			}
			catch
			{
				// Ignored
			}
		}

		private void HandleWebViewNewWindowRequested(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NewWindowRequestedEventArgs e)
		{
			try
			{
				// Setting Handled without supplying a new window stops WebView2 from opening a
				// window of its own.
				OpenInBrowser(e.Uri);
				e.Handled = true;
			}
			catch
			{
				// Ignored
			}
		}

		/// <summary>
		/// Only absolute http and https addresses are started. Anything else, such as a mailto
		/// link, is dropped silently, even though the callers still cancel it.
		/// </summary>
		private static void OpenInBrowser(string target)
		{
			Uri uri;
			if (Uri.TryCreate(target, UriKind.Absolute, out uri) &&
				(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				System.Diagnostics.Process.Start(uri.AbsoluteUri);
		}
	}
}
