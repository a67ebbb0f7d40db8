/*
 * Checks that a speaker's three corner vowels, /a/, /i/ and /u/ as F1/F2 pairs, are mapped onto
 * the reference corners loaded from the shared table, with points between corners mapped linearly.
 * Calibration does this for a speaker given in code. CalibrateNative does it for a speaker read
 * from an experiment's own corner table. The last test needs LoadToNormRec to run before the
 * static NormRec.GetNormalization, so that the static call uses the calibration just built.
 */
using System.IO;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// Mapping each speaker's vowels onto the reference vowel space of conf\CornerVowels.table.
    /// </summary>
    public class NormalisationTests
    {
        private static readonly string Reference = Path.Combine(Host.Folder, "conf", "CornerVowels.table");

        [Fact]
        public void ASpeakersCornersMapOntoTheReferenceCorners()
        {
            // Reference: a 700/1300, i 280/2250, u 310/800.
            Calibration calibration = new Calibration(Calibration.LoadCornerVowels(Reference)[0],
                new[] { 800, 1400 }, new[] { 300, 2300 }, new[] { 350, 750 });
            // The speaker's /i/ at 300/2300 must come back as the reference /i/ at 280/2250,
            // exactly.
            Assert.Equal(new[] { 280, 2250 }, calibration.Normalize(300, 2300));
            // The speaker's /a/ F1 of 800 lands on the reference /a/ F1 of 700.
            Assert.Equal(700, calibration.Normalize(800, 1400)[0]);
            Assert.Equal(800, calibration.Normalize(350, 750)[1]);
            // Linear between: halfway from i to a is halfway from 280 to 700.
            Assert.Equal(490, calibration.Normalize(550, 1525)[0]);
            Assert.Equal(1525, calibration.Normalize(550, 1525)[1]);
        }

        [Fact]
        public void NativeVowelsAreMappedWithTheirSpeakersCorners()
        {
            string folder = Path.Combine(Host.Folder, "Experiments", "Vocales");
            CalibrateNative calibrateNative = new CalibrateNative(Reference, Path.Combine(folder, "cornerVowels.table"));
            // Speaker 2 picks whose corners in the experiment's table are used.
            calibrateNative.SetSpeakerID(2);
            // The speaker's own /i/ is the reference /i/.
            FormantTableRec i = new FormantTableRec(File.ReadAllLines(Path.Combine(folder, "formants.table"))[3]);
            NormRec normRec = calibrateNative.GetNormalization(i);
            // Tolerances of ±10 Hz on F1 and ±20 Hz on F2 around the reference /i/ at 280/2250.
            Assert.InRange(normRec.f1[0], 270, 290);
            Assert.InRange(normRec.f2[0], 2230, 2270);
            FormantTableRec axes = calibrateNative.CreateAxes();
            // Indexes 0, 1 and 2 hold /a/, /i/ and /u/, carrying the reference values 700, 280 and
            // 800.
            Assert.Equal(new[] { 700, 280, 800 }, new[] { axes.f1[0], axes.f1[1], axes.f2[2] });
        }

        [Fact]
        public void UserVowelsAreMappedWithTheInstalledCalibration()
        {
            // The calibration is never kept in a variable and is reached only through what
            // LoadToNormRec installs.
            new Calibration(Calibration.LoadCornerVowels(Reference)[0],
                new[] { 800, 1400 }, new[] { 300, 2300 }, new[] { 350, 750 }).LoadToNormRec();
            FormantRec[] formants = { new FormantRec(), new FormantRec() };
            formants[0].formant = 300;
            formants[1].formant = 2300;
            NormRec normRec = NormRec.GetNormalization(new[] { new FormantsRec(0.1, 0.2, 0.15, formants) });
            // The same speaker /i/ gives the same 280/2250 as Normalize does in the first test.
            Assert.Equal(new[] { 280, 2250 }, new[] { normRec.f1[0], normRec.f2[0] });
        }
    }
}
