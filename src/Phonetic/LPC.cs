using System;
using System.Collections;
using FixYourVowels;

namespace Phonetic {
	public class LPC {
				
		/// <summary>
		/// Extracts the mean of the signed values and
		/// adjusts the entire set to compensate for
		/// any over-representation in one direction vs. the other.
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		public double[] ExtractMean(double[] x) {
			double sum = 0;
			// Index 0 is unused across these routines; samples are 1-based, so the mean covers
			// x[1..Length-1].
			for (int i=1; i<x.Length; i++) sum += x[i];
			double mean = sum / (x.Length-1);
			for (int i=1; i<x.Length; i++) x[i] -= mean;
			return x;
		}

		/// <summary>
		/// Extracts the sound between stepNum * timeStep and windowLength
		/// </summary>
		/// <param name="x"></param>
		/// <param name="stepNum"></param>
		/// <param name="timeStep"></param>
		/// <param name="windowLength"></param>
		/// <param name="samplesPerSecond"></param>
		/// <returns></returns>
		public double[] ExtractSound(double[] x, int stepNum, 
			double timeStep, double windowLength, double samplesPerSecond) {

			int startPos;
			// With a time step, the start is at stepNum*timeStep seconds, that times samplesPerSecond
			// in samples; otherwise stepNum is the sample index itself.
			if (timeStep != 0) startPos = (int)(stepNum * timeStep * samplesPerSecond);
			else startPos = stepNum;

			int endPos = (int)(startPos + windowLength*samplesPerSecond);
			// One extra slot keeps the 1-based layout: indices 1..endPos-startPos+1 hold the
			// samples.
			double[] xval = new double[endPos-startPos+2];
			int k = 1;
			for (int i=startPos; i<=endPos; i++) { xval[k] = x[i]; k++; }
			return xval;
		}

		public FormantsRec[] GetLPCAtMaximums(double[] x, double sampleRate) {
			double windowLength = 0.1;
			// Pads the signal with 0.1 s of silence on each side so analysis windows near the
			// edges stay in range.
			Sound sound1 = new Sound(sampleRate, windowLength) +
				new Sound(x, sampleRate, 0) + new Sound(sampleRate, windowLength); 

			Intensity i = new Intensity(sound1);
			i.GetIntensityTier(40, 0.001, true);

			double minDistance = 1;
			SampleValue[] maxim = i.GetMaximums(minDistance, windowLength);

			FormantsRec[] fr = new FormantsRec[maxim.Length];
			for (int k=0; k<maxim.Length; k++) {
				double frameLength = 0.025;
				fr[k] = GetBurgFormants(sound1.x, 10, (int)sound1.sampleRate, 50,
					frameLength, maxim[k].index);
			}
			return fr;
		}


		/// <summary>
		/// Determine whether the formants are within the bounds
		/// </summary>
		/// <param name="f"></param>
		/// <param name="f_min"></param>
		/// <param name="f_max"></param>
		/// <returns></returns>
		private bool WithinBounds(FormantRec[] f, int[] f_min, int[] f_max) {
			bool result = true;
			
			// A frame with fewer formants than are checked is not within them.
			if (f.Length < f_min.Length) return false;
			for (int i=0; i<f_min.Length; i++) {
				// Only the first f_min.Length formants are checked.
				if (f[i].formant < f_min[i] ||
					f[i].formant > f_max[i]) result = false;
			}
			return result;
		}

