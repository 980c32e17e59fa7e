/*
 * Tests PackageIO's file, folder and about windows by driving the real modal windows. Each test
 * calls Answer with the window title it expects, a call that shows the window and blocks, and an
 * action that fills it in. A WinForms timer started before the call finds the window by title and
 * answers it, and any failure from the timer is rethrown once the call returns. Each test instance
 * gets its own empty temporary folder, which Dispose deletes with all its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PackageIO;
using Xunit;

namespace Tests
{
    // The modal windows are answered from a WinForms timer, as a person would: type a name and
    // press a button. About.LaunchWebsite opens a browser and is left out.
    public class PackageIOUiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so every test starts with a new, empty, randomly
        /// named folder.
        /// </summary>
        private readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose() => Directory.Delete(Folder, true);

        /// <summary>
        /// Yields the control itself and then all of its descendants depth first, so a button or
        /// box nested inside panels is still found.
        /// </summary>
        private static IEnumerable<Control> All(Control control) =>
            new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));

        /// <summary>
        /// The timer must be running before show() is called, because show() blocks in the window's
        /// modal loop, and that loop still delivers the timer's ticks.
        /// </summary>
        private static T Answer<T>(string title, Func<T> show, Action<Form> answer)
        {
            Exception failure = null;
            int ticks = 0;
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                // ticks counts only the ticks on which the window was not found: 100 misses at 100
                // ms is about ten seconds before giving up.
                if (form == null && ++ticks < 100) return;
                timer.Stop();
                if (form == null)
                {
                    failure = new TimeoutException("no window titled " + title);
                    // Closes only the windows opened since the call began, so show() can return
                    // and the timeout can be reported; ToArray is needed because closing changes
                    // OpenForms.
                    foreach (Form other in Application.OpenForms.Cast<Form>().Except(before).ToArray()) other.Close();
                    return;
                }
                try { answer(form); }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            try
            {
                T result = show();
                // Rethrown here on the test's thread, since an exception left inside the Tick
                // handler would not fail the test.
                if (failure != null) throw failure;
                return result;
            }
            finally { timer.Dispose(); }
        }

        private static void Press(Form form, string button) => All(form).OfType<Button>().First(b => b.Text == button).PerformClick();

        private static void Type(Form form, string name, string button)
        {
            // Writes the name into whichever combo box has focus, which is taken to be the
            // file-name box; First throws if no combo box is focused.
            All(form).OfType<ComboBox>().First(box => box.Focused).Text = name;
            Press(form, button);
        }

        [Fact]
        public void OpenDialogGivesChosenFileOrNullOnCancel()
        {
            File.WriteAllText(Path.Combine(Folder, "save.bin"), "");
            Assert.Equal(Path.Combine(Folder, "save.bin"),
                Answer("Open", () => Dialogs.OpenDialog("Open", "Packages|*.bin", Folder), form => Type(form, "save.bin", "Open")));
            // Cancel makes OpenDialog return null.
            Assert.Null(Answer("Open", () => Dialogs.OpenDialog("Open", InitialDirectory: Folder), form => Press(form, "Cancel")));
        }

        [Fact]
        public void OpenMultiDialogGivesEveryChosenFile()
        {
            File.WriteAllText(Path.Combine(Folder, "a.bin"), "");
            File.WriteAllText(Path.Combine(Folder, "b.bin"), "");
            Assert.Equal(new[] { Path.Combine(Folder, "a.bin"), Path.Combine(Folder, "b.bin") },
                Answer("Open", () => Dialogs.OpenMultiDialog("Open", InitialDirectory: Folder), form => Type(form, "\"a.bin\" \"b.bin\"", "Open")));
        }

        [Fact]
        public void SaveDialogAddsTheExtension()
        {
            Assert.Equal(Path.Combine(Folder, "fixed.txt"),
                Answer("Save", () => Dialogs.SaveDialog("Save", "Text|*.txt", Folder, true, "txt"), form => Type(form, "fixed", "Save")));
        }

        [Fact]
        public void BrowseDialogGivesChosenFolder()
        {
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                Answer("Browse For Folder", () => Dialogs.BrowseDialog("Pick", false, Environment.SpecialFolder.Personal), form =>
                {
                    TreeView tree = All(form).OfType<TreeView>().First();
                    // The first node is the Personal folder passed as the starting folder, so
                    // choosing it returns that folder's path.
                    tree.SelectedNode = tree.Nodes[0];
                    Press(form, "OK");
                }));
        }

        [Fact]
        public void AboutShowsItsBox()
        {
            // ShowMsgBox returns nothing, so the lambda returns true to fit Answer's Func<T>.
            Assert.True(Answer("About", () => { About.ShowMsgBox(); return true; }, form => Press(form, "OK")));
        }
    }
}
