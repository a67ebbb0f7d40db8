using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FixYourVowels.Tests
{
    /// <summary>
    /// A recording's samples as AudioData reads them, and the waveform graph that draws and zooms
    /// them, read from what it draws.
    /// </summary>
    public class WaveformTests
    {
        /// <summary>
        /// A graph 120 by 100 pixels, as in the main window without a border at its sides, whose
        /// waveform is drawn in red, 120 by 80 pixels.
        /// </summary>
        private static WavGraph Graph(WavControls controls, int numOfSamples)
        {
            WavGraph graph = new WavGraph(controls);
            graph.Size = new Size(120, 100);
            graph.SetBorderDistance(0, 10);
            graph.SetGraphAttr(Color.White, Color.Red, 1);
            graph.isDrawGraph = true;
            graph.isDrawBorder = false;
            graph.isDrawMidLine = false;
            graph.SetAudioData(new AudioData(new AudioFormat(1000, 0, 0, 16, 1), new double[numOfSamples + 1]));
            Draw(graph);
            return graph;
        }

        private static Bitmap Draw(WavGraph graph)
        {
            Bitmap bitmap = new Bitmap(graph.Width, graph.Height);
            graph.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        private static MouseEventArgs Mouse(MouseButtons button, int clicks, int x, int delta = 0)
        {
            return new MouseEventArgs(button, clicks, x, 50, delta);
        }

        [Fact]
        public void EachChannelIsReadIntoItsOwnArray()
        {
            string file = Path.Combine(Path.GetTempPath(), "fyv_stereo.wav");
            byte[] data = new byte[8];
            BitConverter.GetBytes((short)16384).CopyTo(data, 0);
            BitConverter.GetBytes((short)-8192).CopyTo(data, 2);
            new WaveFileWriter(file, new AudioFormat(10000, 0, 2, 16, 2), data);

            AudioData signed = new AudioData(file, AudioData.NotFromZero);
            Assert.Equal(0.5, signed.left[1]);
            Assert.Equal(-0.25, signed.right[1]);
            AudioData fromZero = new AudioData(file, AudioData.FromZero);
            Assert.Equal(0.75, fromZero.left[1]);
            Assert.Equal(0.375, fromZero.right[1]);

            // A mono file's right channel is its left one.
            new WaveFileWriter(file, new AudioFormat(10000, 0, 4, 16, 1), data);
            AudioData mono = new AudioData(file, AudioData.FromZero);
            Assert.Equal(mono.left, mono.right);

            // Not normalized, there is nothing to scale, and the samples are kept as read.
            AudioData asRead = new AudioData(file, AudioData.FromZero, 0.9, false);
            Assert.Null(asRead.left);
            Assert.Equal(16384, asRead.leftOrig[1]);
        }

        [Fact]
        public void OneSampleAPixelIsDrawnAtItsValue()
        {
            if (Host.RunInChild(this)) return;
            // Silence, 0.5 from zero, lies halfway up the waveform.
            Bitmap bitmap = Draw(Graph(WavControls.SkipWavControls, 120));
            int row = 0;
            while (bitmap.GetPixel(60, row).ToArgb() != Color.Red.ToArgb()) row++;
            Assert.InRange(row, 49, 51);
        }

        [Fact]
        public void ZoomGoesCloserThanASampleAPixelOutToTheWholeRecordingAndInByTheWheel()
        {
            if (Host.RunInChild(this)) return;
            WavGraph graph = Graph(WavControls.Graph, 1250);

            // Selected twice up to the end and past it, fewer samples than pixels are shown.
            foreach (int start in new[] { 60, 115 })
            {
                Host.Call(graph, "WavGraph_MouseDown", null, Mouse(MouseButtons.Left, 1, start));
                Host.Call(graph, "WavGraph_MouseMove", null, Mouse(MouseButtons.Left, 0, 122));
                Host.Call(graph, "WavGraph_MouseUp", null, Mouse(MouseButtons.Left, 1, 122));
                Host.Call(graph, "WavGraph_MouseDown", null, Mouse(MouseButtons.Right, 1, 122));
            }
            Assert.True(Host.Get<double>(graph, "samplesPerPixel") < 1);
            Draw(graph);

            // A right double click shows the whole recording again.
            Host.Call(graph, "WavGraph_MouseDown", null, Mouse(MouseButtons.Right, 2, 50));
            Assert.True(Host.Get<double>(graph, "samplesPerPixel") * 120 >= 1250);

            // The wheel turned up zooms in, by a part of a notch too, and keeps a positive scale.
            double samplesPerPixel = Host.Get<double>(graph, "samplesPerPixel");
            Host.Call(graph, "OnMouseWheel", Mouse(MouseButtons.None, 0, 50, 30));
            Assert.Equal(samplesPerPixel - 5, Host.Get<double>(graph, "samplesPerPixel"), 6);
            Host.Call(graph, "OnMouseWheel", Mouse(MouseButtons.None, 0, 50, 120));
            Host.Call(graph, "OnMouseWheel", Mouse(MouseButtons.None, 0, 50, 120));
            Assert.True(Host.Get<double>(graph, "samplesPerPixel") > 0);
        }
    }
}
