/*
 * Extends the Windows Forms browser to raise two native DWebBrowserEvents2 callbacks, navigation
 * errors and new-window requests, as cancellable .NET events. When the control builds its event
 * sink, a helper object is connected to the ActiveX instance's connection point. The helper copies
 * each callback's arguments into event data, raises the parent's event, then writes Cancel back
 * through the ref parameter. DetachSink disconnects this connection before the base detach runs.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

// Custom web browser wrapper that handles NewWindow3 and NavigateError events
namespace TalvaVel.Shared.Visuals.Forms
{
    internal class WebBrowser2 : WebBrowser
    {
        /// <summary>
        /// Connection between the helper and the ActiveX instance; null when not connected, which
        /// DetachSink checks.
        /// </summary>
        private AxHost.ConnectionPointCookie _cookie;
        /// <summary>
        /// Keeps the helper referenced for as long as the connection exists.
        /// </summary>
        private WebBrowserEvent2Helper _helper;

        public WebBrowser2() : base()
        { }
        // Occurs when a navigation fails
        public event WebBrowser2NavigateErrorEventHandler NavigateError;
        // Occurs when a new window is requested
        public event WebBrowser2NewWindow3EventHandler NewWindow3;
        // Attaches our helper
        [PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void CreateSink()
        {
            // Make sure to do the default work
            base.CreateSink();
            // Create an instance of the WebBrowserEvent2Helper class which 
            // helps us to sink the DWebBrowserEvents2 events
            this._helper = new WebBrowserEvent2Helper(this);
            // Attach the interface
            this._cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, this._helper, typeof(DWebBrowserEvents2));
        }
        // Detaches our helper
        [PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void DetachSink()
        {
            if (null != this._cookie)
            {
                // Disconnecting before the base detach stops further callbacks. Nulling the cookie
                // prevents a second Disconnect if DetachSink runs again.
                this._cookie.Disconnect();
                this._cookie = null;
            }
            base.DetachSink();
        }

        // This helper class is required to handle the events 
        //   of the native DWebBrowserEvents2 DIID
        private class WebBrowserEvent2Helper : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly WebBrowser2 _parent;

            public WebBrowserEvent2Helper(WebBrowser2 parent)
            {
                this._parent = parent;
            }

            // Bounce the event to our parent
            public void NavigateError(object pDisp, ref string url, ref string frame, ref int statusCode, ref bool cancel)
            {
                WebBrowser2NavigateErrorEventArgs e = new WebBrowser2NavigateErrorEventArgs();
                e.Url = url;
                e.Frame = frame;
                e.StatusCode = statusCode;
                // Handlers see the native cancel value first and may change it; the final value is
                // passed back to the browser through the ref parameter.
                e.Cancel = cancel;
                this._parent.OnNavigateError(e);
                cancel = e.Cancel;
            }

            // Bounce the event to our parent
            public void NewWindow3(ref object ppDisp, ref bool cancel, uint flags, string urlContext, string url)
            {
                WebBrowser2NewWindow3EventArgs e = new WebBrowser2NewWindow3EventArgs();
                e.Url = url;
                e.UrlContext = urlContext;
                e.Flags = flags;
                e.Cancel = cancel;
                this._parent.OnNewWindow3(e);
                // A handler that sets Cancel refuses the new window; the value goes back through
                // the ref parameter.
                cancel = e.Cancel;
            }
        }

        protected virtual void OnNavigateError(WebBrowser2NavigateErrorEventArgs e)
        {
            // Raising with no subscribers does nothing. The method is virtual, so subclasses can
            // intercept the event before handlers see it.
            this.NavigateError?.Invoke(this, e);
        }
        protected virtual void OnNewWindow3(WebBrowser2NewWindow3EventArgs e)
        {
            this.NewWindow3?.Invoke(this, e);
        }
    }
    // Event data for the NavigateError event
    public class WebBrowser2NavigateErrorEventArgs : CancelEventArgs
    {
        public string Url { get; set; }
        public string Frame { get; set; }
        /// <summary>
        /// Status code passed through unchanged from the native callback.
        /// </summary>
        public int StatusCode { get; set; }
    }
    // Event data for the NewWindow3 event
    public class WebBrowser2NewWindow3EventArgs : CancelEventArgs
    {
        public string Url { get; set; }
        public string UrlContext { get; set; }
        /// <summary>
        /// Raw flags from the native callback, passed through unchanged.
        /// </summary>
        public uint Flags { get; set; }
    }
}
