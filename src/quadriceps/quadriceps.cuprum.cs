using System;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.Devices;
using Microsoft.VisualBasic.MyServices;

namespace quadriceps.cuprum
{
    /// <summary>
    /// The program's My.Computer: its file system for the checksum classes' file overloads.
    /// </summary>
    internal static class Computer
    {
        private static readonly Microsoft.VisualBasic.Devices.Computer Instance = new Microsoft.VisualBasic.Devices.Computer();

        internal static FileSystemProxy FileSystem => Instance.FileSystem;
    }

    /// <summary>
    /// The program's My.Application: it starts the window and closes with it.
    /// </summary>
    internal class Application : WindowsFormsApplicationBase
    {
        /// <summary>
        /// Whether My.Settings is saved when the program shuts down.
        /// </summary>
        internal static new bool SaveMySettingsOnExit = true;

        /// <summary>
        /// Raised when the program shuts down, after the main form has closed.
        /// </summary>
        internal static new event ShutdownEventHandler Shutdown;

        internal Application() : base(AuthenticationMode.Windows)
        {
            IsSingleInstance = false;
            EnableVisualStyles = true;
            ShutdownStyle = ShutdownMode.AfterMainFormCloses;
            base.Shutdown += (sender, e) => Shutdown?.Invoke(sender, e);
        }

        protected override void OnCreateMainForm()
        {
            MainForm = new playfulness.dithyrambic();
        }

        [STAThread]
        internal static void Main(string[] args)
        {
            new Application().Run(args);
        }
    }
}
