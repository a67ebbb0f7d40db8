/*
 * Holds one row of a formant table: speaker, label, file name and, for each vowel item, its name,
 * three times and its F1 and F2 frequencies. A row is built from a text line or from arrays of
 * formant values.
 */
using System;
using System.Globalization;

namespace FixYourVowels {
	public class FormantTableRec {
		public int speakerID;
		public string rowLabel;
		public string fileName;
		public string[] vowel;
		public int[] f1;
		public int[] f2;
		public double[] fc;
		public double[] fs;
		public double[] fe;

		/// <summary>
		/// Reads the values as F1,F2 pairs: {500,1500,700,1100} gives f1 {500,700} and f2
		/// {1500,1100}, and an odd last value is dropped.
		/// </summary>
		public FormantTableRec(int[] formants) {
			int len = (int)formants.Length/2;
			f1 = new int[len];
			f2 = new int[len];
			
			int j=0, k=0;
			while (j < len) {
				f1[j] = formants[k];
				f2[j] = formants[k+1];
				j++;
				k+=2;
			}
		}

		public FormantTableRec(int numOfFormants) {
			f1 = new int[numOfFormants];
			f2 = new int[numOfFormants];
		}

		public FormantTableRec(Phonetic.FormantsRec[] fr) {
			f1 = new int[fr.Length];
			f2 = new int[fr.Length];
			for (int i=0; i<fr.Length; i++) {
				f1[i] = fr[i].formants[0].formant;
				f2[i] = fr[i].formants[1].formant;
			}
		}

		public FormantTableRec(string line) {
			try {
				string[] parts = line.Split('\t');
				speakerID = Convert.ToInt32(parts[0]);
				rowLabel = parts[1];
				fileName = parts[2];

				int start = 3;
				int numItems = 0;
				int i;
				// Fields after the first three come in groups of six. Counting stops at the first
				// group whose vowel field is empty or at the end of the row, so 3+12 fields give
				// two items.
				for (i=start; i<parts.Length; i+=6) {
					if (parts[i] == "") break;
					numItems++;
				}

				vowel = new string[numItems];
				f1 = new int[numItems];
				f2 = new int[numItems];
				fc = new double[numItems];
				fs = new double[numItems];
				fe = new double[numItems];

				int n=0;
				// An empty field reads as 0. A last group cut short or a number that won't parse
				// throws, and the catch rethrows it as an ArgumentException with the same message.
				for (i=start; n<numItems; n++, i+=6) {
					vowel[n] = parts[i];

					// The times are written with a point, whatever the system's culture.
					if (parts[i+1] != "") fc[n] = Convert.ToDouble(parts[i+1], CultureInfo.InvariantCulture);
					else fc[n] = 0;

					if (parts[i+2] != "") fs[n] = Convert.ToDouble(parts[i+2], CultureInfo.InvariantCulture);
					else fs[n] = 0;

					if (parts[i+3] != "") fe[n] = Convert.ToDouble(parts[i+3], CultureInfo.InvariantCulture);
					else fe[n] = 0;

					if (parts[i+4] != "") f1[n] = Convert.ToInt32(parts[i+4]);
					else f1[n] = 0;

					if (parts[i+5] != "") f2[n] = Convert.ToInt32(parts[i+5]);
					else f2[n] = 0;
				}		
			}
			catch (Exception err) {
				throw (new ArgumentException(err.Message));
			}
		}

		public int[] GetNormalizedFormants(int index) {
			int[] val = new int[2];
			if (index < f1.Length) {
				val[0] = 0;
				val[1] = 0;
				return val;
			}
			return null;
		}

		/// <summary>
		/// A negative index throws instead of returning null.
		/// </summary>
		public int[] GetFormants(int index) {
			if (index < f1.Length) 
				return new int[] {f1[index], f2[index]};
			return null;
		}
	}
}
