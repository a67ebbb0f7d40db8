using System;
using System.IO;
using System.Text;

namespace FixYourVowels {
	public enum MonoStereo { Mono, Stereo }

	/// <summary>
	/// Reads a RIFF PCM 16-bit WAV file, mono or stereo. The sample arrays are 1-based like the
	/// rest of the program: element 0 is unused. For mono files right holds the same samples as
	/// left.
	/// </summary>
	public class WaveFileReader {
		public int[] left;
		public int[] right;
		public int size;
		public int channels;
		public int bits;
		public int sampleRate;
		public double duration;

		private string fileName;

		public WaveFileReader(string fileName) {
			this.fileName = fileName;
		}

		public void GetData() {
			using (BinaryReader br = new BinaryReader(File.OpenRead(fileName))) {
				if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "RIFF") throw (new ArgumentException("Not a WAV file: " + fileName));
				br.ReadInt32();
				if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "WAVE") throw (new ArgumentException("Not a WAV file: " + fileName));

				// Chunks other than "fmt " and "data" are skipped; a chunk of odd length is padded.
				while (true) {
					string id = Encoding.ASCII.GetString(br.ReadBytes(4));
					int length = br.ReadInt32();
					if (id == "fmt ") {
						byte[] fmt = br.ReadBytes(length);
						channels = BitConverter.ToInt16(fmt, 2);
						sampleRate = BitConverter.ToInt32(fmt, 4);
						bits = BitConverter.ToInt16(fmt, 14);
						if (BitConverter.ToInt16(fmt, 0) != 1 || bits != 16) throw (new ArgumentException("Not a 16-bit PCM WAV file: " + fileName));
					}
					else if (id == "data") {
						byte[] data = br.ReadBytes(length);
						size = data.Length / (2 * channels);
						left = new int[size + 1];
						right = new int[size + 1];
						for (int i=0; i<size; i++) {
							left[i+1] = BitConverter.ToInt16(data, 2 * i * channels);
							right[i+1] = BitConverter.ToInt16(data, 2 * (i * channels + channels - 1));
						}
						duration = (double)size / sampleRate;
						return;
					}
					else br.ReadBytes(length + (length & 1));
				}
			}
		}
	}

	/// <summary>
	/// Writes a RIFF PCM WAV file: the header from the audio format, then the data as given.
	/// </summary>
	public class WaveFileWriter {
		public WaveFileWriter(string fileName, AudioFormat audioFormat, byte[] data) {
			int blockAlign = audioFormat.channels * audioFormat.bits / 8;
			using (BinaryWriter bw = new BinaryWriter(File.Create(fileName))) {
				bw.Write(Encoding.ASCII.GetBytes("RIFF"));
				bw.Write(36 + data.Length);
				bw.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				bw.Write(16);
				bw.Write((short)1);
				bw.Write((short)audioFormat.channels);
				bw.Write(audioFormat.sampleRate);
				bw.Write(audioFormat.sampleRate * blockAlign);
				bw.Write((short)blockAlign);
				bw.Write((short)audioFormat.bits);
				bw.Write(Encoding.ASCII.GetBytes("data"));
				bw.Write(data.Length);
				bw.Write(data);
			}
		}
	}

	public class WaveTools {
		/// <summary>
		/// Doubles 16-bit mono samples into stereo: each sample is written left, then right.
		/// </summary>
		public static byte[] MonoToStereo(byte[] mono) {
			byte[] stereo = new byte[mono.Length * 2];
			for (int i=0; i+1<mono.Length; i+=2) {
				stereo[2*i] = stereo[2*i+2] = mono[i];
				stereo[2*i+1] = stereo[2*i+3] = mono[i+1];
			}
			return stereo;
		}
	}
}
