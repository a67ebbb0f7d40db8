/*
 * Runs the LPC formant analysis on the microphone files in the data folder, without a child
 * process. Recording reads a file into the same 1-based, scaled form that the capture handler
 * produces. The tests cover the per-vowel records of a word, the spread of the corner vowels, and
 * the match between the order search and the frame analysis. They also check the sorted and
 * normalised views of a record, the timing of extracted sounds and intensity contours, silent
 * frames, root finding and reflection, and the per-frame listing.
 */
using System.Collections;
using System.IO;
using System.Linq;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// LPC formant analysis of recordings, as the main window and the calibration dialog run it.
    /// </summary>
    public class FormantAnalysisTests
    {
        /// <summary>
        /// A microphone file as the capture handler makes it: 1-based, scaled to a peak of 0.9.
        /// </summary>
        private static double[] Recording(string name)
        {
            // x[0] stays 0 and samples fill 1..size. Dividing by 32768 maps a 16-bit value such as
            // -32768 to -1.0.
            WaveFileReader wf = new WaveFileReader(Path.Combine(Host.Folder, "data", name));
            wf.GetData();
            double[] x = new double[wf.size + 1];
            for (int i = 1; i <= wf.size; i++) x[i] = wf.left[i] / 32768.0;
            new Sound(x, wf.sampleRate, 0).Scale(0.9);
            return x;
        }

        [Fact]
        public void EachVowelOfAWordGivesOneFormantRecordInsideTheRecording()
        {
            // The word casa should give one record per vowel. The records must not overlap, each
            // must run start < center < end, and each first formant must lie between 650 and 950.
            FormantsRec[] fr = new LPC().GetLPCFormantsLength(Recording("casa_mic.wav"), 10000, 12, false, 0.2);
            Assert.Equal(2, fr.Length);
            Assert.True(0 < fr[0].start && fr[0].start < fr[0].center && fr[0].center < fr[0].end);
            Assert.True(fr[0].end <= fr[1].start && fr[1].start < fr[1].center && fr[1].center < fr[1].end && fr[1].end < 1.09);
            Assert.All(fr, r => Assert.InRange(r.formants[0].formant, 650, 950));

            // An /i/ analysed at order 6 has no third formant at its loudest point: no vowel.
            Assert.Empty(new LPC().GetLPCFormantsLength(Recording("i_mic.wav"), 10000, 6, true, 0.2));
        }

        [Fact]
        public void CornerVowelsLieApartAtTheirLoudestPoint()
        {
            LPC lpc = new LPC();
            FormantsRec a = lpc.GetLPC(Recording("a_mic.wav"), 12, 10000);
            FormantsRec i = lpc.GetLPC(Recording("i_mic.wav"), 12, 10000);
            FormantsRec u = lpc.GetLPC(Recording("u_mic.wav"), 12, 10000);
            // At the loudest point, /i/'s second formant must top /u/'s by over 1000, and /a/'s
            // first formant must top /i/'s by over 300.
            Assert.True(i.formants[1].formant > u.formants[1].formant + 1000);
            Assert.True(a.formants[0].formant > i.formants[0].formant + 300);
        }

        [Fact]
        public void TheSearchOverOrdersFindsTheFormantsOfTheFrameAnalysis()
        {
            LPC lpc = new LPC();
            double[] a = Recording("a_mic.wav");
            // The frame that GetBurgFormants analyses at the middle: pre-emphasised, windowed.
            double[] frame = lpc.MultiplyWindow(lpc.CreateGauss(0.05, 10000), lpc.PreEmphasis(a, 50, 10000), a.Length / 2 - 250);
            FormantsRec fr = lpc.GetBurgFormants(a, 12, 10000, 50, 0.025, a.Length / 2);
            // Searching orders 12 to 12 must give the same frequencies as GetBurgFormants at the
            // middle; the search's result is sorted first because the comparison is by position.
            Assert.Equal(fr.formants.Select(f => f.formant), lpc.GetBurgFormantsOptimized(frame, 12, 12, 10000).OrderBy(f => f));
        }

        [Fact]
        public void FormantsAndNormalisedFormantsAreKeptApart()
        {
            // Each record is built fresh and its two getters are called in opposite orders, so
            // neither result may depend on the other call having run.
            FormantsRec rec = new FormantsRec(new ArrayList { 2500, 900, 1500 }, new ArrayList { 90, 80, 70 });
            Assert.Equal(new[] { 0, 0, 2500 }, rec.GetNormFormants());
            Assert.Equal(new[] { 900, 1500, 2500 }, rec.GetFormants());
            rec = new FormantsRec(new ArrayList { 2500, 900, 1500 }, new ArrayList { 90, 80, 70 });
            Assert.Equal(new[] { 900, 1500, 2500 }, rec.GetFormants());
            Assert.Equal(new[] { 0, 0, 2500 }, rec.GetNormFormants());
        }

        [Fact]
        public void SoundsAndContoursAreTakenAtTheirTimes()
        {
            // A rising sine puts a different value at each sample, so the expected samples can
            // only match at the right offsets.
            double[] x = new double[20001];
            for (int i = 1; i < x.Length; i++) x[i] = System.Math.Sin(i) * i / 20000.0;

            // Step 3 of 10 ms at 1000 Hz starts at sample 30.
            double[] part = new LPC().ExtractSound(x, 3, 0.01, 0.002, 1000);
            Assert.Equal(new[] { 0.0, x[30], x[31], x[32] }, part);

            // Frame 1 is held for a step from half a window in, then frame 2 follows.
            Intensity intensity = new Intensity(new Sound(x, 10000, 0));
            // The contour keeps the sound's rate of 10000. It stays 0 until sample winNumOfSamples
            // / 2 + 1, then holds intensity[1] / 100 for stepSamples samples before moving on to
            // intensity[2] / 100.
            intensity.GetIntensityTier(40, 0.001, true);
            Sound contour = intensity.CreateIntensityContour();
            int first = intensity.winNumOfSamples / 2 + 1;
            Assert.Equal(10000, contour.sampleRate);
            Assert.Equal(0, contour.x[first - 1]);
            Assert.Equal(intensity.intensity[1] / 100, contour.x[first]);
            Assert.Equal(intensity.intensity[1] / 100, contour.x[first + intensity.stepSamples - 1]);
            Assert.Equal(intensity.intensity[2] / 100, contour.x[first + intensity.stepSamples]);
        }

        [Fact]
        public void SilentFramesHaveNoFormants()
        {
            // Burg gives NaN coefficients for zeros, as in the padding around a recording.
            Assert.All(new Polynomial(new double[] { double.NaN, double.NaN, double.NaN, 1 }).Roots(), r => Assert.True(double.IsNaN(r.Re)));
            // A frame of 2001 zeros, analysed at sample 1000, must yield an empty formant list.
            Assert.Empty(new LPC().GetBurgFormants(new double[2001], 12, 10000, 50, 0.025, 1000).formants);
        }

        [Fact]
        public void RootsComeFromAscendingCoefficientsAndAreReflectedIntoTheUnitCircle()
        {
            // 2 - 3z + z^2 = (z - 1)(z - 2)
            Complex[] roots = new Polynomial(new double[] { 2, -3, 1 }).Roots();
            Assert.Equal(new[] { 1.0, 2.0 }, roots.Select(r => System.Math.Round(r.Re, 6)).OrderBy(r => r));
            // Roots outside the unit circle become 1 / conj(z): 2 gives 0.5, and -4i gives 1 /
            // (4i) = -0.25i. 0.5 + 0.5i has magnitude about 0.707 and stays as it is.
            Complex[] fixedRoots = new LPC().FixRoots(new[] { new Complex(2, 0), new Complex(0, -4), new Complex(0.5, 0.5) });
            Assert.Equal(0.5, fixedRoots[0].Re, 6);
            Assert.Equal(-0.25, fixedRoots[1].Im, 6);
            Assert.Equal(0.5, fixedRoots[2].Im, 6);
        }

        [Fact]
        public void ListGivesEachFrameItsTimeFrequenciesAndBandwidths()
        {
            // List gives one tab-separated line per frame: the time, then a frequency and a
            // bandwidth for each formant. In frame 40 the second formant's pair is therefore at
            // fields 3 and 4.
            AllFormantsRec all = new LPC().GetAllBurgFormants(Recording("a_mic.wav"), 12, 10000, 50, 0.025, 0.005);
            string[] lines = all.List();
            Assert.Equal(all.fr.Length, lines.Length);
            string[] parts = lines[40].Split('\t');
            Assert.Equal(all.GetTimeByIndex(40).ToString(), parts[0]);
            Assert.Equal(1 + 2 * all.fr[40].formants.Length, parts.Length);
            Assert.Equal(all.fr[40].formants[1].formant.ToString(), parts[3]);
            Assert.Equal(all.fr[40].formants[1].bandwidth.ToString(), parts[4]);
        }
    }
}
