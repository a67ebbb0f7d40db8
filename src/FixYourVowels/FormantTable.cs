/*
 * Loads a tab-separated formant table into a static list of FormantTableRec rows, which the static
 * Find then searches by file name. Loading any new table replaces the rows that every caller sees.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace FixYourVowels {
	internal class FormantTable {
		public bool randomize;
		public int maxFormants;

		private static ArrayList list = new ArrayList();

		public FormantTable(string path) {
			int i=0;
			try {
				if (!File.Exists(path)) throw (new ArgumentException("Can't find file:\n" + path));
				string[] lines = File.ReadAllLines(path, Encoding.Default);
				if (lines.Length == 0) throw (new ArgumentException("Can't load file: " + path));
				list.Clear();
				// Starts at 1, so the first line of the file is skipped and never parsed.
				for (i=1; i<lines.Length; i++) {
					FormantTableRec fp = new FormantTableRec(lines[i]);
					if (fp.f1.Length > maxFormants) maxFormants = fp.f1.Length;
					list.Add(fp);
				}
			}
			catch (Exception e) {
				// i is the lines index of the row that failed, or 0 if the failure came before any
				// row.
				throw (new ArgumentException("Error loading formant table: " + 
					path + "\nLine: " + i.ToString()));
			}
		}

		public static FormantTableRec Find(string fileName) {
			for (int i=0; i<list.Count; i++)
				if (((FormantTableRec)list[i]).fileName == fileName) 
					return (FormantTableRec)list[i];
			return null;
		}

	}
}
