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
            FormantsRec[] fr = new LPC().GetLPCFormantsLength(Recording("casa_mic.wav"), 10000, 12, false, 0.2);
            Assert.Equal(2, fr.Length);
            Assert.True(0 < fr[0].start && fr[0].start < fr[0].center && fr[0].center < fr[0].end);
            Assert.True(fr[0].end <= fr[1].start && fr[1].start < fr[1].center && fr[1].center < fr[1].end && fr[1].end < 1.09);
            Assert.All(fr, r => Assert.InRange(r.formants[0].formant, 650, 950));
        }

        [Fact]
        public void CornerVowelsLieApartAtTheirLoudestPoint()
        {
            LPC lpc = new LPC();
            FormantsRec a = lpc.GetLPC(Recording("a_mic.wav"), 12, 10000);
            FormantsRec i = lpc.GetLPC(Recording("i_mic.wav"), 12, 10000);
            FormantsRec u = lpc.GetLPC(Recording("u_mic.wav"), 12, 10000);
            Assert.True(i.formants[1].formant > u.formants[1].formant + 1000);
            Assert.True(a.formants[0].formant > i.formants[0].formant + 300);
        }

        [Fact]
        public void SilentFramesHaveNoFormants()
        {
            // Burg gives NaN coefficients for zeros, as in the padding around a recording.
            Assert.All(new Polynomial(new double[] { double.NaN, double.NaN, double.NaN, 1 }).Roots(), r => Assert.True(double.IsNaN(r.Re)));
            Assert.Empty(new LPC().GetBurgFormants(new double[2001], 12, 10000, 50, 0.025, 1000).formants);
        }

        [Fact]
        public void RootsComeFromAscendingCoefficientsAndAreReflectedIntoTheUnitCircle()
        {
            // 2 - 3z + z^2 = (z - 1)(z - 2)
            Complex[] roots = new Polynomial(new double[] { 2, -3, 1 }).Roots();
            Assert.Equal(new[] { 1.0, 2.0 }, roots.Select(r => System.Math.Round(r.Re, 6)).OrderBy(r => r));
            Complex[] fixedRoots = new LPC().FixRoots(new[] { new Complex(2, 0), new Complex(0, -4), new Complex(0.5, 0.5) });
            Assert.Equal(0.5, fixedRoots[0].Re, 6);
            Assert.Equal(-0.25, fixedRoots[1].Im, 6);
            Assert.Equal(0.5, fixedRoots[2].Im, 6);
        }

        [Fact]
        public void ListGivesEachFrameItsTimeFrequenciesAndBandwidths()
        {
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
