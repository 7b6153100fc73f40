/*
 * Stand-in for the Hardcodet.Wpf.TaskbarNotification namespace of the Hardcodet.NotifyIcon.Wpf
 * package, which is not served here. The tray icon itself is H.NotifyIcon.Wpf's TaskbarIcon, which
 * answers the same XAML namespace; this file gives MainWindow the balloon members it calls and
 * hands them on to that icon's notifications.
 */
using H.NotifyIcon;
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification
{
    internal enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    internal static class TaskbarIconExtensions
    {
        public static void ShowBalloonTip(this TaskbarIcon icon, string title, string message, BalloonIcon symbol)
        {
            // An icon declared in XAML is created only once its window shows, and a notification
            // needs a created icon.
            if (!icon.IsCreated)
            {
                icon.ForceCreate();
            }

            icon.ShowNotification(title, message, (NotificationIcon)symbol);
        }
    }
}
