/*
 * Tests the calibration dialog by pressing its vowel buttons while the microphone plays a recorded
 * vowel, one WAV file per vowel. The first dialog is closed without OK; the second measures /a/,
 * /i/ and /u/ and is confirmed with OK. A new Form1 is then expected to load those same corners,
 * share its calibration with NormRec and pass the /a/ corner to the vowel space. Last, the menu's
 * calibration is checked to write no recording into the user's folder.
 */
using System.IO;
using System.Windows.Forms;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The calibration dialog records the user's corner vowels; the main window loads them.
    /// </summary>
    public class CalibrationTests
    {
        /// <summary>
        /// Sets the microphone file for the vowel, blanks the vowel's label and holds its button
        /// through 1.2 s of pumped window events. It then releases the button and waits, for at
        /// most 20 s, until the label shows text again.
        /// </summary>
        private static void Say(CalibrateUser dialog, char vowel)
        {
            Environment("" + vowel);
            Label label = Host.Get<Label>(dialog, "label" + char.ToUpper(vowel));
            // Without blanking, a second Say of the same vowel (as 'a' in the second dialog) would
            // find the old text and return before the new measurement.
            label.Text = "";
            Button button = Host.Get<Button>(dialog, "button" + char.ToUpper(vowel));
            Host.Call(dialog, "buttonVowel_MouseDown", button, null);
            Host.Pump(1.2);
            Host.Call(dialog, "buttonVowel_MouseUp", button, null);
            Host.WaitFor(() => label.Text != "", "the measured " + vowel);
        }

        /// <summary>
        /// Inside this class the name Environment means this method, so the call below names
        /// System.Environment in full. For 'i' it points DIRECTSOUND_MIC_WAV at data\i_mic.wav,
        /// which WaveFiles.ReadMicData reads as the microphone.
        /// </summary>
        private static void Environment(string vowel)
        {
            System.Environment.SetEnvironmentVariable("DIRECTSOUND_MIC_WAV", Path.Combine(Host.Folder, "data", vowel + "_mic.wav"));
        }

        [Fact]
        public void DialogMeasuresTheCornerVowelsAndOkSavesThemForTheNextStart()
        {
            if (Host.RunInChild(this)) return;
            Host.Speaker("a_mic.wav");
            string reference = Path.Combine(Host.Folder, "conf", "CornerVowels.table");
            // The user's name and capture rate go straight into PersonInfo's static fields, as no
            // welcome dialog is run. Users\User is made again because Host.Speaker deleted Users,
            // and the GetFiles call at the end needs that folder.
            PersonInfo.userName = "User";
            PersonInfo.sampleRate = 10000;
            Directory.CreateDirectory(Path.Combine(Host.Folder, "Users", "User"));

            // Cancel keeps the reference corners.
            CalibrateUser dialog = new CalibrateUser(reference);
            dialog.Show();
            Say(dialog, 'a');
            dialog.Close();
            Assert.Equal(dialog.GetCornerVowel('a'), dialog.GetUserCornerVowel('a'));

            dialog = new CalibrateUser(reference);
            dialog.Show();
            Say(dialog, 'a');
            Say(dialog, 'i');
            Say(dialog, 'u');
            Host.Call(dialog, "buttonOK_Click", null, null);
            dialog.Close();
            int[] a = dialog.GetUserCornerVowel('a'), i = dialog.GetUserCornerVowel('i'), u = dialog.GetUserCornerVowel('u');
            // /a/ must exceed /i/ by more than 300 in the first value, and /i/ must exceed /u/ by
            // more than 1000 in the second.
            Assert.True(a[0] > i[0] + 300 && i[1] > u[1] + 1000);

            // The next start, with ShowCalibration off, uses them.
            Form1 form = new Form1();
            // Form1 builds its own CalibrateUser, read here through its calibrateUser field.
            CalibrateUser loaded = Host.Get<CalibrateUser>(form, "calibrateUser");
            Assert.Equal(new[] { a, i, u }, new[] { loaded.GetUserCornerVowel('a'), loaded.GetUserCornerVowel('i'), loaded.GetUserCornerVowel('u') });
            // Assert.Same needs the very same object, not just equal contents.
            Assert.Same(loaded.calibration, NormRec.calibration);
            Host.Get<CheckBox>(form, "checkBoxShowUser").Checked = true;
            Assert.Equal(a, Host.Get<int[]>(Host.Get<VowelSpace>(form, "vowelSpace"), "userCornerA"));

            // Tools > Calibration records into the dialog alone, not as a recording of the item.
            Host.Answering(() => Host.Call(form, "calibrationToolStripMenuItem_Click", null, null), f => { Say((CalibrateUser)f, 'i'); f.Close(); });
            Assert.Empty(Directory.GetFiles(Path.Combine(Host.Folder, "Users", "User"), "*.wav"));
            form.Close();
        }
    }
}
