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
}
