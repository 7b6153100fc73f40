/*
 * The entry point. Windows only hide, so the application shuts down explicitly, through
 * Product.Quit. Start-up reads the addresses and keys from App.config and runs inside Supervisor:
 * it creates the main window with the magnifier's body, shows the start-up notice and opens the
 * product. A second instance ends quietly, and exit disposes the Supervisor.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Media.Imaging;
using TalvaVel.Common;
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Utilities;
using TalvaVel.Shared.Visuals.Windows;
using TalvaVel.Vision.Utilities;
using TalvaVel.Vision.Visuals.Components;

namespace TalvaVel.Vision
{
    internal class App : Application
    {
        #region Public static methods

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        #endregion

        #region Protected methods

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            var settings = new Settings
            {
                AppId = "TalvaVel.Vision",
                AppName = "TalvaVel Vision",
                AppPreferences = Preferences.Instance,
                LoggerDsn = ConfigurationManager.AppSettings["LoggerDsn"],
                ServiceKey = ConfigurationManager.AppSettings["ServiceKey"],
                TrackerKey = ConfigurationManager.AppSettings["TrackerKey"],
                TrackerUrl = ConfigurationManager.AppSettings["TrackerUrl"],
            };

            this._supervisor = new Supervisor(settings);

            try
            {
                this._supervisor.Supervise(() =>
                {
                    var window = new MainWindow
                    {
                        Caption = settings.AppName,
                        Icon = Load("Window.png"),
                        ActiveIcon = Load("Active.png"),
                        InactiveIcon = Load("Inactive.png"),
                        Homepage = "https://www.talvavel.example/vision",
                        Body = new BodyComponent(),
                    };

                    this.MainWindow = window;

                    window.Initiate();

                    Product.Open();
                });
            }
            catch (LocalException problem)
            {
                // Another instance is running: nothing was shown, so this one just ends.
                Logger.Debug(problem);

                this.Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            this._supervisor?.Dispose();

            base.OnExit(e);
        }

        #endregion

        #region Private static methods

        private static BitmapImage Load(string name)
        {
            return new BitmapImage(new Uri($"pack://application:,,,/Vision/Resources/{name}"));
        }

        #endregion

        #region Fields

        private Supervisor? _supervisor;

        #endregion
    }
}
