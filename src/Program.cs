/*
 * Constructs a Save over Config.ini next to the executable, then chooses a MainWindow mode from
 * the first command-line argument. The arguments 0, 1, 2, 4 and 5 open a mode directly. The
 * argument 6 gathers .enf files under the folder named by the second argument for decryption. A
 * file path sends every argument to the password dialog or to encryption. A folder path is split
 * recursively into files to encrypt and .enf files to decrypt, using GetFilesFrom for the listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Briralin {
	static class Program {
		[STAThread]
		static void Main(string[] args) {
			new Save(Application.StartupPath + @"\Config.ini");
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			if(args.Length != 0) {
				if(args[0] == "0")
					Application.Run(new MainWindow(MainWindow.Mode.None));
				else if(args[0] == "1")
					Application.Run(new MainWindow(MainWindow.Mode.Encryption));
				else if(args[0] == "2")
					Application.Run(new MainWindow(MainWindow.Mode.Decryption));
				else if(args[0] == "4")
					Application.Run(new MainWindow(MainWindow.Mode.Options));
				else if(args[0] == "5")
					Application.Run(new MainWindow(MainWindow.Mode.Wipe));
				else if(args[0] == "6") {
					List<string> FileNames = new List<string>();
					List<string> Decrypt = new List<string>();
					FileNames = GetFilesFrom(args[1], FileNames);
					FileInfo FilesInfo = null;
					foreach(string CurrentFile in FileNames) {
						FilesInfo = new FileInfo(CurrentFile);
						if(FilesInfo.Extension.ToLower() == ".enf")
							Decrypt.Add(CurrentFile);
					}
					Application.Run(new MainWindow(MainWindow.Mode.Decryption, Decrypt, true));
				}
				else if(File.Exists(args[0])) {
					FileInfo FileDetails = new FileInfo(args[0]);
					// Only the first argument's extension decides the mode, and every later
					// argument follows it. For example, passing a.enf and b.txt sends both to the
					// password dialog.
					if(FileDetails.Extension.ToLower() == ".enf") {
						List<string> File = new List<string>();
						foreach(string CurrentFile in args) {
							FileDetails = new FileInfo(CurrentFile);
							File.Add(FileDetails.FullName);
						}
						Application.Run(new MainWindow(MainWindow.Mode.PasswordDialog, File, false));
						File.Clear();
					} else {
						List<string> File = new List<string>();
						foreach(string CurrentFile in args) {
							FileDetails = new FileInfo(CurrentFile);
							File.Add(FileDetails.FullName);
						}
						Application.Run(new MainWindow(MainWindow.Mode.Encryption, File, true));
						File.Clear();
					}
				}
				else if(Directory.Exists(args[0])) {
					List<string> FileNames = new List<string>();
					List<string> Encrypt = new List<string>();
					List<string> Decrypt = new List<string>();
					FileNames = GetFilesFrom(args[0], FileNames);
					FileInfo FilesInfo = null;
					foreach(string CurrentFile in FileNames) {
						FilesInfo = new FileInfo(CurrentFile);
						if(FilesInfo.Extension.ToLower() != ".enf")
							Encrypt.Add(CurrentFile);
						else
							Decrypt.Add(CurrentFile);
					}
					// When a folder holds both kinds, the encryption window runs until it closes,
					// and then the decryption window opens.
					if(Encrypt.Count != 0)
						Application.Run(new MainWindow(MainWindow.Mode.Encryption, Encrypt, true));
					if(Decrypt.Count != 0)
						Application.Run(new MainWindow(MainWindow.Mode.Decryption, Decrypt, true));
					FileNames.Clear();
					Encrypt.Clear();
					Decrypt.Clear();
				}
			} else
				Application.Run(new MainWindow(MainWindow.Mode.None));
		}

		/// <summary>
		/// Walks the folders depth-first, adding this folder's files and then recursing into each
		/// subfolder. Every call appends to the same list that it returns. DoEvents processes
		/// pending window messages during long scans.
		/// </summary>
		public static List<string> GetFilesFrom(string FolderName, List<string> List) {
			string[] Files = Directory.GetFiles(FolderName);
			foreach(string file in Files) {
				List.Add(file);
				Application.DoEvents();
			}
			string[] Folders = Directory.GetDirectories(FolderName);
			foreach(string fol in Folders) {
				GetFilesFrom(fol, List);
				Application.DoEvents();
			}
			return List;
		}
	}
}
