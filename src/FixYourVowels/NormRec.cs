using Phonetic;

namespace FixYourVowels {
	/// <summary>
	/// A word's vowels with their F1 and F2 mapped into the reference vowel space, as the vowel
	/// chart draws them.
	/// </summary>
	public class NormRec {
		public int[] f1;
		public int[] f2;

		/// <summary>
		/// The user's calibration, installed by Calibration.LoadToNormRec.
		/// </summary>
		public static Calibration calibration;

		public NormRec(Calibration calibration, int[] f1, int[] f2) {
			this.f1 = new int[f1.Length];
			this.f2 = new int[f2.Length];
			for (int i=0; i<f1.Length; i++) {
				int[] n = calibration.Normalize(f1[i], f2[i]);
				this.f1[i] = n[0];
				this.f2[i] = n[1];
			}
		}

		/// <summary>
		/// Maps the user's analysed vowels with the installed calibration.
		/// </summary>
		public static NormRec GetNormalization(FormantsRec[] formantsRec) {
			FormantTableRec rec = new FormantTableRec(formantsRec);
			return new NormRec(calibration, rec.f1, rec.f2);
		}
	}
}
