/*
 * Entry point that keeps the app to one running instance with a named mutex. The process that
 * acquires the mutex sets up networking and runs the WPF application. A later process instead
 * tries to bring the existing window to the front and shows a message box if it cannot. Logging is
 * set up before the instance check. AllowMultipleInstances closes the mutex early so that a new
 * instance can start.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using TalriZo.Utils;

namespace TalriZo
{
    public class Program
    {
        // This is the GUID that has been assigned to this application
        private const string MutexId = "C4EB1AA3-7413-41A5-BDE1-23594C1589B2";

        /// <summary>
        /// Created when Program is first used, without taking ownership; ownership is claimed later
        /// by the zero-timeout wait.
        /// </summary>
        private static readonly Mutex Mutex = new Mutex(false, MutexId);

        [STAThread]
        private static void Main()
        {
            // The using block disposes the mutex when Main returns, including after the early
            // return for a second instance.
            using (Mutex)
            {
                SetupLogger();

                if (IsInstanceAlreadyRunning(Mutex))
                {
                    OnInstanceAlreadyRunning();
                    return;
                }

                var app = new App();
                SetupNetworking();
                RunApplication(app);
            }
        }

        public static void AllowMultipleInstances()
        {
            // Closing this process's handle lets a new process create and own the named mutex.
            Mutex.Dispose();
        }

        private static bool IsInstanceAlreadyRunning(WaitHandle mutex)
        {
            // A zero timeout tests the mutex without blocking: WaitOne returns true and takes
            // ownership when the mutex is free, and false when another process holds it.
            return !mutex.WaitOne(0, false);
        }

        private static void OnInstanceAlreadyRunning()
        {
            Analytics.SendEvent("startup", "instance_already_running");
            if (ActivateAlreadyRunningWindow())
            {
                return;
            }

            Analytics.SendEvent("startup", "cant_activate_other_instance");
            MessageBox.Show("An instance of AudioRelay is already running but we couldn't restore it." + Environment.NewLine +
                            "Please try to open or close this other instance instead.", "AudioRelay is already running",
                MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private static bool ActivateAlreadyRunningWindow()
        {
            var otherProc = FindTheOtherAudioRelayProcess();
            if (otherProc == null)
            {
                return false;
            }

            return WindowsInterop.BringWindowToFront(otherProc, AppUtils.WindowTitle);
        }

        private static Process? FindTheOtherAudioRelayProcess()
        {
            var currentProcess = Process.GetCurrentProcess();
            var audioRelayProcesses = Process.GetProcessesByName(currentProcess.ProcessName);
            // Any other process with the same process name qualifies, and the first match in the
            // list is used.
            return audioRelayProcesses.FirstOrDefault(t => t.Id != currentProcess.Id);
        }

        private static void SetupLogger()
        {
            Logger.Initialize();
        }

        private static void SetupNetworking()
        {
            // Assigning replaces the whole set of allowed protocols, so connections made through
            // ServicePointManager use only TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        private static void RunApplication(Application app)
        {
            app.Run();
        }
    }
}
