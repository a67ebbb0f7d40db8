/*
 * Holds the formants of one frame as frequency and bandwidth pairs, with optional start, end and
 * centre times. It hands out frequency arrays that are built once and cached.
 */
using System;
using System.Collections;

namespace Phonetic {

	public class FormantRec {
		public int formant;
		public int bandwidth;
	}

	public class FormantsRec {
		public int[] sFormants;
		public int[] nFormants;
		public FormantRec[] formants;
		public double start;
		public double end;
		public double center;

		/// <summary>
		/// Unlike the list constructor, this one keeps fr as given and does not sort it.
		/// </summary>
		public FormantsRec(double start, double end, double center, FormantRec[] fr) {
			this.formants = fr;
			this.start = start;
			this.end = end;
			this.center = center;
		}

		/// <summary>
		/// f and b are parallel lists of boxed ints, and b must be at least as long as f. The pairs
		/// are then sorted by rising frequency.
		/// </summary>
		public FormantsRec(ArrayList f, ArrayList b) {
			formants = new FormantRec[f.Count];
			for (int i=0; i<f.Count; i++) {
				formants[i] = new FormantRec();
				formants[i].formant = (int)f[i];
				formants[i].bandwidth = (int)b[i];
			}
			System.Array.Sort(formants, new FormantRecComparer());
		}

		/// <summary>
		/// Get the formant frequencies with the first two reset to zero
		/// </summary>
		/// <returns></returns>
		public int[] GetNormFormants() {
			// nFormants is cached apart from GetFormants' sFormants, so neither call changes what
			// the other returns.
			if (nFormants == null) {
				// Formants of 500, 1500 and 2500 give {0, 0, 2500}. With fewer than two formants
				// the zeroing throws.
				nFormants = new int[this.formants.Length];
				for (int i=0; i<formants.Length; i++)
					nFormants[i] = formants[i].formant;

				nFormants[0] = 0;
				nFormants[1] = 0;
			}
			return nFormants;
		}

		public int[] GetFormants() {
			// The cached array is shared with callers, so any change they make to it shows in
			// later calls.
			if (sFormants == null) {
				sFormants = new int[formants.Length];
				for (int i=0; i<formants.Length; i++)
					sFormants[i] = formants[i].formant;
			}
			return sFormants;
		}
	}

	public class FormantRecComparer : IComparer
	{
		
		int IComparer.Compare( Object x, Object y)
		{
			return( (new CaseInsensitiveComparer()).Compare( ((FormantRec) x).formant, ((FormantRec) y).formant));
		}
	}

	public class Frames {
		public int first;
		public int last;
		public int mid;
	}
}