		/// <summary>
		/// Gather the array of LPC values at local F1Max1 - .1 to F1Max1 + .1
		/// </summary>
		/// <param name="x"></param>
		/// <param name="sampleRate"></param>
		/// <returns></returns>
		public FormantsRec[] GetLPCFormantsLength(double[] x, double sampleRate, int order, bool useF3, double perc) {
			double windowLength = 0.1;
			Sound sound1 = new Sound(sampleRate, windowLength) +
				new Sound(x, sampleRate, 0) + new Sound(sampleRate, windowLength); 

			Intensity i = new Intensity(sound1);
			i.GetIntensityTier(40, 0.001, true);
			double minDistance = 1;

			// CleanMaximums may return null, in which case no frames are produced.
			SampleValue[] maxim = i.GetMaximums(minDistance, 0);
			maxim = i.CleanMaximums(maxim, sound1);
			if (maxim == null) return null;
			
			double frameLength = 0.025;	// 25 milliseconds here in Praat
			double stepSize = 0.005;	// 5 milliseconds
			AllFormantsRec allFrames = GetAllBurgFormants(sound1.x, order, (int)sampleRate, 50, frameLength, stepSize);			
				
			// Frames inside the 0.1 s padding are excluded from the search range.
			int padStart = allFrames.GetFrameByTime(windowLength); 
			int padEnd = allFrames.GetFrameByTime(sound1.duration-windowLength);
			int numFormants = 2; if (useF3) numFormants = 3;
			FormantsRec[] fr = new FormantsRec[maxim.Length];
			int found = 0;
			try {
				// 0.15 s / 0.005 s = 30 frames searched either side of each maximum.
				int range = (int)(0.15/stepSize); // search range of 150 ms in frames

				// for each pass get the formants at the current index
				// and set the range again
				for (int k=0; k<maxim.Length; k++) {
					// find the frame for the maxima
					int maximumIndex = allFrames.GetFrameByTime(maxim[k].time);
					// A maximum whose frame has fewer formants than are compared gives no vowel.
					if (allFrames.fr[maximumIndex].formants.Length < numFormants) continue;

					// gather up the formant frequencies (number 2 here, number 3 is f3, with the same bounds used for WithinBounds)
					int[] formantFrequencies = new int[numFormants];
					for (int w=0; w<numFormants; w++)
						formantFrequencies[w] = (int)allFrames.fr[maximumIndex].formants[w].formant;
					
					// create the minimums
					int[] formantFreqMin = new int[numFormants];
					for (int w=0; w<numFormants; w++)
						formantFreqMin[w] = (int)((1-perc)*formantFrequencies[w]);

					// create the maximums
					int[] formantFreqMax = new int[numFormants];
					for (int w=0; w<numFormants; w++)
						formantFreqMax[w] = (int)((1+perc)*formantFrequencies[w]);

					int n1 = maximumIndex;
					// create the max range to search ... including look-back
					int startPos = n1 - range;
					if (startPos < padStart) startPos = padStart;

					// go backwards to the start position
					for (n1 = maximumIndex; ((n1 > 0) && (WithinBounds(allFrames.fr[n1].formants, formantFreqMin, formantFreqMax)) && (n1 > startPos)); n1--);
					int begin = n1+1;
					
					// create the end-point max values
					n1 = maximumIndex;

					// create the max range to search ... including look-back
					int endPos = n1 + range;
					if (endPos > padEnd) endPos = padEnd;

					// go forwards to the end position
					for (n1 = maximumIndex; ((n1 < (allFrames.fr.Length)) && (WithinBounds(allFrames.fr[n1].formants, formantFreqMin, formantFreqMax)) && (n1 < endPos)); n1++);
					// Mirror of the backward scan: end is the last frame still in bounds.
					int end = n1-1;

					// Times have the leading padding subtracted to refer back to the unpadded
					// signal.
					fr[found++] = new FormantsRec(allFrames.GetTimeByIndex(begin)-windowLength, 
						allFrames.GetTimeByIndex(end)-windowLength, 
						allFrames.GetTimeByIndex(maximumIndex)-windowLength,
						allFrames.fr[maximumIndex].formants);
				}
				Array.Resize(ref fr, found);
			}
			catch (Exception e) {
				throw (new ArgumentException("Error" + e.Message));
			}
			return fr;
		}

