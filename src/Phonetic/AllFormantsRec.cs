using System;
using System.IO;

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
			// Frame i is centred at i·step + frameLength/2; this inverts that and truncates, with
			// no bounds check on the result.
			int index = (int)((time - frameLength/2)/stepSize);
			return fr[index];
		}

		public double GetTimeByIndex(int index) {
			return (double)(index * stepSize + frameLength/2);
		}

		public int GetFrameByTime(double time) {
			return (int)((time - frameLength/2)/stepSize);
		}

		public void ListToFile(string fileName) {
			string[] lines = List();
			try {
				File.WriteAllLines(fileName, lines);
			}
			catch (Exception e) {}
		}
	}
}
