/*
 * The constructor opens the playback device for a window handle; PlaySound reads the WAV file,
 * packs its volume-scaled samples into interleaved 16-bit bytes, and plays them from a new
 * secondary buffer in the file's PCM format. Failures in either show a message box instead of
 * throwing.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

namespace FixYourVowels {
	/// <summary>
	/// Plays a WAV file through DirectSound in the file's own format.
	/// </summary>
	internal class PlayStreamSound {
		private Device device;
		private SecondaryBuffer secondaryBuffer;

		public PlayStreamSound(IntPtr handle, int samplesPerSecond) {
			try {
				device = new Device();
				device.SetCooperativeLevel(handle, CooperativeLevel.Priority);
			}
			catch (Exception e) {
				MessageBox.Show("Can't open sound device.", "Error", MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Plays the file with its samples scaled by volume/100; volume goes from 0 to 100.
		/// </summary>
		public void PlaySound(string fileName, double volume) {
			try {
				WaveFileReader wf = new WaveFileReader(fileName);
				wf.GetData();

				byte[] data = new byte[wf.size * wf.channels * 2];
				// Samples start at index 1; sample i of channel c goes to byte
				// ((i-1)*channels+c)*2, so in stereo the right channel of sample 1 goes to byte 2.
				for (int i=1; i<=wf.size; i++) {
					for (int c=0; c<wf.channels; c++) {
						short sample = (short)((c == 0 ? wf.left[i] : wf.right[i]) * volume / 100);
						BitConverter.GetBytes(sample).CopyTo(data, ((i-1) * wf.channels + c) * 2);
					}
				}

				WaveFormat waveFormat = new WaveFormat();
				waveFormat.FormatTag = WaveFormatTag.Pcm;
				waveFormat.Channels = (short)wf.channels;
				waveFormat.BitsPerSample = (short)wf.bits;
				waveFormat.SamplesPerSecond = wf.sampleRate;
				// For 16-bit stereo at 44100 Hz this gives a BlockAlign of 4 and 176400 bytes per
				// second.
				waveFormat.BlockAlign = (short)(waveFormat.Channels * (waveFormat.BitsPerSample/8));
				waveFormat.AverageBytesPerSecond = waveFormat.SamplesPerSecond * waveFormat.BlockAlign;

				BufferDescription bufferDesc = new BufferDescription();
				bufferDesc.Format = waveFormat;
				bufferDesc.BufferBytes = data.Length;
				bufferDesc.ControlVolume = true;
				bufferDesc.GlobalFocus = true;

				// Each call makes a new buffer that holds the whole file.
				secondaryBuffer = new SecondaryBuffer(bufferDesc, device);
				secondaryBuffer.Write(0, data, LockFlag.EntireBuffer);
				secondaryBuffer.Play(0, BufferPlayFlags.Default);
			}
			catch (Exception e) {
				MessageBox.Show("Can't play file:\n" + fileName, "Error", MessageBoxButtons.OK);
			}
		}
	}
}
