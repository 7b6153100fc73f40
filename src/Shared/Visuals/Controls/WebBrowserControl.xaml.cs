/*
 * Wraps a Windows Forms browser control so WPF views can use it. The constructor puts a
 * WebBrowser2 inside a WindowsFormsHost and turns off its context menu, script error prompts and
 * shortcuts. It then re-raises the browser's navigation events as this control's own events.
 * Setting Source navigates at once through OnSourceChanged, and Reload navigates to Source again
 * rather than refreshing the current page.
 */
using TalvaVel.Shared.Visuals.Forms;
using System.Windows;
using System.Windows.Controls;
using WinForms = System.Windows.Forms;

namespace TalvaVel.Shared.Visuals.Controls
{
	internal class WebBrowserControl : ContentControl
	{
		public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
			"Source",
			typeof(string),
			typeof(WebBrowserControl),
			new PropertyMetadata(null, OnSourceChanged));

		private readonly WebBrowser2 _browser;

		public string Source
		{
			get { return (string)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public event WinForms.WebBrowserDocumentCompletedEventHandler DocumentCompleted;
		public event WinForms.WebBrowserNavigatedEventHandler Navigated;
		public event WinForms.WebBrowserNavigatingEventHandler Navigating;
		public event WebBrowser2NavigateErrorEventHandler NavigateError;
		public event WebBrowser2NewWindow3EventHandler NewWindow3;

		public WebBrowserControl()
		{
            var host = new WinForms.Integration.WindowsFormsHost();
            _browser = new WebBrowser2();
            _browser.IsWebBrowserContextMenuEnabled = false;
			_browser.ScriptErrorsSuppressed = true;
            _browser.WebBrowserShortcutsEnabled = false;
			// Each handler passes on the original sender and arguments. A subscriber that sets
			// Cancel on those arguments therefore acts on the hosted browser's own navigation.
			_browser.DocumentCompleted += (s, e) => DocumentCompleted?.Invoke(s, e);
			_browser.Navigated += (s, e) => Navigated?.Invoke(s, e);
			_browser.Navigating += (s, e) => Navigating?.Invoke(s, e);
			_browser.NavigateError += (s, e) => NavigateError?.Invoke(s, e);
			_browser.NewWindow3 += (s, e) => NewWindow3?.Invoke(s, e);
			host.Child = _browser;
			Content = host;
		}

		public void Navigate(string target)
		{
			_browser.Navigate(target);
		}

		public void NavigateToString(string content)
		{
			// Assigning DocumentText loads the string as the page but leaves Source unchanged, so
			// a later Reload returns to Source.
			_browser.DocumentText = content;
		}

		public void Refresh()
		{
			_browser.Refresh();
		}

		public void Reload()
		{
			_browser.Navigate(Source);
		}

		private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (WebBrowserControl)d;
			// Every new value, including null, goes straight to Navigate; nothing here checks for
			// null or empty.
			control.Navigate(e.NewValue as string);
		}
	}
}
