/*
 * Wraps the Windows Forms open, save and folder dialogs in static helpers. Each helper creates a
 * new dialog, applies the caller's options, and shows it modally. It returns the chosen path or
 * paths only when the user confirms with OK, and returns null otherwise.
 */
namespace PackageIO
{
	public class Dialogs
	{
		public Dialogs()
		{
		}
		public static string OpenDialog(string Title = "", string Filter = "All Files (*.*)|*.*", string InitialDirectory = "")
		{
			System.Windows.Forms.OpenFileDialog diag = new System.Windows.Forms.OpenFileDialog();
			diag.Title = Title;
			diag.Filter = Filter;
			// With multiselect off, FileName holds the single chosen path.
			diag.Multiselect = false;
			diag.InitialDirectory = InitialDirectory;
			if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return diag.FileName;
			}
			return null;
		}

		public static string[] OpenMultiDialog(string Title = "", string Filter = "All Files (*.*)|*.*", string InitialDirectory = "")
		{
			System.Windows.Forms.OpenFileDialog diag = new System.Windows.Forms.OpenFileDialog();
			diag.Title = Title;
			diag.Filter = Filter;
			diag.Multiselect = true;
			diag.InitialDirectory = InitialDirectory;
			if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Cancelling gives null rather than an empty array, so callers must check for
				// null.
				return diag.FileNames;
			}
			return null;
		}

		public static string SaveDialog(string Title = "", string Filter = "", string InitialDirectory = "", bool ShowOverwritePrompt = true, string AutoAddExtention = null)
		{
			System.Windows.Forms.SaveFileDialog diag = new System.Windows.Forms.SaveFileDialog();
			diag.Title = Title;
			diag.Filter = Filter;
			diag.InitialDirectory = InitialDirectory;
			diag.OverwritePrompt = ShowOverwritePrompt;
			// AddExtension is turned on only for a non-empty extension. For example, "txt" turns a
			// typed "report" into "report.txt".
			if (!string.IsNullOrEmpty(AutoAddExtention))
			{
				diag.AddExtension = true;
			}
			diag.DefaultExt = AutoAddExtention;
			if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return diag.FileName;
			}
			return null;
		}

		/// <summary>
		/// The result is declared as object but is either the selected path string or null, so
		/// callers must cast it.
		/// </summary>
		public static object BrowseDialog(string Description = "", bool ShowNewFolderButton = true, System.Environment.SpecialFolder RootFolder = System.Environment.SpecialFolder.Desktop)
		{
			System.Windows.Forms.FolderBrowserDialog diag = new System.Windows.Forms.FolderBrowserDialog();
			diag.Description = Description;
			diag.ShowNewFolderButton = ShowNewFolderButton;
			// Browsing is limited to this special folder and its subfolders.
			diag.RootFolder = RootFolder;
			if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return diag.SelectedPath;
			}
			return null;
		}
	}
}
