using System;
using Microsoft.VisualBasic.ApplicationServices;

namespace tormetro_world_cup_hash_fixer.My
{
    /// <summary>
    /// The program's My.Computer, for the checksum classes' file overloads, and My.Application.
    /// </summary>
    internal static class MyProject
    {
        private static MyApplication application;

        internal static MyComputer Computer { get; } = new MyComputer();

        internal static MyApplication Application => application ?? (application = new MyApplication());
    }

    internal class MyComputer : Microsoft.VisualBasic.Devices.Computer
    {
    }

    /// <summary>
    /// The program's My.Application: it starts the window and closes with it.
    /// </summary>
    internal class MyApplication : WindowsFormsApplicationBase
    {
        internal MyApplication() : base(AuthenticationMode.Windows)
        {
            IsSingleInstance = false;
            EnableVisualStyles = true;
            SaveMySettingsOnExit = true;
            ShutdownStyle = ShutdownMode.AfterMainFormCloses;
        }

        protected override void OnCreateMainForm()
        {
            MainForm = new MainForm();
        }

        [STAThread]
        internal static void Main(string[] args)
        {
            MyProject.Application.Run(args);
        }
    }
}
