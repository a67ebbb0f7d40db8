/*
 * Holds formant results for evenly spaced frames and converts between frame indices and the times
 * of frame centres. The centre of frame i is at i*stepSize + frameLength/2.
 */
using System;
using System.IO;
using System.Text;

namespace Phonetic {
	public partial class AllFormantsRec {
		private double frameLength;
		private int numOfFrames;
		private double stepSize;

		public FormantsRec[] fr;

		public AllFormantsRec(double frameLength, int numOfFrames, double stepSize) {
			this.frameLength = frameLength;
			this.numOfFrames = numOfFrames;
			this.stepSize = stepSize;
			fr = new FormantsRec[numOfFrames];
		}

		public FormantsRec GetFormantsByTime(double time) {
			// Truncates toward zero, so a time between two centres maps to the earlier frame. With
			// frameLength 0.5 and stepSize 0.25, time 0.8 gives 2.2, which is frame 2. A time
			// outside the frames throws.
			int index = (int)((time - frameLength/2)/stepSize);
			return fr[index];
		}

		public double GetTimeByIndex(int index) {
			return (double)(index * stepSize + frameLength/2);
		}

		public int GetFrameByTime(double time) {
			return (int)((time - frameLength/2)/stepSize);
		}

		/// <summary>
		/// One line a frame: its time, then the frequency and bandwidth of each of its formants,
		/// tab-separated.
		/// </summary>
		public string[] List() {
			string[] lines = new string[numOfFrames];
			for (int i=0; i<numOfFrames; i++) {
				// Numbers are written in the current culture's format, and every frame in fr must
				// be filled.
				StringBuilder line = new StringBuilder(GetTimeByIndex(i).ToString());
				foreach (FormantRec f in fr[i].formants)
					line.Append("\t" + f.formant + "\t" + f.bandwidth);
				lines[i] = line.ToString();
			}
			return lines;
		}

		public void ListToFile(string fileName) {
			string[] lines = List();
			try {
				File.WriteAllLines(fileName, lines);
			}
			catch (Exception e) {
				throw (new ArgumentException("Can't write " + fileName + "\n" + e.Message));
			}
		}
	}
}
