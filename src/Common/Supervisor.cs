/*
 * Runs the application inside a guarded start-up. Supervise starts logging, hooks the three
 * unhandled-exception sources, enforces a single instance through a named mutex and forces
 * software rendering. It then starts the service, tracker, launcher, product and updater, and only
 * after that runs the caller's action. Dispose undoes this roughly in reverse and stops the logger
 * last, so shutdown failures can still be logged. Both Supervise and Dispose need
 * Application.Current to exist.
 */
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Utilities;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace TalvaVel.Common
{
    internal class Supervisor : IDisposable
    {
        #region C'tors and dtor

        /// <summary>
        /// Values are copied here, so later changes to the Settings object have no effect.
        /// </summary>
        public Supervisor(Settings settings)
        {
            this._appId = settings.AppId;
            this._appName = settings.AppName;
            this._appPreferences = settings.AppPreferences;

            this._loggerDsn = settings.LoggerDsn;
            this._loggerRate = settings.LoggerRate;

            this._serviceKey = settings.ServiceKey;
            this._trackerKey = settings.TrackerKey;
            this._trackerUrl = settings.TrackerUrl;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Dispose may run after Supervise threw part-way through; the null checks skip
                    // services that never started.
                    this._updater?.Dispose();
                    this._product?.Dispose();
                    this._tracker?.Dispose();
                    this._service?.Dispose();
                    this._mutex?.Dispose();

                    AppDomain.CurrentDomain.UnhandledException -= HandleDomainException;

                    Application.Current.DispatcherUnhandledException -= HandleDispatcherException;

                    TaskScheduler.UnobservedTaskException -= HandleTaskException;

                    this._logger?.Dispose();
                }

                this._disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public methods

        public void Supervise(Action action)
        {
            // The logger starts first so every later step, the single-instance check included, can
            // report its failures.
            this._logger = Logger.Initiate(this._loggerDsn, this._loggerRate);

            AppDomain.CurrentDomain.UnhandledException += HandleDomainException;

            Application.Current.DispatcherUnhandledException += HandleDispatcherException;

            TaskScheduler.UnobservedTaskException += HandleTaskException;

            // The app id names a system-wide mutex, and isFirstRun is false when that mutex
            // already exists. Keeping it in a field holds it until disposal, and the throw stops
            // start-up before any service starts.
            this._mutex = new Mutex(true, this._appId, out bool isFirstRun);

            if (!isFirstRun)
            {
                throw new LocalException("Another instance is already running.");
            }

            // This setting covers the whole process, so every window renders in software.
            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;

            string servicePath = this.SelectDependencyPath("talvavel.dll");

            this._service = Service.Initiate(servicePath, this._serviceKey, this._appPreferences);
            this._tracker = Tracker.Initiate(this._trackerKey, this._trackerUrl, this._appPreferences);
            Launcher.Initiate(this._appPreferences);
            this._product = Product.Initiate(this._appPreferences);
            this._updater = new Updater(this._appName);

            action();
        }

        #endregion

        #region Private methods

        private string SelectDependencyPath(string file)
        {
            string architecture = "x64";

            // The native library sits in an architecture subfolder of the application directory:
            // x86 and Arm64 processes get x86 and arm64, and any other architecture falls back to
            // x64, e.g. BaseDirectory\arm64\file.
            if (RuntimeInformation.ProcessArchitecture == Architecture.X86)
            {
                architecture = "x86";
            }
            else if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
            {
                architecture = "arm64";
            }

            return Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory,
                architecture,
                file
            );
        }

        private void HandleDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, so other objects are logged in their
            // string form.
            if (e.ExceptionObject is Exception problem)
            {
                Logger.Fatal(problem);
            }
            else
            {
                Logger.Fatal(e.ExceptionObject.ToString()!);
            }
        }

        private void HandleDispatcherException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Fatal(e.Exception);

            // Marking the exception handled keeps the dispatcher, and so the application, running
            // after the error is logged.
            e.Handled = true;
        }

        private void HandleTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
        {
            Logger.Fatal(e.Exception);

            // Marking it observed stops the runtime from treating it as an unobserved task
            // exception.
            e.SetObserved();
        }

        #endregion

        #region Fields

        private readonly string _appId;
        private readonly string _appName;
        private readonly PreferencesBase _appPreferences;

        private readonly string _loggerDsn;
        private readonly float _loggerRate;

        private readonly string _serviceKey;
        private readonly string _trackerKey;
        private readonly string _trackerUrl;

        // These defer initialization and thus need to be disposed

        private Mutex? _mutex;
        private IDisposable? _logger;
        private IDisposable? _tracker;
        private IDisposable? _service;
        private IDisposable? _product;
        private IDisposable? _updater;

        private bool _disposed;

        #endregion
    }
}