		public FormantsRec GetLPC(double[] x, int order, double sampleRate) {
			double windowLength = 0.1;
			Sound sound1 = new Sound(sampleRate, windowLength) +
				new Sound(x, sampleRate, 0) + new Sound(sampleRate, windowLength); 

			Intensity i = new Intensity(sound1);
			i.GetIntensityTier(40, 0.001, true);
			double intensityMax = i.GetMax();
			double intensityMin = i.GetMin();
			int maxSample = i.GetMaxSample();

			double frameLength = 0.025;	// 25 milliseconds here in Praat
			FormantsRec fr = GetBurgFormants(sound1.x, order, (int)sound1.sampleRate,
				50, frameLength, maxSample);
			fr.center = sound1.GetTimeFromSample(maxSample);

			return fr;
		}

		public double[] CreateGauss(double duration, double sf) {
			int N = (int)(duration * sf);
			double[] g = new double[N+1];
			// Centre of a 1-based window of N samples; the exp(-12) term lifts the Gaussian so it
			// reaches 0 at the edges, e.g. N=1102 gives a=551.5.
			double a = 0.5 * (N+1);

			double factor  = Math.Exp(-12);
			for (long i=1; i<=N; i++)
				g[i] = (Math.Exp(-48*(i-a)* (i-a) / (N+1)/(N+1))-factor)/(1-factor);

			return g;
		}


		public double[] MultiplyWindow(double[] window, double[] x) {
			int length;
			double[] newX;
			if (window.Length <= x.Length)	length = window.Length;
			else							length = x.Length;

			newX = new double[length];
			for (int i=1; i<length; i++) 
				newX[i] = window[i] * x[i];
			return newX;
		}

		public double[] orig;
		public double[] coef;

		public double[] MultiplyWindow(double[] window, double[] x, int startX) {
			// Returns null when the window is longer than the signal; callers then pass null into
			// Burg.
			if (window.Length > x.Length) return null;
			double[] newX = new double[window.Length];
			orig = new double[window.Length];
			for (int i=1; i<window.Length; i++) {
				// startX is a 1-based sample position, so window index 1 maps to x[startX].
				newX[i] = window[i] * x[i+startX-1];
				orig[i] = x[i+startX-1];
			}
			return newX;
		}

		/// <summary>
		/// Create the preemphasis on the signal.
		/// 
		/// 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="peFreq"></param>
		/// <param name="sf"></param>
		/// <returns></returns>
		public double[] PreEmphasis(double[] x, int peFreq, int sf) {
			// First-order pre-emphasis; at 50 Hz and 22050 Hz the factor is about 0.986.
			double factor = Math.Exp(-2d*Math.PI*peFreq/sf);
			double[] pe = new double[x.Length];
			// Runs backward so each output reads only unmodified input; pe[1] copies the first
			// sample as there is no predecessor.
			for (int i=x.Length-1; i>1; i--)
				pe[i] = x[i] - factor * x[i-1];
			if (x.Length > 1) pe[1] = x[1];
			return pe;
		}

		public Complex[] FixRoots(Complex[] roots) {
			Complex zero = new Complex(1,0);

			for (int i=0; i<roots.Length; i++) {
				// Roots outside the unit circle are reflected to 1/conj(root), keeping the angle
				// (frequency) and moving the magnitude inside.
				if (Complex.Abs(roots[i]) > 1) 			
					roots[i] = zero / Complex.Conj(roots[i]);
			}
			return roots;
		}

