/*
 * The part of the browser's native DWebBrowserEvents2 event interface that WebBrowser2 listens to:
 * navigation errors and new-window requests, dispatched by their DISPIDs. The delegates carry
 * them as WebBrowser2's cancellable .NET events.
 */
using System.Runtime.InteropServices;

namespace TalvaVel.Shared.Visuals.Forms
{
    [ComImport]
    [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(271)]
        void NavigateError(
            [In, MarshalAs(UnmanagedType.IDispatch)] object pDisp,
            [In] ref string url,
            [In] ref string frame,
            [In] ref int statusCode,
            [In, Out] ref bool cancel);

        [DispId(273)]
        void NewWindow3(
            [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp,
            [In, Out] ref bool cancel,
            [In] uint flags,
            [In, MarshalAs(UnmanagedType.BStr)] string urlContext,
            [In, MarshalAs(UnmanagedType.BStr)] string url);
    }

    public delegate void WebBrowser2NavigateErrorEventHandler(object sender, WebBrowser2NavigateErrorEventArgs e);

    public delegate void WebBrowser2NewWindow3EventHandler(object sender, WebBrowser2NewWindow3EventArgs e);
}
