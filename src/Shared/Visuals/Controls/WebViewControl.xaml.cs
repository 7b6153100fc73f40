/*
 * Wraps the WebView2 control and delays its start-up. The WebView2 is created on the first Loaded
 * event, and its core is initialised asynchronously with an environment from WebView2Runtime.
 * Until the core exists, Navigate and NavigateToString only store the latest request in _request.
 * HandleInitializationCompleted then locks down the browser settings, forwards navigation events
 * and replays that request, or falls back to Source. If the browser process exits, the whole view
 * is torn down and rebuilt; renderer failures are answered with a reload.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalvaVel.Shared.Visuals.Controls
{
	internal class WebViewControl : ContentControl
	{
		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
			"Source",
			typeof(string),
			typeof(WebViewControl),
			new PropertyMetadata(null, OnSourceChanged));

		private WebView2 _view;
		/// <summary>
		/// Holds only the last request made before the core was ready. Each new call replaces the
		/// previous one, so earlier requests are lost.
		/// </summary>
		private Request _request;

		public string Source
		{
			get { return (string)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
		public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
		public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;

		public WebViewControl()
		{
			Loaded += HandleLoaded;
		}

		public void Navigate(string target)
		{
			if (_view != null && _view.CoreWebView2 != null)
				_view.CoreWebView2.Navigate(target);
			else
                _request = new Request
                {
                    Target = target
                };
        }

        public void NavigateToString(string content)
		{
			if (_view != null && _view.CoreWebView2 != null)
				_view.CoreWebView2.NavigateToString(content);
			else
                _request = new Request
                {
                    Content = content
                };
        }

		public void Refresh()
		{
			// Does nothing while the view or its core is missing, and unlike Navigate it stores no
			// request.
			_view?.CoreWebView2?.Reload();
		}

		public void Reload()
		{
			Navigate(Source);
		}

		private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (WebViewControl)d;
			control.Navigate(e.NewValue as string);
		}

		private void HandleLoaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing first means a later unload and reload of the control does not start
			// another initialisation.
			Loaded -= HandleLoaded;
			Initialize();
		}

		private void HandleInitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			try
			{
				_view.CoreWebView2InitializationCompleted -= HandleInitializationCompleted;
				// If initialisation failed, nothing is set up, _request stays pending and the view
				// stays blank.
				if (e.IsSuccess)
				{
					_view.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
					_view.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
					_view.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
					_view.CoreWebView2.Settings.AreDevToolsEnabled = false;
					_view.CoreWebView2.Settings.AreHostObjectsAllowed = false;
					_view.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;
					_view.CoreWebView2.Settings.IsPinchZoomEnabled = false;
					_view.CoreWebView2.Settings.IsStatusBarEnabled = false;
					_view.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
					_view.CoreWebView2.Settings.IsWebMessageEnabled = false;
					_view.CoreWebView2.Settings.IsZoomControlEnabled = false;
					_view.CoreWebView2.ContextMenuRequested += HandleContextMenuRequested;
					_view.CoreWebView2.ProcessFailed += HandleProcessFailed;
					// These forwarders are attached to each new core. Subscribers to this
					// control's events, such as WebControl, therefore keep receiving them after a
					// rebuild.
					_view.CoreWebView2.NavigationCompleted += (s, p) => NavigationCompleted?.Invoke(s, p);
					_view.CoreWebView2.NavigationStarting += (s, p) => NavigationStarting?.Invoke(s, p);
					_view.CoreWebView2.NewWindowRequested += (s, p) => NewWindowRequested?.Invoke(s, p);
					if (_request != null)
					{
						// Content takes precedence over Target; an empty content string falls
						// through to Target.
						if (!string.IsNullOrEmpty(_request.Content))
							_view.CoreWebView2.NavigateToString(_request.Content);
						else if (_request.Target != null)
							_view.CoreWebView2.Navigate(_request.Target);
						_request = null;
					}
					else if (!string.IsNullOrEmpty(Source))
                        _view.CoreWebView2.Navigate(Source);
				}
			}
			catch (Exception)
			{
                // Ignored
			}
		}

		private static void HandleContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
		{
			e.Handled = true;
		}

		private void HandleProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
		{
			// A browser process exit leaves the core unusable, so the view is rebuilt. Renderer
			// failures keep the core and only reload the page, rebuilding if the reload itself
			// throws. All other failure kinds are ignored.
			if (e.ProcessFailedKind == CoreWebView2ProcessFailedKind.BrowserProcessExited)
                Recreate();
			else if (e.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessExited ||
				e.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessUnresponsive ||
				e.ProcessFailedKind == CoreWebView2ProcessFailedKind.FrameRenderProcessExited)
			{
				try
				{
					_view.CoreWebView2.Reload();
				}
				catch (Exception)
				{
					Recreate();
				}
			}
		}

		private async void Initialize()
		{
			try
			{
				// Skipped while a view already exists, so a repeated call before Terminate does
				// nothing.
				if (_view == null)
				{
					_view = new WebView2();
					_view.CoreWebView2InitializationCompleted += HandleInitializationCompleted;
					Content = _view;
					// Content is assigned before the awaits, so the new view is in place while its
					// core starts. Results arrive through HandleInitializationCompleted, and
					// exceptions from either await are swallowed.
					var environment = await TalvaVel.Common.Utilities.WebView2Runtime.CreateEnvironmentAsync();
					await _view.EnsureCoreWebView2Async(environment);
				}
			}
			catch (Exception)
			{
				// Ignored
			}
		}

		private void Recreate()
		{
			Terminate();
			Initialize();
		}

		private void Terminate()
		{
			// Content is cleared before Dispose so the disposed view is no longer displayed.
			// Setting _view to null lets Initialize build a new one and makes Navigate queue
			// requests in the meantime.
			Content = null;
			_view?.Dispose();
			_view = null;
		}

		/// <summary>
		/// A pending navigation: either a Target address or HTML Content.
		/// </summary>
		private class Request
		{
			public string Target { get; set; }

			public string Content { get; set; }
		}
	}
}
