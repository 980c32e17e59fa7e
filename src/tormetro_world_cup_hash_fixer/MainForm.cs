/*
 * Lets the user pick a big-endian STFS package, extracts its first embedded file into memory and
 * shows the four bytes stored at offset 16 of it as hex. On FIX it writes a CRC32 of every byte
 * from offset 28 to the end back at offset 16, then puts the bytes back into the package. The
 * fields FilePath and saveData carry state from the Save File button to the FIX button, so Save
 * File must run first; FIX returns at once while either is unset. Before the package is changed,
 * FIX copies it into a backup folder under the startup path and asks before replacing an older
 * backup. The other handlers fade, minimise or close the borderless themed window.
 */
namespace tormetro_world_cup_hash_fixer
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;
	using tormetro_world_cup_hash_fixer.My.Resources;
	using Rennetix.STFSPackage;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	using PackageIO;

	/// <summary>A fix for TORMETRO World Cup BATCH saves, Offline only.</summary>
	[DesignerGenerated]
	public class MainForm : Form
	{
		/// <summary>
		/// Each field backs the property of the same name below. Where a setter wires a Click
		/// handler, it detaches the handler from the old control before attaching it to the new
		/// one, so swapping controls moves the handler instead of doubling it.
		/// </summary>
		[AccessedThroughProperty("Classic1")]
		private ClassicTheme _Classic1;

		[AccessedThroughProperty("ClassicButton1")]
		private ClassicButton _ClassicButton1;

		[AccessedThroughProperty("OpenFileDialog1")]
		private OpenFileDialog _OpenFileDialog1;

		[AccessedThroughProperty("PictureBox1")]
		private PictureBox _PictureBox1;

		[AccessedThroughProperty("Label1")]
		private Label _Label1;

		[AccessedThroughProperty("ClassicButton3")]
		private ClassicButton _ClassicButton3;

		[AccessedThroughProperty("ClassicButton2")]
		private ClassicButton _ClassicButton2;

		[AccessedThroughProperty("ClassicButton4")]
		private ClassicButton _ClassicButton4;

		[AccessedThroughProperty("PictureBox2")]
		private PictureBox _PictureBox2;

		[AccessedThroughProperty("Label2")]
		private Label _Label2;
#pragma warning disable IDE1006 // Naming Styles
		/// <summary>
		/// Holds a weak reference to every MainForm created, added by the constructor; it is shared
		/// by all instances and guarded by a lock.
		/// </summary>
		private static List<WeakReference> __ENCList;
#pragma warning restore IDE1006 // Naming Styles

		private IContainer components;

		/// <summary>
		/// Set by the Save File handler and read by FIX, both for the backup copy and for reopening
		/// the package to write it back.
		/// </summary>
		private string FilePath;

		private object state;

		private string scores;

		private string scores1;

		/// <summary>
		/// Runs ShowStoredHash after a package is loaded; the FIX handler also calls Abort on it.
		/// </summary>
		private Thread readerThread;
		/// <summary>
		/// Bytes of the package's first embedded file. FixHash patches this buffer, and FIX writes
		/// it back into the package.
		/// </summary>
		private byte[] saveData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerNonUserCode]
		static MainForm()
		{
			__ENCList = new List<WeakReference>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MainForm()
		{
			__ENCAddToList(this);
			state = null;
			// Controls are assigned through the properties, so their setters hook up the Click
			// handlers during this call.
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerNonUserCode]
		private static void __ENCAddToList(object value)
		{
			lock (__ENCList)
			{
				// Compaction runs only when the list is full. Example: Capacity 4, Count 4,
				// entries 1 and 3 dead: 0 and 2 move to slots 0 and 1, two are removed and
				// Capacity becomes 2 before the Add.
				if (__ENCList.Count == __ENCList.Capacity)
				{
					int num = 0;
					int num2 = __ENCList.Count - 1;
					for (int i = 0; i <= num2; i++)
					{
						WeakReference weakReference = __ENCList[i];
						// num is the next slot to keep; live references shift left over dead ones,
						// and order is preserved.
						if (weakReference.IsAlive)
						{
							if (i != num)
							{
								__ENCList[num] = __ENCList[i];
							}
							num++;
						}
					}
					__ENCList.RemoveRange(num, __ENCList.Count - num);
					__ENCList.Capacity = __ENCList.Count;
				}
				__ENCList.Add(new WeakReference(RuntimeHelpers.GetObjectValue(value)));
			}
		}

		[DebuggerNonUserCode]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Owned components are released only on an explicit dispose, not during
				// finalisation; the base call runs even if that throws.
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Builds the themed container and its children, with layout suspended until every property
		/// is set.
		/// </summary>
		[DebuggerStepThrough]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			OpenFileDialog1 = new OpenFileDialog();
			Classic1 = new ClassicTheme();
			Label2 = new Label();
			PictureBox2 = new PictureBox();
			ClassicButton4 = new ClassicButton();
			ClassicButton3 = new ClassicButton();
			ClassicButton2 = new ClassicButton();
			PictureBox1 = new PictureBox();
			Label1 = new Label();
			ClassicButton1 = new ClassicButton();
			Classic1.SuspendLayout();
			((ISupportInitialize)PictureBox2).BeginInit();
			((ISupportInitialize)PictureBox1).BeginInit();
			SuspendLayout();
			OpenFileDialog1.FileName = "OpenFileDialog1";
			Classic1.BorderStyle = FormBorderStyle.None;
			Classic1.Colors = new ThemeColor[0];
			Classic1.Controls.Add(Label2);
			Classic1.Controls.Add(PictureBox2);
			Classic1.Controls.Add(ClassicButton4);
			Classic1.Controls.Add(ClassicButton3);
			Classic1.Controls.Add(ClassicButton2);
			Classic1.Controls.Add(PictureBox1);
			Classic1.Controls.Add(Label1);
			Classic1.Controls.Add(ClassicButton1);
			Classic1.Customization = "";
			Classic1.Dock = DockStyle.Fill;
			Classic1.Font = new Font("Marlett", 7f);
			Classic1.Image = null;
			Classic1.Location = new Point(0, 0);
			Classic1.Movable = true;
			Classic1.Name = "Classic1";
			Classic1.NewProperty = false;
			Classic1.NoRounding = false;
			Classic1.Sizable = true;
			Classic1.Size = new Size(351, 203);
			Classic1.TabIndex = 0;
			Classic1.Text = "TORMETRO 2014 BATCH Offline Hash Fixer";
			Classic1.TransparencyKey = Color.Fuchsia;
			Label2.AutoSize = true;
			Label2.BackColor = Color.Transparent;
			Label2.ForeColor = Color.Red;
			Label2.Location = new Point(3, 184);
			Label2.Name = "Label2";
			Label2.Size = new Size(66, 12);
			Label2.TabIndex = 7;
			Label2.Text = "Label2:";
			PictureBox2.BackColor = Color.Transparent;
			PictureBox2.Image = Resources.logo;
			PictureBox2.Location = new Point(3, 106);
			PictureBox2.Name = "PictureBox2";
			PictureBox2.Size = new Size(206, 75);
			PictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
			PictureBox2.TabIndex = 6;
			PictureBox2.TabStop = false;
			ClassicButton4.Colors = new ThemeColor[0];
			ClassicButton4.Customization = "";
			ClassicButton4.Font = new Font("Marlett", 7f);
			ClassicButton4.Image = null;
			ClassicButton4.Location = new Point(3, 55);
			ClassicButton4.Name = "ClassicButton4";
			ClassicButton4.NoRounding = false;
			ClassicButton4.Size = new Size(102, 23);
			ClassicButton4.TabIndex = 5;
			ClassicButton4.Text = "FIX";
			ClassicButton4.Transparent = false;
			ClassicButton3.Colors = new ThemeColor[0];
			ClassicButton3.Customization = "";
			ClassicButton3.Font = new Font("Marlett", 7f);
			ClassicButton3.Image = null;
			ClassicButton3.Location = new Point(321, 3);
			ClassicButton3.Name = "ClassicButton3";
			ClassicButton3.NoRounding = false;
			ClassicButton3.Size = new Size(27, 17);
			ClassicButton3.TabIndex = 4;
			ClassicButton3.Text = "r";
			ClassicButton3.Transparent = false;
			ClassicButton2.Colors = new ThemeColor[0];
			ClassicButton2.Customization = "";
			ClassicButton2.Font = new Font("Marlett", 7f);
			ClassicButton2.Image = null;
			ClassicButton2.Location = new Point(292, 3);
			ClassicButton2.Name = "ClassicButton2";
			ClassicButton2.NoRounding = false;
			ClassicButton2.Size = new Size(23, 17);
			ClassicButton2.TabIndex = 3;
			ClassicButton2.Text = "-";
			ClassicButton2.Transparent = false;
			PictureBox1.BackColor = Color.Transparent;
			PictureBox1.Image = Resources.TORMETRO_NBK_2014_1;
			PictureBox1.Location = new Point(206, 26);
			PictureBox1.Name = "PictureBox1";
			PictureBox1.Size = new Size(142, 155);
			PictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			PictureBox1.TabIndex = 2;
			PictureBox1.TabStop = false;
			Label1.AutoSize = true;
			Label1.BackColor = Color.Transparent;
			Label1.FlatStyle = FlatStyle.Flat;
			Label1.ForeColor = Color.Red;
			Label1.Location = new Point(12, 81);
			Label1.Name = "Label1";
			Label1.Size = new Size(87, 12);
			Label1.TabIndex = 1;
			Label1.Text = "New Hash:0000";
			ClassicButton1.Colors = new ThemeColor[0];
			ClassicButton1.Customization = "";
			ClassicButton1.Font = new Font("Marlett", 7f);
			ClassicButton1.Image = null;
			ClassicButton1.Location = new Point(3, 26);
			ClassicButton1.Name = "ClassicButton1";
			ClassicButton1.NoRounding = false;
			ClassicButton1.Size = new Size(102, 23);
			ClassicButton1.TabIndex = 0;
			ClassicButton1.Text = "Save File";
			ClassicButton1.Transparent = false;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(351, 203);
			Controls.Add(Classic1);
			FormBorderStyle = FormBorderStyle.None;
			Name = "MainForm";
			Text = "TORMETRO 2014 BATCH Offline Hash Fixer";
			TransparencyKey = Color.Fuchsia;
			Classic1.ResumeLayout(performLayout: false);
			Classic1.PerformLayout();
			((ISupportInitialize)PictureBox2).EndInit();
			((ISupportInitialize)PictureBox1).EndInit();
			ResumeLayout(performLayout: false);
		}

		/// <summary>
		/// Clicking the theme surface replays the fade-in from fully transparent.
		/// </summary>
		internal virtual ClassicTheme Classic1
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Classic1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Classic1_Click;
				if (_Classic1 != null)
				{
					_Classic1.Click -= value2;
				}
				_Classic1 = value;
				if (_Classic1 != null)
				{
					_Classic1.Click += value2;
				}
			}
		}

		/// <summary>
		/// The "Save File" button: loads a package and reads its stored hash.
		/// </summary>
		internal virtual ClassicButton ClassicButton1
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ClassicButton1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = ClassicButton1_Click;
				if (_ClassicButton1 != null)
				{
					_ClassicButton1.Click -= value2;
				}
				_ClassicButton1 = value;
				if (_ClassicButton1 != null)
				{
					_ClassicButton1.Click += value2;
				}
			}
		}

		internal virtual OpenFileDialog OpenFileDialog1
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _OpenFileDialog1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				_OpenFileDialog1 = value;
			}
		}

		internal virtual PictureBox PictureBox1
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _PictureBox1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox1 = value;
			}
		}

		internal virtual Label Label1
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Label1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		/// <summary>
		/// The "r" button closes the window through FadeOut.
		/// </summary>
		internal virtual ClassicButton ClassicButton3
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ClassicButton3;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = ClassicButton3_Click;
				if (_ClassicButton3 != null)
				{
					_ClassicButton3.Click -= value2;
				}
				_ClassicButton3 = value;
				if (_ClassicButton3 != null)
				{
					_ClassicButton3.Click += value2;
				}
			}
		}

		/// <summary>
		/// The "-" button minimises the window.
		/// </summary>
		internal virtual ClassicButton ClassicButton2
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ClassicButton2;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = ClassicButton2_Click;
				if (_ClassicButton2 != null)
				{
					_ClassicButton2.Click -= value2;
				}
				_ClassicButton2 = value;
				if (_ClassicButton2 != null)
				{
					_ClassicButton2.Click += value2;
				}
			}
		}

		/// <summary>
		/// The "FIX" button: backs up, rehashes and rewrites the loaded package.
		/// </summary>
		internal virtual ClassicButton ClassicButton4
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ClassicButton4;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = ClassicButton4_Click;
				if (_ClassicButton4 != null)
				{
					_ClassicButton4.Click -= value2;
				}
				_ClassicButton4 = value;
				if (_ClassicButton4 != null)
				{
					_ClassicButton4.Click += value2;
				}
			}
		}

		/// <summary>
		/// Clicking the logo passes the string from WebsiteAddress to Process.Start.
		/// </summary>
		internal virtual PictureBox PictureBox2
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _PictureBox2;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = PictureBox2_Click;
				if (_PictureBox2 != null)
				{
					_PictureBox2.Click -= value2;
				}
				_PictureBox2 = value;
				if (_PictureBox2 != null)
				{
					_PictureBox2.Click += value2;
				}
			}
		}

		internal virtual Label Label2
		{
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _Label2;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			set
			{
				_Label2 = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FadeIn()
		{
			// Opacity steps 0.0, 0.1 … 1.0: eleven steps of 50 ms, about 550 ms, on the calling
			// thread; Refresh repaints each step, and the loop ends once num reaches 110.
			int num = 0;
			checked
			{
				int num2;
				do
				{
					base.Opacity = (double)num / 100.0;
					Refresh();
					Thread.Sleep(50);
					num += 10;
					num2 = num;
				}
				while (num2 <= 100);
				Show();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FadeOut()
		{
			// Mirrors FadeIn from 1.0 down to 0.0 in eleven 50 ms steps, without repainting, then
			// closes the form.
			int num = 100;
			checked
			{
				int num2;
				do
				{
					base.Opacity = (double)num / 100.0;
					Thread.Sleep(50);
					num += -10;
					num2 = num;
				}
				while (num2 >= 0);
				Close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Classic1_Click(object sender, EventArgs e)
		{
			FadeIn();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool BackupPackage(string Filepath)
		{
			bool result;
			// The parts are joined by plain concatenation with no separator added, so any
			// separators come from the strings that BackupFolderName and BackupFilePrefix return.
			string backupFolder = Application.StartupPath + BackupFolderName();
			string backupPath = backupFolder + BackupFilePrefix() + new FileInfo(Filepath).Name;
			if (!Directory.Exists(backupFolder))
			{
				Directory.CreateDirectory(backupFolder);
			}
			// File.Copy without overwrite throws when the target exists, so an answer of Yes
			// deletes the old backup first. An answer of No keeps it and returns false.
			if (File.Exists(backupPath))
			{
				if (MessageBox.Show(ReplaceBackupQuestion(), ReplaceBackupCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					File.Delete(backupPath);
					File.Copy(Filepath, backupPath);
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				// A backup that does not exist yet is copied without asking.
				File.Copy(Filepath, backupPath);
				result = true;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClassicButton1_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = OpenDialogTitle();
			openFileDialog.FileName = OpenDialogFileName();
			openFileDialog.Filter = OpenDialogFilter();
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				FilePath = openFileDialog.FileName;
				// Only the first embedded file is read. The package is closed right away, so the
				// file is not held open between the two button clicks.
				Stfs stfs = new Stfs(FilePath, Rennetix.STFSPackage.Endian.Big);
				saveData = stfs.Extract(stfs.EmbeddedFiles[0].Name);
				stfs.Close();
				FadeIn();
				Label2.Text = openFileDialog.FileName;
				// The stored hash is read on a worker thread once the window has faded in.
				readerThread = new Thread(ShowStoredHash);
				readerThread.Start();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowStoredHash()
		{
			// Turns off the WinForms cross-thread check for all controls, so this worker thread
			// can set Label1.Text without an exception.
			Control.CheckForIllegalCrossThreadCalls = false;
			Reader reader = new Reader(saveData, PackageIO.Endian.Big, 0L);
			try
			{
				// Offset 16 holds the four-byte value that FixHash later overwrites; ReadHex(4)
				// renders those bytes as hex text.
				reader.Position = 16L;
				Label1.Text = HashLabelPrefix() + reader.ReadHex(4);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Application.DoEvents();
				ProjectData.ClearProjectError();
			}
			reader.Close(true, true);
			readerThread.Abort();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClassicButton3_Click(object sender, EventArgs e)
		{
			FadeOut();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClassicButton2_Click(object sender, EventArgs e)
		{
			base.WindowState = FormWindowState.Minimized;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool FixHash()
		{
			// Only bytes from offset 28 to the end are hashed, so the value stored at 16–19 never
			// covers itself. Example: for a 100-byte buffer, bytes 28–99 (72 bytes) are hashed and
			// the four CRC32 bytes are written at 16.
			IO save = new IO(saveData, PackageIO.Endian.Little, 0L);
			PackageIO.Algorithms.CRC32 crc = new PackageIO.Algorithms.CRC32();
			save.Position = 28L;
			byte[] data = save.ReadBytes(checked((int)save.LengthToEnd));
			save.Position = 16L;
			save.Write(crc.Compute(data));
			// BitConverter.ToString shows the bytes as hyphenated hex pairs, such as
			// "1A-2B-3C-4D", unlike the prefixed form ShowStoredHash displays.
			Label1.Text = BitConverter.ToString(crc.Compute(data));
			save.Flush();
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClassicButton4_Click(object sender, EventArgs e)
		{
			// Nothing happens until Save File has set both the path and the data.
			if (string.IsNullOrEmpty(FilePath) || saveData == null)
			{
				return;
			}
			Writer writer = new Writer(saveData, PackageIO.Endian.Big, 0L);
			// The backup runs before the buffer is patched or the package rewritten, so the copy
			// holds the unmodified package, or an earlier backup the user chose to keep.
			BackupPackage(FilePath);
			FixHash();
			writer.Close(true, false);
			MessageBox.Show(string.Format(FixDoneMessage()), string.Format("Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			// The package is reopened and its first embedded file is replaced with the patched
			// buffer; Finish is called before Close.
			Stfs stfs = new Stfs(FilePath, Rennetix.STFSPackage.Endian.Big);
			stfs.Replace(saveData, stfs.EmbeddedFiles[0].Name);
			stfs.Finish();
			stfs.Close();
			readerThread.Abort();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PictureBox2_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(WebsiteAddress());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeBase64(string str)
		{
			// The bytes are decoded as ASCII, so any byte above 0x7F comes out as '?'.
			return Encoding.ASCII.GetString(Convert.FromBase64String(str));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BackupFolderName()
		{
			// This and each following getter return the result of
			// seclusion.disjunctions.appendixes for one fixed string, and callers use that result
			// directly as a path part, dialog text, label prefix or message.
			return seclusion.disjunctions.appendixes("Bm0KUVl0");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BackupFilePrefix()
		{
			return seclusion.disjunctions.appendixes("C25pZnR3");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReplaceBackupQuestion()
		{
			return seclusion.disjunctions.appendixes("TnggW1EGF+6YiGXrl7yElj7sgZ50ISQLJjZyZxY1Ck5djRDyyxbb0gcgMg5IMMvPOCMLDsjI5K+10tGt54U=");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReplaceBackupCaption()
		{
			return seclusion.disjunctions.appendixes("YlQGBh8dBGEAbBUYHh5XDx1Tbj4HAQU3ProqDmUNSXsYNhgPDBEGLx4sNzUbEiwPLQxw");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string OpenDialogTitle()
		{
			return seclusion.disjunctions.appendixes("SRo9IRx5IwwjCgtgAwpbEw5RPmBxQF9bR203KA==");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string OpenDialogFileName()
		{
			return seclusion.disjunctions.appendixes("");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string OpenDialogFilter()
		{
			return seclusion.disjunctions.appendixes("");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string HashLabelPrefix()
		{
			return seclusion.disjunctions.appendixes("BFQgVDJ4O18VVLHkIjiP+EYgaBX5PiTkfrTf3x45Ck4=");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FixDoneMessage()
		{
			return seclusion.disjunctions.appendixes("BhQLFFokX1QoBAUWISceNQIRCSM6IFlXMB1jETVfWRktRjF9S0AINEYvfSw2KiUhGCJ9MQEJI0h+Bh4YBggsBwQ2UAY2ChY9HzEiKi04QS8XVAk3DWAeJAINDgsiDwJVNwxXCw==");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string WebsiteAddress()
		{
			return seclusion.disjunctions.appendixes("fTE9MBN7aTo7DjYjKQ03AAFuKCEbHghcK3cAMD1VKzYxahJkGzIUHCsHCxoqPQg8JAEILldIOik0cSAjFxgfLyAsJAABVTUbFDR0JFs7RDUtFzEwHCw9PkwsFQRfPkA=");
		}
	}
}
