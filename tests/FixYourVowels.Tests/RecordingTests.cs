/*
 * Drives the main window's record and play buttons and checks the WAV files they leave behind:
 * saved recordings under Users/User, and played sounds in the folder returned by Host.Speaker.
 * Each test returns at once when Host.RunInChild returns true, so its body runs only where that
 * call returns false. Recordings are made by holding the record button for 1.5 s. Because that
 * runs asynchronously, WaitForRecording polls until both the user waveform and the record status
 * have changed. Played files are read back in file-name order.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The recording and playing buttons of the main window, with the DirectSound stand-in's
    /// microphone file and speaker folder.
    /// </summary>
    public class RecordingTests
    {
        /// <summary>
        /// Passing the previous AudioData lets a second recording be told apart from the first,
        /// since the wait ends only once the graph holds different audio and the status is Done.
        /// Passing null waits for the first recording.
        /// </summary>
        private static void WaitForRecording(Form1 form, AudioData previous)
        {
            WavGraph wavGraphUser = Host.Get<WavGraph>(form, "wavGraphUser");
            Host.WaitFor(() => wavGraphUser.GetAudioData() != previous
                && Host.Get<RecordStatus>(form, "recordStatus") == RecordStatus.Done, "the recording");
        }

        [Fact]
        public void RecordSavesTheRecordingAndShowsItsVowels()
        {
            if (Host.RunInChild(this)) return;
            Host.Speaker("casa_mic.wav");
            Form1 form = new Form1();
            form.Show();
            Host.Hold(form, "buttonRecord", 1.5);
            WaitForRecording(form, null);

            // Assert.Single requires exactly one saved file for the word, so the folder must start
            // out empty.
            string[] saved = Directory.GetFiles(Path.Combine(Host.Folder, "Users", "User"), "casa_*.wav");
            Assert.Single(saved);
            WaveFileReader wf = new WaveFileReader(saved[0]);
            wf.GetData();
            // The saved file is stereo at 10000 Hz, and a 1.5 s hold should give between 1.3 and
            // 1.8 s.
            Assert.Equal(2, wf.channels);
            Assert.Equal(10000, wf.sampleRate);
            Assert.InRange(wf.duration, 1.3, 1.8);
            TextGrid tgUser = Host.Get<TextGrid>(form, "tgUser");
            // Two segments labelled "a", each followed by an unlabelled one.
            Assert.Equal(new[] { "a", "", "a", "" }, tgUser.segments.ToArray().Select(s => ((Segments)s).text));
            // A non-null userF1 means vowel formants were computed from the recording.
            Assert.NotNull(Host.Get<int[]>(Host.Get<VowelSpace>(form, "vowelSpace"), "userF1"));
            AudioData whole = Host.Get<WavGraph>(form, "wavGraphUser").GetAudioData();
            Assert.InRange(whole.duration, 1.3, 1.8);

            // With Remove blanks, only the spoken part is kept.
            Host.Get<CheckBox>(form, "checkBoxRemoveBlanks").Checked = true;
            Host.Hold(form, "buttonRecord", 1.5);
            // Waiting against the first recording's audio keeps this from matching the old
            // recording.
            WaitForRecording(form, whole);
            // With blanks removed, the recording shrinks from about 1.5 s to 0.3–0.9 s.
            Assert.InRange(Host.Get<WavGraph>(form, "wavGraphUser").GetAudioData().duration, 0.3, 0.9);
            form.Close();
        }

        [Fact]
        public void ASilentRecordingStaysSilent()
        {
            if (Host.RunInChild(this)) return;
            Host.Speaker("casa_mic.wav");
            // The microphone file variable is cleared after Host.Speaker, so the recording must
            // come out silent.
            System.Environment.SetEnvironmentVariable("DIRECTSOUND_MIC_WAV", null);
            Form1 form = new Form1();
            form.Show();
            Host.Hold(form, "buttonRecord", 1.5);
            WaitForRecording(form, null);
            AudioData silence = Host.Get<WavGraph>(form, "wavGraphUser").GetAudioData();
            // Index 0 is skipped because samples start at index 1. Silence, read from zero, is
            // 0.5.
            Assert.All(silence.left.Skip(1), s => Assert.Equal(0.5, s));

            // With Remove blanks there is no spoken part to find, and all of it is kept.
            Host.Get<CheckBox>(form, "checkBoxRemoveBlanks").Checked = true;
            Host.Hold(form, "buttonRecord", 1.5);
            WaitForRecording(form, silence);
            // Nothing is trimmed from silence, so the duration stays around the length of the
            // hold.
            Assert.InRange(Host.Get<WavGraph>(form, "wavGraphUser").GetAudioData().duration, 1.0, 1.8);
            form.Close();
        }

        [Fact]
        public void RecordPlayPlaysTheNewRecording()
        {
            if (Host.RunInChild(this)) return;
            string speaker = Host.Speaker("casa_mic.wav");
            Form1 form = new Form1();
            form.Show();
            Host.Hold(form, "buttonPlayRec", 1.5);

            string[] played = Directory.GetFiles(speaker);
            Assert.Single(played);
            WaveFileReader recording = new WaveFileReader(Host.Get<string>(form, "lastRecFileName"));
            recording.GetData();
            WaveFileReader wf = new WaveFileReader(played[0]);
            wf.GetData();
            // The played file must match the saved recording byte count for byte count.
            Assert.Equal(recording.size, wf.size);
            Assert.Equal(2, wf.channels);

            // The recorder plays what it captured, from the start of its buffer.
            Host.Get<StreamSound>(form, "streamSound").PlaySound();
            // Sorting by name puts the earlier play first, so index 1 is PlaySound's output.
            WaveFileReader[] both = Played(speaker);
            Assert.Equal(2, both.Length);
            WaveFileReader captured = both[1];
            WaveFileReader mic = new WaveFileReader(Path.Combine(Host.Folder, "data", "casa_mic.wav"));
            mic.GetData();
            // The captured samples begin with the microphone file's samples, in order, for the
            // microphone file's full length.
            Assert.Equal(mic.left.Skip(1), captured.left.Skip(1).Take(mic.size));
            form.Close();
        }

        [Fact]
        public void PlayButtonsPlayTheItemsNativeRecordingAtTheSetVolume()
        {
            if (Host.RunInChild(this)) return;
            string speaker = Host.Speaker("casa_mic.wav");
            Form1 form = new Form1();
            form.Show();
            Host.Get<TrackBar>(form, "trackBarVolumeRecPlayback").Value = 50;

            // Before anything is recorded there is nothing to play: a message, no sound.
            Assert.Contains("Error", Host.Answering(() => Host.Call(form, "buttonPlayCurRecording_Click", null, null)));
            Assert.Empty(Directory.GetFiles(speaker));

            // Play, Next and Prev each play their item, giving the sequence casa, piso, casa.
            Host.Call(form, "buttonPlay_Click", null, null);
            Host.Call(form, "buttonExpNext_Click", null, null);
            Host.Call(form, "buttonExpPrev_Click", null, null);
            Assert.Equal("casa", Host.Get<Label>(form, "labelName").Text);
            WaveFileReader[] played = Played(speaker);
            WaveFileReader casa = Native("casa.wav");
            Assert.Equal(new[] { casa.size, Native("piso.wav").size, casa.size }, played.Select(p => p.size));
            Assert.Equal(22050, played[0].sampleRate);
            // At volume 50 the played peak is half the native file's peak, within ±1.
            Assert.InRange(Peak(played[0]), Peak(casa) / 2 - 1, Peak(casa) / 2 + 1);

            // Play all: the native recording, then the last recording.
            Host.Hold(form, "buttonRecord", 1.5);
            WaitForRecording(form, null);
            Host.Call(form, "buttonPlayBoth_Click", null, null);
            played = Played(speaker);
            // Two more files after the earlier three: the native word at index 3, then the 10000
            // Hz recording at index 4.
            Assert.Equal(5, played.Length);
            Assert.Equal(casa.size, played[3].size);
            Assert.Equal(10000, played[4].sampleRate);
            form.Close();
        }

        [Fact]
        public void MicOpenFollowsTheMicrophoneAndRefusesTheOtherButtons()
        {
            if (Host.RunInChild(this)) return;
            string speaker = Host.Speaker("casa_mic.wav");
            Form1 form = new Form1();
            form.Show();
            Host.Call(form, "buttonMicOpen_Click", null, null);
            VowelSpace vowelSpace = Host.Get<VowelSpace>(form, "vowelSpace");
            // The open microphone alone, with no button held, produces user vowels.
            Host.WaitFor(() => Host.Get<int[]>(vowelSpace, "userF1") != null, "the user's vowels");

            Assert.Contains("Recording in progress", Host.Answering(() => Host.Call(form, "buttonPlay_Click", null, null)));
            Assert.Contains("Recording in progress", Host.Answering(() => Host.Call(form, "buttonRecord_MouseDown", null, null)));
            Assert.Empty(Directory.GetFiles(speaker));

            // A second click closes the microphone, after which Play works again.
            Host.Call(form, "buttonMicOpen_Click", null, null);
            Host.Call(form, "buttonPlay_Click", null, null);
            Assert.Single(Directory.GetFiles(speaker));
            // What the microphone hears as it closes is no recording.
            Host.Pump(0.5);
            Assert.Empty(Directory.GetFiles(Path.Combine(Host.Folder, "Users", "User")));
            form.Close();
        }

        private static WaveFileReader Native(string name)
        {
            WaveFileReader wf = new WaveFileReader(Path.Combine(Host.Folder, "Experiments", "Palabras", name));
            wf.GetData();
            return wf;
        }

        /// <summary>
        /// Files are sorted by name so that the array follows the order in which they were played.
        /// </summary>
        private static WaveFileReader[] Played(string speaker)
        {
            string[] files = Directory.GetFiles(speaker);
            System.Array.Sort(files);
            return files.Select(f => { WaveFileReader wf = new WaveFileReader(f); wf.GetData(); return wf; }).ToArray();
        }

        /// <summary>
        /// Largest absolute sample of the left channel, used to compare volumes.
        /// </summary>
        private static double Peak(WaveFileReader wf)
        {
            return wf.left.Max(s => System.Math.Abs((double)s));
        }
    }
}
