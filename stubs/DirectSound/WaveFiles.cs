// Stand-in for Managed DirectX's DirectSound, used to run FixYourVowels off Windows.
// This file holds the WAV file side of it:
//   DIRECTSOUND_MIC_WAV     names a 16-bit PCM mono WAV file that plays the microphone; its
//                           samples are used as they are (make it at the capture rate). Unset:
//                           the microphone gives silence.
//   DIRECTSOUND_SPEAKER_DIR names a folder; each SecondaryBuffer.Play writes what the buffer holds
//                           there as the next free playNNNN.wav. Unset: nothing is written.

using System;
using System.IO;
using System.Text;

namespace Microsoft.DirectX
{
	internal static class WaveFiles
	{
		internal const string MicVariable = "DIRECTSOUND_MIC_WAV";
		internal const string SpeakerVariable = "DIRECTSOUND_SPEAKER_DIR";

		/// <summary>
		/// The bytes of the data chunk of the microphone WAV file, or none (silence).
		/// </summary>
		internal static byte[] ReadMicData()
		{
			string path = Environment.GetEnvironmentVariable(MicVariable);
			if (string.IsNullOrEmpty(path))
			{
				return new byte[0];
			}
			byte[] file = File.ReadAllBytes(path);
			// The chunks follow "RIFF", its size and "WAVE"; each is padded to an even length.
			int at = 12;
			while (Encoding.ASCII.GetString(file, at, 4) != "data")
			{
				int size = BitConverter.ToInt32(file, at + 4);
				at += 8 + size + size % 2;
			}
			int length = Math.Min(BitConverter.ToInt32(file, at + 4), file.Length - at - 8);
			byte[] data = new byte[length];
			Array.Copy(file, at + 8, data, 0, length);
			return data;
		}

		/// <summary>
		/// Writes the bytes as the next free numbered WAV file in the speaker folder, if one is set.
		/// </summary>
		internal static void WriteSpeakerWav(byte[] data, short formatTag, short channels,
			int samplesPerSecond, short bitsPerSample)
		{
			string dir = Environment.GetEnvironmentVariable(SpeakerVariable);
			if (string.IsNullOrEmpty(dir))
			{
				return;
			}
			Directory.CreateDirectory(dir);
			int n = 1;
			while (File.Exists(Path.Combine(dir, "play" + n.ToString("D4") + ".wav")))
			{
				n++;
			}
			short blockAlign = (short)(channels * bitsPerSample / 8);
			using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(dir, "play" + n.ToString("D4") + ".wav"))))
			{
				writer.Write(Encoding.ASCII.GetBytes("RIFF"));
				writer.Write(36 + data.Length);
				writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				writer.Write(16);
				writer.Write(formatTag);
				writer.Write(channels);
				writer.Write(samplesPerSecond);
				writer.Write(samplesPerSecond * blockAlign);
				writer.Write(blockAlign);
				writer.Write(bitsPerSample);
				writer.Write(Encoding.ASCII.GetBytes("data"));
				writer.Write(data.Length);
				writer.Write(data);
			}
		}
	}
}
