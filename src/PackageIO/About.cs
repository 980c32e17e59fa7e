/*
 * Holds the product's fixed text and checks a remote server for a newer build. The version check
 * reads a plain-text version from the server and compares it with the local Version string. The
 * download overload reuses that check and, only when it reports a difference, fetches a second
 * reply that names the file to download. The remaining methods show the composed info text or open
 * the website.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace PackageIO
{
    public class About
    {
        private static readonly string Product = "PackageIO";
        private static readonly string Author = "Example Studio";
        private static readonly string Title = "A program for modifying TORMETRO Package files";
        private static readonly string Description = "PackageIO is a program for modifying TORMETRO package files, such as PSKIT.BIG.";
        private static readonly string Version = "Version 1.00";
        private static readonly string Website = "https://pkgio.example/";
        private static readonly string Thanks = "This project is dedicated to my father, who has always taught me how to fix what is broken.";
        /// <summary>
        /// Static fields initialize in textual order, so PrintInfo must stay below the fields it
        /// joins, or those parts would come out empty.
        /// </summary>
        private static readonly string PrintInfo = Product + "\r\n\r\n" + Version + "\r\n\r\n" + "Description: " + Description + "\r\n" + "Author: " + Author + "\r\n" + Thanks + "\r\n\r\n" + "Website: " + Website;

        #region Methods

        public static bool CheckUpdate()
        {
            Network _Network = new Microsoft.VisualBasic.Devices.Network();
            try
            {
                if (!_Network.IsAvailable) { throw new Exception("Network is unavailable"); }
                // The reply has its CR-LF pairs removed and is compared with Version using a
                // binary, case-sensitive comparison, so any difference, older or newer, returns
                // true.
                return (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Version, new StreamReader(WebRequest.Create("https://pkgio.example/svn/AssemblyVersion").GetResponse().GetResponseStream()).ReadToEnd().Replace("\r\n", ""), false) != 0);
            }
            catch (Exception ex)
            {
                // Every failure, including the unavailable network, is rewrapped as a plain
                // Exception that keeps only the message, so callers cannot catch it by its
                // original type.
                throw new Exception("An exception occurred while updating: " + ex.Message);
            }
            finally
            {
                _Network = null;
            }
        }
        public static bool CheckUpdate(string DestinationDirectory, string DestinationFileName = "PackageIO.dll")
        {
            // This call runs outside the try, so its failure reaches the caller wrapped once by
            // the other overload, not twice.
            bool _UpdateAvailable = CheckUpdate();
            Network _Network = new Microsoft.VisualBasic.Devices.Network();
            try
            {
                if (_UpdateAvailable)
                {
                    if (!Directory.Exists(DestinationDirectory)) { throw new DirectoryNotFoundException("Error directory for downloading file not found"); }
                    string _Complete = Path.Combine(DestinationDirectory.Replace("\r\n", ""), DestinationFileName.Replace("\r\n", ""));
                    if (File.Exists(_Complete))
                    {
                        File.Delete(_Complete);
                        System.Threading.Thread.Sleep(50);
                    }
                    // The second reply is not the file itself: its text, stripped of CR-LF, is
                    // used as the address whose content DownloadFile saves to the combined path.
                    _Network.DownloadFile(new StreamReader(WebRequest.Create("https://pkgio.example/svn/PackageIO.xml").GetResponse().GetResponseStream()).ReadToEnd().Replace("\r\n", ""), _Complete);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("An exception occurred while updating file: " + ex.Message);
            }
            finally
            {
                _Network = null;
            }
        }
        public static void ShowMsgBox()
        {
            Interaction.MsgBox(PrintInfo, Microsoft.VisualBasic.MsgBoxStyle.Information, "About");
        }
        public static void LaunchWebsite()
        {
            Process.Start(Website);
        }

        #endregion
    }
}
