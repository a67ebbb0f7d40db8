using System;

namespace FixYourVowels {
	/// <summary>
	/// State of the last capture, set by the capture handler and polled before playing it.
	/// </summary>
	public enum RecordStatus { Busy, Done, Error }

	/// <summary>
	/// The samples of one finished capture: 16-bit mono at the capture rate.
	/// </summary>
	public class CaptureDoneEventArgs : EventArgs {
		public short[] devBuf;
		public AudioFormat audioFormat;

		public CaptureDoneEventArgs(short[] devBuf, int samplesPerSecond) {
			this.devBuf = devBuf;
			audioFormat = new AudioFormat(samplesPerSecond, (double)devBuf.Length / samplesPerSecond, devBuf.Length, 16, 1);
		}
	}
}
