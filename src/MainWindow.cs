/*
 * A Windows Forms window whose mode decides its contents: the start page opens one window per
 * mode, the options page edits the shared wipe setting, and the other modes show a file list and a
 * password box for Run. Run sends each listed file through Crypt and, in wipe mode or when
 * Save.WipeSource is set, through Wipe, adding one status line per file. Encrypted output is the
 * 16-byte salt followed by the AES ciphertext, and decryption reads that salt back to derive the
 * same key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Briralin {
	class MainWindow : Form {
		/// <summary>
		/// PasswordDialog gets the file page with a password box, and since Run only checks for
		/// Encryption it decrypts.
		/// </summary>
		public enum Mode { None, Encryption, Decryption, Options, Wipe, PasswordDialog }

		internal ListBox FileList = new ListBox();
		internal TextBox Password = new TextBox();
		internal Button Start = new Button();
		internal Label Status = new Label();
		internal CheckBox WipeSource = new CheckBox();
		Mode WindowMode;

		public MainWindow(Mode WindowMode) : this(WindowMode, new List<string>(), true) {
		}

		public MainWindow(Mode WindowMode, List<string> Files, bool ShowList) {
			this.WindowMode = WindowMode;
			Text = "Briralin - " + WindowMode;
			FlowLayoutPanel Panel = new FlowLayoutPanel();
			Panel.Dock = DockStyle.Fill;
			Panel.FlowDirection = FlowDirection.TopDown;
			Controls.Add(Panel);
			if(WindowMode == Mode.None) {
				foreach(Mode Next in new Mode[] { Mode.Encryption, Mode.Decryption, Mode.Options, Mode.Wipe }) {
					Button Open = new Button();
					Open.Text = Next.ToString();
					Open.Click += delegate { new MainWindow(Next).Show(); };
					Panel.Controls.Add(Open);
				}
			} else if(WindowMode == Mode.Options) {
				WipeSource.Text = "Wipe the source after encryption or decryption";
				WipeSource.AutoSize = true;
				WipeSource.Checked = Save.WipeSource;
				WipeSource.CheckedChanged += delegate {
					Save.WipeSource = WipeSource.Checked;
					// Each change is written at once, which needs Save.FileName to have been set
					// by a Save constructor beforehand.
					Save.Write();
				};
				Panel.Controls.Add(WipeSource);
			} else {
				FileList.Width = 260;
				// ShowList only hides the list; its files are still processed by Run.
				FileList.Visible = ShowList;
				FileList.Items.AddRange(Files.ToArray());
				Button Add = new Button();
				Add.Text = "Add files";
				Add.Click += delegate {
					OpenFileDialog Dialog = new OpenFileDialog();
					Dialog.Multiselect = true;
					if(Dialog.ShowDialog() == DialogResult.OK)
						FileList.Items.AddRange(Dialog.FileNames);
				};
				Password.UseSystemPasswordChar = true;
				Password.Visible = WindowMode != Mode.Wipe;
				Start.Text = "Start";
				Start.Click += delegate { Run(); };
				Status.AutoSize = true;
				Panel.Controls.AddRange(new Control[] { FileList, Add, Password, Start, Status });
			}
		}

		void Run() {
			if(WindowMode != Mode.Wipe && Password.Text == "") {
				Status.Text = "Enter a password.";
				return;
			}
			Status.Text = "";
			// Each file has its own try block, so a failure is reported on that file's status line
			// and the loop goes on; because Crypt throws before Wipe is reached, a source whose
			// crypt step failed is not wiped.
			foreach(string Name in FileList.Items) {
				try {
					if(WindowMode != Mode.Wipe)
						Crypt(Name, WindowMode == Mode.Encryption);
					if(WindowMode == Mode.Wipe || Save.WipeSource)
						Wipe(Name);
					Status.Text += Name + ": done\n";
				} catch(Exception Error) {
					Status.Text += Name + ": " + Error.Message + "\n";
				}
			}
		}

		void Crypt(string Name, bool Encrypt) {
			byte[] Data = File.ReadAllBytes(Name);
			byte[] Salt = new byte[16];
			if(Encrypt)
				new RNGCryptoServiceProvider().GetBytes(Salt);
			else
				Array.Copy(Data, Salt, 16);
			Rfc2898DeriveBytes Key = new Rfc2898DeriveBytes(Password.Text, Salt);
			Aes Cipher = Aes.Create();
			// Key and IV come from one derived byte stream in this order, so reordering these
			// calls would give different values and files written earlier would no longer decrypt.
			Cipher.Key = Key.GetBytes(32);
			Cipher.IV = Key.GetBytes(16);
			int Offset = Encrypt ? 0 : 16;
			byte[] Result = (Encrypt ? Cipher.CreateEncryptor() : Cipher.CreateDecryptor()).TransformFinalBlock(Data, Offset, Data.Length - Offset);
			// For decryption the last four characters are cut from the name, e.g. "a.txt.enf"
			// becomes "a.txt".
			File.WriteAllBytes(Encrypt ? Name + ".enf" : Name.Substring(0, Name.Length - 4), Encrypt ? Salt.Concat(Result).ToArray() : Result);
		}

		static void Wipe(string Name) {
			using(FileStream Stream = new FileStream(Name, FileMode.Open, FileAccess.Write))
				Stream.Write(new byte[Stream.Length], 0, (int)Stream.Length);
			File.Delete(Name);
		}
	}
}
