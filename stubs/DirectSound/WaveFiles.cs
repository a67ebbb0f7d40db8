// Stand-in for Managed DirectX's DirectSound, used to run FixYourVowels off Windows.
// This file holds the WAV file side of it:
//   DIRECTSOUND_MIC_WAV     names a 16-bit PCM mono WAV file that plays the microphone; its
//                           samples are used as they are (make it at the capture rate). Unset,
//                           unreadable or of another format: the microphone gives silence.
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
		/// The PCM bytes of the microphone WAV file, or an empty array (silence).
		/// </summary>
		internal static byte[] ReadMicData()
		{
			string path = Environment.GetEnvironmentVariable(MicVariable);
			if (string.IsNullOrEmpty(path))
			{
				return new byte[0];
			}
			try
			{
				return ReadPcm16Mono(path);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("DirectSound stand-in: microphone is silent, cannot use "
					+ MicVariable + "=" + path + ": " + e.Message);
				return new byte[0];
			}
		}

		private static byte[] ReadPcm16Mono(string path)
		{
			byte[] file = File.ReadAllBytes(path);
			if (file.Length < 12 || Tag(file, 0) != "RIFF" || Tag(file, 8) != "WAVE")
			{
				throw new InvalidDataException("not a RIFF/WAVE file");
			}
			bool haveFormat = false;
			int at = 12;
			while (at + 8 <= file.Length)
			{
				string id = Tag(file, at);
				long size = BitConverter.ToUInt32(file, at + 4);
				int body = at + 8;
				if (id == "fmt ")
				{
					if (size < 16 || body + 16 > file.Length)
					{
						throw new InvalidDataException("short fmt chunk");
					}
					int formatTag = BitConverter.ToUInt16(file, body);
					int channels = BitConverter.ToUInt16(file, body + 2);
					int bits = BitConverter.ToUInt16(file, body + 14);
					if (formatTag != 1 || channels != 1 || bits != 16)
					{
						throw new InvalidDataException("need 16-bit PCM mono, found format " + formatTag
							+ ", " + channels + " channel(s), " + bits + " bits");
					}
					haveFormat = true;
				}
				else if (id == "data")
				{
					if (!haveFormat)
					{
						throw new InvalidDataException("data chunk before fmt chunk");
					}
					long length = Math.Min(size, file.Length - body);
					length -= length % 2; // whole samples only
					byte[] data = new byte[length];
					Array.Copy(file, body, data, 0, length);
					return data;
				}
				long next = body + size + (size % 2); // chunks are padded to even length
				if (next > file.Length)
				{
					break;
				}
				at = (int)next;
			}
			throw new InvalidDataException("no data chunk");
		}

		private static string Tag(byte[] file, int at)
		{
			return Encoding.ASCII.GetString(file, at, 4);
		}

		/// <summary>
		/// Writes the bytes as a new numbered WAV file in the speaker folder; returns its path, or
		/// null when no folder is set or the file could not be written.
		/// </summary>
		internal static string WriteSpeakerWav(byte[] data, short formatTag, short channels,
			int samplesPerSecond, short bitsPerSample)
		{
			string dir = Environment.GetEnvironmentVariable(SpeakerVariable);
			if (string.IsNullOrEmpty(dir))
			{
				return null;
			}
			try
			{
				Directory.CreateDirectory(dir);
				for (int n = 1; ; n++)
				{
					string path = Path.Combine(dir, "play" + n.ToString("D4") + ".wav");
					if (File.Exists(path))
					{
						continue;
					}
					FileStream stream;
					try
					{
						stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write);
					}
					catch (IOException) when (File.Exists(path))
					{
						continue; // taken by another writer meanwhile
					}
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						WriteWav(writer, data, formatTag, channels, samplesPerSecond, bitsPerSample);
					}
					return path;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("DirectSound stand-in: cannot write to "
					+ SpeakerVariable + "=" + dir + ": " + e.Message);
				return null;
			}
		}

		private static void WriteWav(BinaryWriter writer, byte[] data, short formatTag, short channels,
			int samplesPerSecond, short bitsPerSample)
		{
			short blockAlign = (short)(channels * ((bitsPerSample + 7) / 8));
			int pad = data.Length % 2;
			writer.Write(Encoding.ASCII.GetBytes("RIFF"));
			writer.Write(4 + (8 + 16) + (8 + data.Length + pad));
			writer.Write(Encoding.ASCII.GetBytes("WAVE"));
			writer.Write(Encoding.ASCII.GetBytes("fmt "));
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
			if (pad != 0)
			{
				writer.Write((byte)0);
			}
		}
	}
}
