/*
 * Holds the wipe setting in static fields; the constructor loads it, true only for a line exactly
 * "WipeSource=True", and Write stores it.
 */
using System;
using System.IO;

namespace Briralin {
	class Save {
		public static string FileName;
		public static bool WipeSource;

		public Save(string FileName) {
			Save.FileName = FileName;
			WipeSource = File.Exists(FileName) && Array.IndexOf(File.ReadAllLines(FileName), "WipeSource=True") >= 0;
		}

		public static void Write() {
			File.WriteAllText(FileName, "WipeSource=" + WipeSource + "\r\n");
		}
	}
}
