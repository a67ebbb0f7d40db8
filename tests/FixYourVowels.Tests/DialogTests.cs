/*
 * Drives the welcome dialog, the Settings dialog, config.ini, About and Exit of the main window,
 * each test in a child process started by Host.RunInChild. The child rewrites Settings.ini and
 * config.ini, and RunInChild writes the shipped contents back once the child has finished.
 * Host.Answering closes each modal window or answers it through a callback, and it returns the
 * windows' captions, so the message boxes a step raises can be compared as a list.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The welcome dialog, Settings, config.ini, About and Exit.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Both files lie in the conf folder copied into the test output folder, which is where the
        /// child process finds them.
        /// </summary>
        private static readonly string SettingsIni = Path.Combine(Host.Folder, "conf", "Settings.ini");
        private static readonly string ConfigIni = Path.Combine(Host.Folder, "conf", "config.ini");

        [Fact]
        public void WelcomeDialogRefusesAnEmptyNameAndMakesTheUsersFolder()
        {
            if (Host.RunInChild(this)) return;
            Host.Speaker("casa_mic.wav");
            PersonInfo empty = new PersonInfo();
            empty.Show();
            // Submitting an empty name should raise exactly one box, captioned "Name missing", and
            // leave the dialog's result something other than OK.
            Assert.Equal(new[] { "Name missing" }, Host.Answering(() => Host.Call(empty, "buttonSubmit_Click", null, null)));
            Assert.NotEqual(DialogResult.OK, empty.DialogResult);
            empty.Close();

            // With ShowPersonalInfo set to 1, the Form1 constructor opens the welcome dialog; the
            // callback fills in Ana and female and submits.
            File.WriteAllText(SettingsIni, File.ReadAllText(SettingsIni).Replace("ShowPersonalInfo = 0", "ShowPersonalInfo = 1"));
            Form1 form = null;
            Assert.Equal(new[] { "Welcome" }, Host.Answering(() => form = new Form1(), dialog =>
            {
                Host.Get<TextBox>(dialog, "textBoxName").Text = "Ana";
                Host.Get<RadioButton>(dialog, "radioButtonFemale").Checked = true;
                Host.Get<Button>(dialog, "buttonSubmit").PerformClick();
            }));
            Assert.Equal("Ana", PersonInfo.userName);
            // Choosing female is expected to give 11000 Hz, the same rate the Settings test
            // expects after its female choice.
            Assert.Equal(11000, PersonInfo.sampleRate);
            Assert.True(Directory.Exists(Path.Combine(Host.Folder, "Users", "Ana")));
            // Two calls must give two different names, and both sit under StartupPath\Users\Ana
            // and start with the current item, casa.
            string first = PersonInfo.CreateFileName();
            Assert.NotEqual(first, PersonInfo.CreateFileName());
            Assert.StartsWith(Application.StartupPath + @"\Users\Ana\casa_", first);
            Assert.EndsWith(".wav", first);
            form.Close();
        }

        [Fact]
        public void SettingsShowTheFileSubmitWritesItAndTheNextRecordingUsesIt()
        {
            if (Host.RunInChild(this)) return;
            Host.Speaker("casa_mic.wav");
            // A known file, with order 14, so that both the dialog's display and the rewritten
            // file can be checked.
            File.WriteAllText(SettingsIni, "Order = 14\nSampleRate = 10000\nShowPersonalInfo = 0\nShowCalibration = 0\nFileName = Bea\n");
            Form1 form = new Form1();
            form.Show();
            Assert.Equal(14, Settings.lpcOrder);
            Assert.Equal("Bea", PersonInfo.userName);

            string shownOrder = null;
            // The callback first reads the order the dialog shows, then picks list entry 6, female
            // and file name Cleo, and submits.
            Host.Answering(() => Host.Call(form, "settingsToolStripMenuItem_Click", null, null), dialog =>
            {
                shownOrder = Host.Get<ComboBox>(dialog, "comboBoxLPCOrder").Text;
                Host.Get<ComboBox>(dialog, "comboBoxLPCOrder").SelectedIndex = 6;
                Host.Get<RadioButton>(dialog, "radioButtonGenderFemale").Checked = true;
                Host.Get<TextBox>(dialog, "textBoxFileName").Text = "Cleo";
                Host.Get<Button>(dialog, "buttonSubmit").PerformClick();
            });
            Assert.Equal("14", shownOrder);
            // One key per line; joined with '|' this reads Order = 16 from entry 6 and SampleRate
            // = 11000 from the female choice.
            Assert.Equal("Order = 16|SampleRate = 11000|ShowPersonalInfo = 0|ShowCalibration = 0|FileName = Cleo",
                string.Join("|", File.ReadAllLines(SettingsIni)));
            Assert.Equal(16, Settings.lpcOrder);

            // Holds Record for 1.5 s while the microphone plays casa_mic.wav. The file named in
            // lastRecFileName must then carry the new rate of 11000.
            Host.Hold(form, "buttonRecord", 1.5);
            Host.WaitFor(() => Host.Get<RecordStatus>(form, "recordStatus") == RecordStatus.Done, "the recording");
            WaveFileReader wf = new WaveFileReader(Host.Get<string>(form, "lastRecFileName"));
            wf.GetData();
            Assert.Equal(11000, wf.sampleRate);

            Host.Answering(() => Host.Call(form, "settingsToolStripMenuItem_Click", null, null), dialog =>
            {
                // Default then Submit should give Order 12, SampleRate 10000 and ShowPersonalInfo
                // 1, while FileName stays Cleo.
                Host.Get<Button>(dialog, "buttonDefault").PerformClick();
                Host.Get<Button>(dialog, "buttonSubmit").PerformClick();
            });
            Assert.Equal("Order = 12|SampleRate = 10000|ShowPersonalInfo = 1|ShowCalibration = 0|FileName = Cleo",
                string.Join("|", File.ReadAllLines(SettingsIni)));
            form.Close();

            // An order that the list does not hold is taken as the default.
            File.WriteAllText(SettingsIni, "Order = 0\nSampleRate = 10000\nShowPersonalInfo = 0\nShowCalibration = 0\nFileName = Bea\n");
            // An empty caption list means no message box was shown while the form was built and
            // closed.
            Assert.Empty(Host.Answering(() => new Form1().Close()));
            Assert.Equal(12, Settings.lpcOrder);
        }

        [Fact]
        public void ConfigIniSetsTheColoursAndTitleAndABadLineIsAnError()
        {
            if (Host.RunInChild(this)) return;
            // The title is expected to join MainText and the first experiment's name with " --- ".
            // Colours are compared through ToArgb, because Color equality also compares a colour's
            // name.
            File.WriteAllText(ConfigIni, "MainText = Aprende\nMainBackColor = (10,20,30)\n");
            Form1 form = new Form1();
            Assert.Equal("Aprende --- Palabras", form.Text);
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), form.BackColor.ToArgb());
            form.Close();
            // Without the '=' the line can't be read, and a single box captioned "Error" is
            // expected.
            File.WriteAllText(ConfigIni, "MainText = Aprende\nMainBackColor (10,20,30)\n");
            Assert.Equal(new[] { "Error" }, Host.Answering(() => new Form1().Close()));
        }

        [Fact]
        public void AboutShowsAndExitCloses()
        {
            if (Host.RunInChild(this)) return;
            Form1 form = new Form1();
            form.Show();
            // About should open one modal window captioned "About"; after Exit the form must be
            // disposed.
            Assert.Equal(new[] { "About" }, Host.Answering(() => Host.Call(form, "aboutToolStripMenuItem_Click", null, null)));
            Host.Call(form, "exitToolStripMenuItem_Click", null, null);
            Assert.True(form.IsDisposed);
        }
    }
}
