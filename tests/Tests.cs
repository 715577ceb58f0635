/*
 * xUnit tests that drive MainWindow through its controls on files in fresh temporary folders,
 * checking the status text and the files left on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Briralin {
	public class Tests {
		static string NewFolder() {
			string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Folder + "/Sub");
			return Folder;
		}

		/// <summary>
		/// Builds a window for the mode with the list shown, enters the password, clicks Start and
		/// returns the status text Run wrote.
		/// </summary>
		static string Run(MainWindow.Mode Mode, List<string> Files, string Password) {
			MainWindow Window = new MainWindow(Mode, Files, true);
			Window.Show();
			Window.Password.Text = Password;
			Window.Start.PerformClick();
			Window.Close();
			return Window.Status.Text;
		}

		[Fact]
		public void EncryptsAndDecryptsAFolder() {
			string Folder = NewFolder();
			File.WriteAllText(Folder + "/Sub/b.txt", "second");
			File.WriteAllText(Folder + "/a.txt", "first");
			// The assertions below expect a.txt first and Sub/b.txt second in this list.
			List<string> Files = Program.GetFilesFrom(Folder, new List<string>());
			Assert.Equal("Enter a password.", Run(MainWindow.Mode.Encryption, Files, ""));
			Assert.False(File.Exists(Files[0] + ".enf"));
			Run(MainWindow.Mode.Encryption, Files, "secret");
			List<string> Encrypted = Files.ConvertAll(Name => Name + ".enf");
			Files.ForEach(File.Delete);
			string Status = Run(MainWindow.Mode.Decryption, Encrypted, "wrong");
			Assert.StartsWith(Encrypted[0] + ": ", Status);
			Assert.DoesNotContain(Encrypted[0] + ": done", Status);
			Assert.False(File.Exists(Files[0]));
			// PasswordDialog is not Encryption, so this run decrypts the .enf files back to their
			// original names.
			Run(MainWindow.Mode.PasswordDialog, Encrypted, "secret");
			Assert.Equal("first", File.ReadAllText(Files[0]));
			Assert.Equal("second", File.ReadAllText(Files[1]));
		}

		[Fact]
		public void StartPageOpensTheWindowOfAMode() {
			MainWindow Window = new MainWindow(MainWindow.Mode.None);
			Window.Show();
			((Button)Window.Controls[0].Controls[3]).PerformClick();
			Assert.Equal("Briralin - Wipe", Application.OpenForms[Application.OpenForms.Count - 1].Text);
		}

		[Fact]
		public void WipeDeletesTheFile() {
			string Name = NewFolder() + "/a.txt";
			File.WriteAllText(Name, "text");
			Run(MainWindow.Mode.Wipe, new List<string> { Name }, "");
			Assert.False(File.Exists(Name));
		}

		[Fact]
		public void OptionWipesTheSourceAfterEncryption() {
			string Folder = NewFolder(), Name = Folder + "/a.txt";
			new Save(Folder + "/Config.ini");
			MainWindow Window = new MainWindow(MainWindow.Mode.Options);
			Window.Show();
			Window.WipeSource.Checked = true;
			// A new Save rereads the file, showing that the checkbox change was written to disk.
			new Save(Folder + "/Config.ini");
			Assert.True(Save.WipeSource);
			File.WriteAllText(Name, "text");
			Run(MainWindow.Mode.Encryption, new List<string> { Name }, "secret");
			// Resets the static setting so later tests in the same process do not wipe their
			// sources.
			Save.WipeSource = false;
			Assert.False(File.Exists(Name));
			Assert.True(File.Exists(Name + ".enf"));
		}
	}
}
