/*
 * Checks the vowel chart only through the pixels it draws. The chart is rendered into a bitmap,
 * and the pixels of one exact colour are counted and averaged to locate the plotted vowels. The
 * tests compare positions and counts across words, and compare bitmaps before and after toggling
 * the user checkbox.
 */
using System.Drawing;
using System.Windows.Forms;
using Phonetic;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// The vowel chart of the main window, read from what it draws.
    /// </summary>
    public class VowelChartTests
    {
        /// <summary>
        /// DrawToBitmap renders the control at its current size, so every call gives a fresh
        /// snapshot of the chart.
        /// </summary>
        private static Bitmap Draw(VowelSpace vowelSpace)
        {
            Bitmap bitmap = new Bitmap(vowelSpace.Width, vowelSpace.Height);
            vowelSpace.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        /// <summary>
        /// The pixels of a colour: their number and their mean position.
        /// </summary>
        private static PointF Find(Bitmap bitmap, Color color, out int count)
        {
            // Colours are compared as ARGB integers, so only exact matches count. When no pixel
            // matches, 0/0 gives NaN coordinates.
            float x = 0, y = 0;
            count = 0;
            for (int i = 0; i < bitmap.Width; i++)
                for (int j = 0; j < bitmap.Height; j++)
                    if (bitmap.GetPixel(i, j).ToArgb() == color.ToArgb()) { x += i; y += j; count++; }
            return new PointF(x / count, y / count);
        }

        [Fact]
        public void NativeVowelsLieFrontLeftAndHighUpAndTheCombosCountThem()
        {
            if (Host.RunInChild(this)) return;
            Form1 form = new Form1();
            form.Show();
            Host.Pump(0.5);
            VowelSpace vowelSpace = Host.Get<VowelSpace>(form, "vowelSpace");
            // Pixels of this colour are taken to be the native speaker's plotted vowels.
            Color native = UserData.VowelSpaceOrigFormantColor;

            // casa, one vowel shown (the combo's default): /a/ low in the middle.
            int one;
            PointF a = Find(Draw(vowelSpace), native, out one);
            // More than 50 pixels means a vowel mark is actually drawn.
            Assert.True(one > 50);
            Host.Call(form, "buttonNext_Click", null, null);
            int count;
            PointF i = Find(Draw(vowelSpace), native, out count);
            // Smaller Y is higher on screen. /i/ must lie at least 100 pixels left of and above
            // /a/.
            Assert.True(i.X < a.X - 100 && i.Y < a.Y - 100, "/i/ of piso lies left of and above /a/");

            // "All" shows both vowels of the next word.
            Host.Get<ComboBox>(form, "comboBoxOrigNumOfFormants").SelectedIndex = 0;
            Host.Call(form, "buttonNext_Click", null, null);
            Find(Draw(vowelSpace), native, out count);
            // Two vowels should cover about twice the pixels of one, within ±20.
            Assert.InRange(count, 2 * one - 20, 2 * one + 20);
            form.Close();
        }

        [Fact]
        public void UserTriangleShowsAndHides()
        {
            if (Host.RunInChild(this)) return;
            Form1 form = new Form1();
            form.Show();
            Host.Pump(0.5);
            VowelSpace vowelSpace = Host.Get<VowelSpace>(form, "vowelSpace");
            CheckBox showUser = Host.Get<CheckBox>(form, "checkBoxShowUser");
            // The chart is drawn hidden, then shown, then hidden again, all without pumping
            // messages between draws.
            Bitmap hidden = Draw(vowelSpace);
            showUser.Checked = true;
            Bitmap shown = Draw(vowelSpace);
            showUser.Checked = false;
            Bitmap hiddenAgain = Draw(vowelSpace);
            int differ = 0, differAgain = 0;
            for (int x = 0; x < hidden.Width; x++)
                for (int y = 0; y < hidden.Height; y++)
                {
                    if (hidden.GetPixel(x, y) != shown.GetPixel(x, y)) differ++;
                    if (hidden.GetPixel(x, y) != hiddenAgain.GetPixel(x, y)) differAgain++;
                }
            // Showing the user triangle must change over 1000 pixels. Hiding it again must restore
            // every pixel.
            Assert.True(differ > 1000);
            Assert.Equal(0, differAgain);
            form.Close();
        }
    }
}
