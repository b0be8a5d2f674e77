using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;
using TransitionCommon;

namespace WordTransitionHelper
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
            Application.Current.CheckAndDownloadUpdateCompleted += new CheckAndDownloadUpdateCompletedEventHandler(Current_CheckAndDownloadUpdateCompleted);
            // The completion handler is empty, so an update that downloads is only picked up on
            // the next launch.
            Application.Current.CheckAndDownloadUpdateAsync();
            InstallStateChanged += new EventHandler(App_InstallStateChanged);
        }

        void App_InstallStateChanged(object sender, EventArgs e)
        {
            switch (Application.Current.InstallState)
            {
                case InstallState.Installed:
                    // On install, copies the resource package into isolated storage so an offline
                    // out-of-browser start can read it; on uninstall or a failed install, the copy
                    // is deleted.
                    addLocFile();
                    break;
                case InstallState.NotInstalled:
                case InstallState.InstallFailed:
                    removeLocFile();
                    break;
            }
        }

        public const String oobFolder = "OfficeTransition";

        public const String oobFile = "OneNoteResources.zip";

        private void addLocFile()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                int _bufferSize = 10000;
                int _byteCount = 0;
                byte[] _buffer = new byte[_bufferSize];

                using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(oobFile, FileMode.Create, isolatedStorageFile))
                {
                    // The whole package is copied from its start, until a read returns nothing.
                    ConfigManager.ResourceZIP.Stream.Position = 0;
                    do
                    {
                        _byteCount = ConfigManager.ResourceZIP.Stream.Read(_buffer, 0, _bufferSize);
                        isolatedStorageFileStream.Write(_buffer, 0, _byteCount);
                    } while (_byteCount > 0);
                    isolatedStorageFileStream.Close();
                }
            }
        }

        private void addUri(string uri)
        {
            IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
            appSettings.Add("ResourceURI", uri);
        }

        private Stream LoadFile()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The stream is returned open and the caller owns it. OpenOrCreate gives an empty
                // file if the package was never saved.
                return new IsolatedStorageFileStream(oobFile, System.IO.FileMode.OpenOrCreate, FileAccess.Read, isolatedStorageFile);
            }
        }

        private void removeLocFile()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isolatedStorageFile.FileExists(oobFile)) isolatedStorageFile.DeleteFile(oobFile);
            }
        }

        void Current_CheckAndDownloadUpdateCompleted(object sender, CheckAndDownloadUpdateCompletedEventArgs e)
        {
           
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            bool hasInitParam = false;
            if (e.InitParams.ContainsKey("ResourceZIP"))
            {
                StreamResourceInfo sri = Application.GetResourceStream(new Uri(e.InitParams["ResourceZIP"], UriKind.Relative));
                if (sri != null)
                {
                    ConfigManager.ReadCompleted(sri.Stream);
                    hasInitParam = true;
                }
            }

            if (hasInitParam == false)
            {
                // Uses the local copy when running out of browser without a network; every other
                // case loads from a URI, unless none was ever stored.
                if (Application.Current.IsRunningOutOfBrowser && !NetworkInterface.GetIsNetworkAvailable())
                {
                    ConfigManager.ReadCompleted(LoadFile());
                }
                else
                {
                    if (e.InitParams.ContainsKey("ResourceZIP"))
                    {
                        IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
                        // Remembers the latest package URI so a later start without the
                        // ResourceZIP parameter can reuse it.
                        if (appSettings.Contains("ResourceURI")) appSettings["ResourceURI"] = e.InitParams["ResourceZIP"];
                        else appSettings.Add("ResourceURI", e.InitParams["ResourceZIP"]);
                        ConfigManager.LoadZIPResource(appSettings["ResourceURI"].ToString());
                    }
                    else
                    {
                        IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
                        // With no URI ever stored, as after an install from the package inside the
                        // app, the installed copy is read.
                        if (!appSettings.Contains("ResourceURI")) ConfigManager.ReadCompleted(LoadFile());
                        else ConfigManager.LoadZIPResource(appSettings["ResourceURI"].ToString());
                    }
                }
            }
            // Set in every branch, so the loading screen appears while the package may still be
            // downloading.
            this.RootVisual = new LoadingPresenter();
        }

        private void Application_Exit(object sender, EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                // For production applications this error handling should be replaced with something that will 
                // report the error to the website and stop the application.
                e.Handled = true;
                // Reports the error later through the dispatcher, so the handler returns at once
                // with the exception marked handled.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Escapes backslashes and turns double quotes into single quotes, so the message
                // stays inside the JavaScript string literal built below.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n");

                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
