using System;
using System.IO;
using System.Text;

namespace FixYourVowels {
	/// <summary>
	/// One speaker's corner vowels and the reference corner vowels. A vowel of that speaker is
	/// mapped into the reference vowel space by one linear map per formant: the speaker's /i/ and
	/// /a/ go onto the reference /i/ and /a/ for F1, the speaker's /u/ and /i/ onto the
	/// reference /u/ and /i/ for F2.
	/// </summary>
	public class Calibration {
		public FormantTableRec reference;
		public int[] a;
		public int[] i;
		public int[] u;

		public Calibration(FormantTableRec reference, int[] a, int[] i, int[] u) {
			this.reference = reference;
			this.a = a;
			this.i = i;
			this.u = u;
		}

		/// <summary>
		/// The rows of a corner vowel table: a header line, then one row a speaker in the layout of
		/// formants.table, with the vowels a, i, u, e and o.
		/// </summary>
		public static FormantTableRec[] LoadCornerVowels(string path) {
			string[] lines = File.ReadAllLines(path, Encoding.Default);
			FormantTableRec[] rows = new FormantTableRec[lines.Length - 1];
			for (int n=1; n<lines.Length; n++) rows[n-1] = new FormantTableRec(lines[n]);
			return rows;
		}

		/// <summary>
		/// F1 and F2 of the given vowel of a corner vowel row, or null when the row lacks it.
		/// </summary>
		public static int[] GetCorner(FormantTableRec corners, char c) {
			for (int n=0; n<corners.vowel.Length; n++)
				if (corners.vowel[n] == c.ToString()) return corners.GetFormants(n);
			return null;
		}

		/// <summary>
		/// Installs this calibration as the one NormRec.GetNormalization maps the user's vowels with.
		/// </summary>
		public void LoadToNormRec() {
			NormRec.calibration = this;
		}

		public int[] Normalize(int f1, int f2) {
			int[] refA = GetCorner(reference, 'a');
			int[] refI = GetCorner(reference, 'i');
			int[] refU = GetCorner(reference, 'u');
			double n1 = refI[0] + (f1 - i[0]) * (double)(refA[0] - refI[0]) / (a[0] - i[0]);
			double n2 = refU[1] + (f2 - u[1]) * (double)(refI[1] - refU[1]) / (i[1] - u[1]);
			return new int[] {(int)Math.Round(n1), (int)Math.Round(n2)};
		}
	}
}