		/// <summary>
		/// Returns a two dimensional array of the formant values.
		/// 
		/// When order > 8 only AddRoot one formant and complex
		/// conjugate per 1000Hz?
		/// </summary>
		/// <param name="x"></param>
		/// <param name="minOrder"></param>
		/// <param name="maxOrder"></param>
		/// <param name="samplesPerSecond"></param>
		/// <returns></returns>
		public int[] GetBurgFormantsOptimized(double[] x, int minOrder, int maxOrder, int samplesPerSecond) {
			// One row per tried order; the row with the least Burg residual error is returned.
			int[][] val = new int[maxOrder - minOrder + 1][];
						
			double minErr = 1E+10;
			int selRow = 0;
			for (int order=minOrder; order <= maxOrder; order++) {
				double err = 0;
				double[] coef = Burg(x, order, out err);
				coef[0] = 1;
				// As in GetBurgFormants: the roots are those of the polynomial of InverseCoef.
				coef = InverseCoef(coef);
				Polynomial poly = new Polynomial(coef);
				Complex[] roots = poly.Roots();

				ArrayList frequencies = new ArrayList();
				for (int i=0; i<order; i++) {
					int frequency = (int) 
						(Math.Atan2(roots[i].Im, roots[i].Re) * samplesPerSecond / (2 * Math.PI));
					if (frequency > 250 & frequency <= 5500)
					{
						frequencies.Add(frequency);
					}
				}
				val[order-minOrder] = new int[frequencies.Count];
				val[order-minOrder] = (int[]) frequencies.ToArray(typeof(int));

				if (err < minErr) { minErr = err; selRow = order - minOrder; }
			}
			return val[selRow];
		}

		public double[] InverseCoef(double[] coef) {
			double[] inv = new double[coef.Length];
			for (int i=0; i<coef.Length; i++) {
				// Reverses the coefficients and negates them, then sets the last one to 1 to form
				// the polynomial whose roots are found.
				inv[i] = -1 * coef[coef.Length-i-1];
			}
			inv[coef.Length-1] = 1;
			return inv;
		}

		/// <summary>
		/// Formant frequencies and bandwidths of the frame at xPos
		/// </summary>
		/// <param name="order"></param>
		/// <param name="samplesPerSecond"></param>
		/// <returns></returns>
		public FormantsRec GetBurgFormants(double[] x, int order, int samplesPerSecond, int preEmpFreq, 
			double windowLength, int xPos) {

			// The Gaussian window spans twice the nominal frame length, e.g. 25 ms becomes 50 ms.
			windowLength *= 2;
			int fN = samplesPerSecond / 2;
			if (preEmpFreq > 0)
				x = PreEmphasis(x, preEmpFreq, samplesPerSecond);

			// Moves xPos from the frame centre to the window start, clamped to the first sample.
			xPos -= (int)(windowLength*samplesPerSecond/2);
			if (xPos < 1) xPos = 1;

			double[] window = CreateGauss(windowLength, samplesPerSecond);
			double[] newX = MultiplyWindow(window, x, xPos);
			double err;
			coef = Burg(newX, order, out err);

			// equivalent to: "converts coef to lpc"
			coef = InverseCoef(coef);
				
			Polynomial poly = new Polynomial(coef);
			Complex[] roots = poly.Roots();
			roots = FixRoots(roots);

			ArrayList formants = new ArrayList();
			ArrayList bands = new ArrayList();

			int fLow = 50;
			for (int i=0; i<order; i++) {
				// Only upper-half-plane roots are kept so each conjugate pair gives one formant.
				if (roots[i].Im >= 0) {
					int frequency = (int) (Math.Atan2(roots[i].Im, roots[i].Re) * fN / Math.PI);
					if (frequency >= fLow && frequency <= (fN-fLow)) {
						double r = Math.Sqrt(roots[i].Im*roots[i].Im + roots[i].Re*roots[i].Re);
						// Bandwidth from pole radius: -fs·ln|r|/π, e.g. r=0.98 at 22050 Hz gives
						// about 71 Hz.
						int bandWidth = (int) (-2 * fN * Math.Log(Complex.Abs(roots[i])) / Math.PI);
						formants.Add(frequency);
						bands.Add(bandWidth);
					}
				}
			}
			FormantsRec fr = new FormantsRec(formants, bands);
			return fr;
		}

