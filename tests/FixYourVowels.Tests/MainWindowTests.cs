/*
 * Checks that a fresh main window titles itself with the first experiment, shows its first item,
 * casa, with audio and four text-grid segments loaded, and draws the vowel space.
 */
using System.Windows.Forms;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsTheFirstItemOfTheFirstExperiment()
        {
            if (Host.RunInChild(this)) return;
            Form1 form = new Form1();
            form.Show();
            Host.Pump(0.5);
            Assert.Equal("Fix Your Vowels (Spanish) --- Palabras", form.Text);
            Assert.Equal("casa", Host.Get<Label>(form, "labelName").Text);
            Assert.NotNull(Host.Get<WavGraph>(form, "wavGraphOrig").GetAudioData());
            Assert.Equal(4, Host.Get<TextGrid>(form, "tgOrig").segments.Count);
            Assert.True(Host.Get<VowelSpace>(form, "vowelSpace").isDrawGraph);
            form.Close();
        }
    }
}
