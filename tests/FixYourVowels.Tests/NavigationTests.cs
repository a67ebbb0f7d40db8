/*
 * Moves through items with the goto box, the Last and Next buttons, name sorting and the
 * Experiment menu, reading the shown item from labelName after each step.
 */
using System.Windows.Forms;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The navigation controls and the Experiment menu of the main window.
    /// </summary>
    public class NavigationTests
    {
        [Fact]
        public void GotoBoxSortingAndTheExperimentMenuChangeTheItem()
        {
            if (Host.RunInChild(this)) return;
            Form1 form = new Form1();
            form.Show();
            Label labelName = Host.Get<Label>(form, "labelName");
            TextBox textBoxGoto = Host.Get<TextBox>(form, "textBoxGoto");

            // Setting the text alone jumps to item 3, luna. Text that isn't a number should raise
            // a "Conversion error" box and leave the item as it is.
            textBoxGoto.Text = "3";
            Assert.Equal("luna", labelName.Text);
            Assert.Contains("Conversion error", Host.Answering(() => textBoxGoto.Text = "x"));
            Assert.Equal("luna", labelName.Text);
            Host.Call(form, "buttonLast_Click", null, null);
            Assert.Equal("todo", labelName.Text);

            // Switching to name order is expected to show the first item by name, casa; Next then
            // gives luna, the second name alphabetically.
            Host.Get<RadioButton>(form, "radioButtonName").Checked = true;
            Assert.Equal("casa", labelName.Text);
            Host.Call(form, "buttonNext_Click", null, null);
            Assert.Equal("luna", labelName.Text);

            ToolStripMenuItem menu = Host.Get<ToolStripMenuItem>(form, "experimentToolStripMenuItem");
            // The menu's second entry loads Vocales, whose first item, a, should have two
            // text-grid segments and about one second of audio.
            menu.DropDownItems[1].PerformClick();
            Assert.Equal("Fix Your Vowels (Spanish) --- Vocales", form.Text);
            Assert.Equal("a", labelName.Text);
            Assert.Equal(2, Host.Get<TextGrid>(form, "tgOrig").segments.Count);
            Assert.Equal(1.0, Host.Get<WavGraph>(form, "wavGraphOrig").GetAudioData().duration, 0);
            form.Close();
        }
    }
}
