/*
 * Tests the hash fixer's main window, its themed controls, the PackageIO reader and writer, and
 * the CRC. OnUiThread runs all window work on a new STA background thread with a time limit, and
 * rethrows its exception on the test thread. WithForm shows a MainForm before handing it to the
 * test. Mouse and Press feed raw mouse messages to a control's WndProc, and Answer arms a timer
 * that replies in turn to the modal dialogs the form opens. PackageWith builds a package with
 * StfsPackageBuilder, and SaveIn checks its hashes and reads back the embedded file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using tormetro_world_cup_hash_fixer;
using Xunit;

// WinForms and GDI+ under Mono crash when two test classes drive windows at once: run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program's window and its parts. WinForms under Mono wants one UI thread at a time, so
    /// every form runs here, on its own STA thread, with a time limit.
    /// </summary>
    public class ProgramTests
    {
        private static T Find<T>(Control form, string name) where T : Control
        {
            // Searches every nested level by name; Single throws on no match or on several, so the
            // names must be unique in the form.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void OnUiThread(Action body)
        {
            // Set on the worker thread and read only after Join, so the exception crosses back to
            // the test thread.
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            // WinForms windows, and the common file dialogs above all, need a single-threaded
            // apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread that hangs past the limit does not keep the test process alive.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the UI thread did not finish in time");
            if (failure != null)
            {
                // ExceptionDispatchInfo rethrows with the original stack trace rather than one
                // starting here.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        private static void WithForm(Action<MainForm> body)
        {
            OnUiThread(() =>
            {
                using (var form = new MainForm())
                {
                    form.Show();
                    // Lets handle creation, layout and first paint messages be handled before the
                    // test touches the form.
                    Application.DoEvents();
                    body(form);
                }
            });
        }

        /// <summary>
        /// Sends the control a mouse message, as the window system does.
        /// </summary>
        private static void Mouse(Control control, int message, int x, int y, bool leftDown)
        {
            // wParam 1 marks the left button as held. lParam packs y into the high 16 bits and x
            // into the low 16: x=50, y=10 gives 0x000A0032. Coordinates must therefore lie from 0
            // to 65535.
            var m = Message.Create(control.Handle, message, (IntPtr)(leftDown ? 1 : 0), (IntPtr)((y << 16) | x));
            // WndProc is protected, so it is reached by reflection; the control then handles the
            // message as if the window system had delivered it.
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
            Application.DoEvents();
        }

        private static void Press(Control control)
        {
            // 0x201 then 0x202 are the Win32 left-button down and up messages, which together make
            // a click at (5,5).
            Mouse(control, 0x201, 5, 5, true);
            Mouse(control, 0x202, 5, 5, false);
        }

        private static void Until(Func<bool> done)
        {
            // Pumps messages every 20 ms for at most 20 seconds; it never fails by itself, and the
            // assertion that follows reports a timeout.
            DateTime limit = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < limit)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers the next modal dialogs in turn: a file dialog gets the path typed in and Open,
        /// a message box gets the button of that text. Returns the captions answered.
        /// </summary>
        private static List<string> Answer(params string[] answers)
        {
            // The returned list is filled later, tick by tick, so the caller reads it only after
            // the dialogs have been answered. inFolder holds the file dialogs that have already
            // been sent to their folder.
            var queue = new Queue<string>(answers);
            var captions = new List<string>();
            var inFolder = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null || queue.Count == 0)
                {
                    // Keeps ticking while answers remain and no dialog is up yet; the timer stops
                    // only once the queue is empty.
                    timer.Enabled = queue.Count > 0;
                    return;
                }
                string answer = queue.Peek();
                // The file-name box is the only typeable combo box, while drop-down-list ones such
                // as a file-type filter are skipped; a message box has no combo box at all.
                ComboBox fileName = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle != ComboBoxStyle.DropDownList);
                if (fileName != null)
                {
                    // Mono's dialog refuses a full path while it stands in a folder that is gone
                    // (its last folder is kept per user), so it is sent to the file's folder first.
                    fileName.Text = inFolder.Add(dialog) ? System.IO.Path.GetDirectoryName(answer) : queue.Dequeue();
                    answer = "Open";
                }
                else
                {
                    // A message box is answered with the button whose text is the answer, and its
                    // caption is recorded.
                    captions.Add(dialog.Text);
                    queue.Dequeue();
                }
                // Clicked after the tick, since a click that opens another dialog would hold it.
                Button button = dialog.Controls.OfType<Button>().First(b => b.Text == answer);
                dialog.BeginInvoke((Action)button.PerformClick);
            };
            timer.Start();
            return captions;
        }

        private static string PackageWith(byte[] save)
        {
            // A new GUID in each name keeps tests from sharing a package; the file holds one
            // embedded file, savegame.dat, with the given bytes.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-" + Guid.NewGuid().ToString("N") + ".con");
            // Returns what Write returns, which the tests then use as the package path.
            return StfsPackageBuilder.Write(path, "savegame.dat", save);
        }

        /// <summary>
        /// The package's first file, after checking every hash the builder wrote.
        /// </summary>
        private static byte[] SaveIn(string path)
        {
            byte[] package = System.IO.File.ReadAllBytes(path);
            // Each data block's SHA-1 must match the 20 bytes at 0xA000 plus 0x18 per block; the
            // loop ends at the first block whose offset lies past the end of the file.
            for (int block = 0; StfsPackageBuilder.DataOffset(block, 1) < package.Length; block++)
            {
                Assert.Equal(StfsPackageBuilder.Sha1(package, StfsPackageBuilder.DataOffset(block, 1), 0x1000), package.Skip(0xA000 + block * 0x18).Take(20));
            }
            // Then the hash of the 0x1000 bytes at 0xA000 must sit at 0x381, and the hash of
            // everything from 0x344 up to 0xA000 at 0x32C.
            Assert.Equal(StfsPackageBuilder.Sha1(package, 0xA000, 0x1000), package.Skip(0x381).Take(20));
            Assert.Equal(StfsPackageBuilder.Sha1(package, 0x344, 0xA000 - 0x344), package.Skip(0x32C).Take(20));
            // Reads the package back with the Rennetix STFS reader, separately from the builder,
            // and extracts its first embedded file.
            var stfs = new Rennetix.STFSPackage.Stfs(path, Rennetix.STFSPackage.Endian.Big);
            byte[] save = stfs.Extract(stfs.EmbeddedFiles[0].Name);
            stfs.Close();
            return save;
        }

        [Fact]
        public void StartShowsTheThemedWindowWithItsControls()
        {
            var seen = new List<string>();
            OnUiThread(() =>
            {
                // Armed before the entry point runs, the one-shot timer inspects the program's own
                // window once it is up, then closes it so the entry point can return.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    Form form = Application.OpenForms.OfType<MainForm>().Single();
                    seen.Add(form.Text);
                    seen.Add(form.FormBorderStyle.ToString());
                    seen.Add(Find<ClassicTheme>(form, "Classic1").Dock.ToString());
                    seen.AddRange(new[] { "ClassicButton1", "ClassicButton4", "ClassicButton2", "ClassicButton3" }.Select(n => Find<ClassicButton>(form, n).Text));
                    seen.Add(Find<Label>(form, "Label1").Text);
                    seen.Add((Find<PictureBox>(form, "PictureBox1").Image != null && Find<PictureBox>(form, "PictureBox2").Image != null).ToString());
                    form.Close();
                };
                timer.Start();
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            });
            // The order follows seen: title, border style, skin dock, the texts of ClassicButton1,
            // 4, 2 and 3, the label, and whether both pictures have images.
            Assert.Equal(new[] { "TORMETRO 2014 BATCH Offline Hash Fixer", "None", "Fill", "Save File", "FIX", "-", "r", "New Hash:0000", "True" }, seen);
        }

        [Fact]
        public void FixBeforeAnyFileIsOpenChangesNothing()
        {
            WithForm(form =>
            {
                // FIX with no package loaded must keep the default label and open no dialog, so
                // the main form stays the only open form.
                Press(Find<ClassicButton>(form, "ClassicButton4"));
                Assert.Equal("New Hash:0000", Find<Label>(form, "Label1").Text);
                Assert.Single(Application.OpenForms.Cast<Form>());
            });
        }

        [Fact]
        public void MinusMinimises()
        {
            // A window manager minimises a shown window and Xvfb has none, so the form is not shown
            // and its button's Click is raised directly.
            OnUiThread(() =>
            {
                using (var form = new MainForm())
                {
                    // OnClick is protected, so the Click is raised by reflection.
                    typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(Find<ClassicButton>(form, "ClassicButton2"), new object[] { EventArgs.Empty });
                    Assert.Equal(FormWindowState.Minimized, form.WindowState);
                }
            });
        }

        [Fact]
        public void RFadesOutAndCloses()
        {
            WithForm(form =>
            {
                Press(Find<ClassicButton>(form, "ClassicButton3"));
                // Both hold as soon as Press returns, so the fade and close finish within the
                // click's handling.
                Assert.True(form.IsDisposed);
                Assert.Equal(0.0, form.Opacity);
            });
        }

        [Fact]
        public void ClickOnTheSkinFadesTheFormIn()
        {
            WithForm(form =>
            {
                // Lowered first so that the click's fade back to 1.0 can be seen.
                form.Opacity = 0.3;
                Press(Find<ClassicTheme>(form, "Classic1"));
                Assert.Equal(1.0, form.Opacity);
            });
        }

        [Fact]
        public void DraggingTheTitleMovesTheFormAndTheCornerSizesIt()
        {
            WithForm(form =>
            {
                var skin = Find<ClassicTheme>(form, "Classic1");
                Point start = form.Location;
                // Dragging from (50,10) to (80,30) inside the title area moves the form by
                // (+30,+20).
                Mouse(skin, 0x201, 50, 10, true);
                Mouse(skin, 0x200, 80, 30, true);
                Mouse(skin, 0x202, 80, 30, false);
                Assert.Equal(new Point(start.X + 30, start.Y + 20), form.Location);

                // Below the title bar the form stays put.
                Mouse(skin, 0x201, 50, 60, true);
                Mouse(skin, 0x200, 90, 90, true);
                Mouse(skin, 0x202, 90, 90, false);
                Assert.Equal(new Point(start.X + 30, start.Y + 20), form.Location);

                Size size = form.Size;
                // Grabbing 3 px inside the bottom-right corner and moving by (+20,+10) grows the
                // size by the same amount.
                Mouse(skin, 0x201, skin.Width - 3, skin.Height - 3, true);
                Mouse(skin, 0x200, skin.Width + 17, skin.Height + 7, true);
                Mouse(skin, 0x202, skin.Width - 3, skin.Height - 3, false);
                Assert.Equal(new Size(size.Width + 20, size.Height + 10), form.Size);
            });
        }

        [Fact]
        public void SaveFileShowsTheStoredHashAndFixWritesTheCrcAfterABackup()
        {
            byte[] save = new byte[600];
            // Seed 7 gives the same bytes on every run; bytes 16 to 19 are then set to 0A0B0C0D,
            // the hash the label should show after the package is opened.
            new Random(7).NextBytes(save);
            new byte[] { 0x0A, 0x0B, 0x0C, 0x0D }.CopyTo(save, 16);
            string path = PackageWith(save);
            byte[] before = System.IO.File.ReadAllBytes(path);
            // The backup goes beside the start-up folder (here the test host's), named with the
            // hidden strings as they stand; an older one there makes FIX ask Yes/No.
            string folder = Application.StartupPath + MainForm.BackupFolderName();
            // Paths are joined by plain concatenation, so the separators come from the strings
            // BackupFolderName and BackupFilePrefix return.
            string backup = folder + MainForm.BackupFilePrefix() + System.IO.Path.GetFileName(path);
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(backup, "an older backup");
            try
            {
                // The expected hash is the CRC of the save from byte 28 to its end; FIX writes it
                // at byte 16, and the test checks that the rest stays unchanged.
                byte[] crc = new PackageIO.Algorithms.CRC32().Compute(save.Skip(28).ToArray());
                List<string> captions = null;
                WithForm(form =>
                {
                    Label hash = Find<Label>(form, "Label1");
                    // Armed before the click, so the timer is already running when the open dialog
                    // goes modal.
                    Answer(path);
                    Press(Find<ClassicButton>(form, "ClassicButton1"));
                    Until(() => hash.Text.EndsWith("0A0B0C0D"));
                    Assert.EndsWith("0A0B0C0D", hash.Text);
                    Assert.Equal(path, Find<Label>(form, "Label2").Text);

                    // Yes overwrites the older backup and OK closes the message box that follows;
                    // both are message boxes, so both captions are recorded.
                    captions = Answer("Yes", "OK");
                    Press(Find<ClassicButton>(form, "ClassicButton4"));
                    // Right after FIX the label holds the dashed form, e.g. "CB-F4-39-26", whereas
                    // after reopening it ends with the undashed hex.
                    Assert.Equal(BitConverter.ToString(crc), hash.Text);

                    // Opened again, the package shows the hash FIX wrote.
                    Answer(path);
                    Press(Find<ClassicButton>(form, "ClassicButton1"));
                    Until(() => hash.Text.EndsWith(BitConverter.ToString(crc).Replace("-", "")));
                    Assert.EndsWith(BitConverter.ToString(crc).Replace("-", ""), hash.Text);
                });
                Assert.Equal(2, captions.Count);
                Assert.Equal("Info", captions[1]);
                // The backup holds the package exactly as it was before FIX.
                Assert.Equal(before, System.IO.File.ReadAllBytes(backup));
                crc.CopyTo(save, 16);
                Assert.Equal(save, SaveIn(path));
            }
            finally
            {
                // The file is deleted before its folder, since Directory.Delete without recursion
                // fails on a folder that is not empty.
                System.IO.File.Delete(backup);
                System.IO.Directory.Delete(folder);
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void NoKeepsTheOlderBackup()
        {
            string path = PackageWith(new byte[40]);
            string folder = Application.StartupPath + MainForm.BackupFolderName();
            string backup = folder + MainForm.BackupFilePrefix() + System.IO.Path.GetFileName(path);
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(backup, "an older backup");
            try
            {
                WithForm(form =>
                {
                    Answer("No");
                    // Answering No makes BackupPackage return false, and the older backup keeps
                    // its text.
                    Assert.False(form.BackupPackage(path));
                });
                Assert.Equal("an older backup", System.IO.File.ReadAllText(backup));
            }
            finally
            {
                System.IO.File.Delete(backup);
                System.IO.Directory.Delete(folder);
                System.IO.File.Delete(path);
            }
        }

        private static int Pixel(Control control, int x, int y)
        {
            using (var shot = new Bitmap(control.Width, control.Height))
            {
                // Renders the control off screen and returns the pixel as an ARGB int.
                control.DrawToBitmap(shot, new Rectangle(Point.Empty, control.Size));
                return shot.GetPixel(x, y).ToArgb();
            }
        }

        [Fact]
        public void SkinAndButtonsPaintFromTheirPalette()
        {
            OnUiThread(() =>
            {
                var skin = new ClassicTheme { Size = new Size(60, 40), Customization = "Title=FF102030;Back=FF405060" };
                // Assigning an empty string leaves the palette as it was, as the next assertion
                // shows.
                skin.Customization = "";
                Assert.Equal("Title=FF102030;Back=FF405060", skin.Customization);
                // At y=2 is the title colour, at y=30 the back colour, and the (0,0) corner shows
                // Fuchsia while the corners are rounded.
                Assert.Equal(unchecked((int)0xFF102030), Pixel(skin, 20, 2));
                Assert.Equal(unchecked((int)0xFF405060), Pixel(skin, 20, 30));
                Assert.Equal(Color.Fuchsia.ToArgb(), Pixel(skin, 0, 0));
                // Colours the palette lacks come from the built-in one, as does an empty palette.
                skin.NoRounding = true;
                Assert.Equal(Color.FromArgb(64, 64, 64).ToArgb(), Pixel(skin, 0, 0));
                skin.Colors = new ThemeColor[0];
                Assert.Equal(Color.FromArgb(10, 36, 106).ToArgb(), Pixel(skin, 20, 2));

                var button = new ClassicButton { Size = new Size(40, 20), Customization = "Face=FF112233;Pressed=FF445566" };
                Assert.Equal(unchecked((int)0xFF112233), Pixel(button, 10, 10));
                // While the left button is held the button paints its Pressed colour, and after
                // release it no longer paints the plain Face colour once made transparent.
                Mouse(button, 0x201, 5, 5, true);
                Assert.Equal(unchecked((int)0xFF445566), Pixel(button, 10, 10));
                Mouse(button, 0x202, 5, 5, false);
                button.Transparent = true;
                Assert.NotEqual(unchecked((int)0xFF112233), Pixel(button, 10, 10));
            });
        }

        [Fact]
        public void IoReadsAndWritesTheCallersArrayAsItStands()
        {
            byte[] data = { 0, 1, 2, 0xAB, 0xCD, 5 };
            // The reader starts at offset 3, leaving three bytes, so ReadHex(2) reads 0xAB 0xCD
            // and a further two-byte read overruns by one.
            var reader = new PackageIO.Reader(data, PackageIO.Endian.Little, 3L);
            Assert.Equal(3L, reader.LengthToEnd);
            Assert.Equal("ABCD", reader.ReadHex(2));
            Assert.Throws<System.IO.EndOfStreamException>(() => reader.ReadBytes(2));
            var io = new PackageIO.IO(data, PackageIO.Endian.Big, 0L);
            io.Position = 1L;
            io.Write(new byte[] { 9, 8 });
            io.Close(true, true);
            // The writes land in the caller's array itself, at positions 1 and 2, even after
            // Close(true, true).
            Assert.Equal(new byte[] { 0, 9, 8, 0xAB, 0xCD, 5 }, data);
        }

        [Fact]
        public void Crc32IsTheStandardCrc()
        {
            // 0xCBF43926 is the standard CRC-32 check value for "123456789", given here in
            // big-endian byte order.
            Assert.Equal(new byte[] { 0xCB, 0xF4, 0x39, 0x26 }, new PackageIO.Algorithms.CRC32().Compute(Encoding.ASCII.GetBytes("123456789")));
        }
    }
}