		public AllFormantsRec GetAllBurgFormants(double[] x, int order, int samplesPerSecond, int preEmpFreq, 
			double windowLength, double timeStep) {

			double frameLength = windowLength;
			windowLength *= 2;
			if (preEmpFreq > 0)
				x = PreEmphasis(x, preEmpFreq, samplesPerSecond);

			double duration = (double)(x.Length-1)/(double)samplesPerSecond;
			// Frames that would run past the end of the signal are dropped, e.g. 1.2 s with a 50
			// ms window and 5 ms step gives 230 frames.
			int numFrames = (int)((duration-windowLength)/timeStep);
			AllFormantsRec all = new AllFormantsRec(windowLength, numFrames, timeStep);

			for (int i=0; i<numFrames; i++) {
				int xPos = (int)(( timeStep*i + windowLength/2) * samplesPerSecond)+1;
				// Pre-emphasis is already applied above, so 0 disables it for each frame.
				all.fr[i] = GetBurgFormants(x, order, samplesPerSecond, 0,
					frameLength, xPos);
			}
			return all;
		}

		public double[] BurgNew(double[] data, int m, out double xms)
		{
			double[] a = new double[m + 1];
			int n = data.Length - 1;

			for (int j = 1; j <= m; j++)
				a[j] = 0.0;
			int k;
			double[] bwd = new double[n + 1];
			double[] fwd = new double[n + 1];
			double[] ptr = new double[m + 1];

			double p = 0;
			for (k = 1; k <= n; k++)
				p += data[k] * data[k];
			// Initial residual power is mean energy over the n samples at indices 1..n.
			xms = p / n;
			fwd[1] = data[1];
			bwd[n - 1] = data[n];
			for (k = 2; k <= n - 1; k++)
			{
				fwd[k] = bwd[k - 1] = data[k];
			}

			int i;
			for (k = 1; k <= m; k++)
			{
				double num = 0, denom = 0;
				for (i = 1; i <= n - k; i++)
				{
					num += fwd[i] * bwd[i];
					denom += fwd[i] * fwd[i] + bwd[i] * bwd[i];
				}
				// Reflection coefficient; denom is zero for an all-zero frame, giving NaN.
				a[k] = 2 * num / denom;
				xms *= 1 - a[k] * a[k];
				for (i = 1; i <= k - 1; i++)
					a[i] = ptr[i] - a[k] * ptr[k - i];
				if (k < m)
				{
					for (i = 1; i <= k; i++)
						ptr[i] = a[i];
					for (i = 1; i <= n - k - 1; i++)
					{
						fwd[i] -= ptr[k] * bwd[i];
						bwd[i] = bwd[i + 1] - ptr[k] * fwd[i + 1];
					}
				}
			}
			return a;
		}

		public double[] Burg(double[] data, int m, out double xms) {
			
			int     i, j;
			double[] a = new double[m+1];

			for( j = 1;  j <= m;  j++ ) a[j] = 0;
			double p = 0;
			int n = data.Length-1;
			double[] fwd = new double[n+1];
			double[] bwd = new double[n+1];
			double[] ptr = new double[m+1];

			for( i = 1;  i <= n;  i++ )
				p += data[i] * data[i];
			xms = p / n;
			fwd[1] = data[1];
			bwd[n-1] = data[n];
			for (i = 2;  i <= n-1;  i++) 
			{ 
				fwd[i] = data[i]; bwd[i-1] = data[i]; 
			}

			for (j = 1;  j <= m;  j++) 
			{
				double num = 0, denom = 0;
				for (i = 1;  i <= n-j;  i++) 
				{
					num += fwd[i] * bwd[i];
					denom += fwd[i] * fwd[i] + bwd[i] * bwd[i];
				}
				a[j] = 2 * num / denom;
				xms *= ( 1 - a[j] * a[j] );
				for (i = 1;  i <= j-1;  i++) 
					a[i] = ptr[i] - a[j] * ptr[j-i];
				// Returns on the last order so the forward and backward errors are not updated
				// needlessly.
				if (j == m) return a;
				for (i = 1;  i <= j;  i++) ptr[i] = a[i];
				for (i = 1;  i <= n-j-1;  i++) {
					fwd[i] -= ptr[j] * bwd[i];
					bwd[i] = bwd[i+1] - ptr[j] * fwd[i+1];
				}
			}
			return a;
		} 

	}
}
