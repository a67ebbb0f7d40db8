// Stand-in for Managed DirectX's DirectSound, used to run FixYourVowels off Windows.
// Only the types and members FixYourVowels calls are here, written from those calls.
//   Microphone: CaptureBuffer.Start fills the capture ring in real time (at the format's
//   AverageBytesPerSecond) with the samples of the WAV file named by DIRECTSOUND_MIC_WAV
//   (16-bit PCM mono, taken as they are, not resampled); silence when it is unset.
//   Notify positions are signalled each time the capture passes them.
//   Speaker: SecondaryBuffer.Play writes what the buffer holds as a new playNNNN.wav in the
//   folder named by DIRECTSOUND_SPEAKER_DIR (once until the buffer is stopped); nothing when it
//   is unset.
// Everything else only holds its values.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Microsoft.DirectX.DirectSound
{
	public enum CooperativeLevel
	{
		Priority
	}

	public enum WaveFormatTag
	{
		Pcm = 1
	}

	public enum LockFlag
	{
		None,
		EntireBuffer
	}

	public enum BufferPlayFlags
	{
		Default
	}

	public struct WaveFormat
	{
		public WaveFormatTag FormatTag { get; set; }
		public short Channels { get; set; }
		public int SamplesPerSecond { get; set; }
		public int AverageBytesPerSecond { get; set; }
		public short BlockAlign { get; set; }
		public short BitsPerSample { get; set; }
	}

	public class BufferDescription
	{
		public WaveFormat Format { get; set; }
		public int BufferBytes { get; set; }
		public bool ControlPositionNotify { get; set; }
		public bool ControlFrequency { get; set; }
		public bool ControlPan { get; set; }
		public bool ControlVolume { get; set; }
		public bool DeferLocation { get; set; }
		public bool GlobalFocus { get; set; }
	}

	public class CaptureBufferDescription
	{
		public WaveFormat Format { get; set; }
		public int BufferBytes { get; set; }
	}

	public struct BufferPositionNotify
	{
		public int Offset { get; set; }
		public IntPtr EventNotifyHandle { get; set; }
	}

	/// <summary>The playback device.</summary>
	public class Device
	{
		internal IntPtr Owner { get; private set; }
		internal CooperativeLevel Level { get; private set; }

		public void SetCooperativeLevel(IntPtr owner, CooperativeLevel level)
		{
			Owner = owner;
			Level = level;
		}
	}

	public struct DeviceInformation
	{
		internal DeviceInformation(Guid driverGuid, string description, string moduleName)
		{
			DriverGuid = driverGuid;
			Description = description;
			ModuleName = moduleName;
		}

		public Guid DriverGuid { get; }
		public string Description { get; }
		public string ModuleName { get; }
	}

	/// <summary>Lists the one capture device: the microphone WAV file.</summary>
	public class CaptureDevicesCollection : IEnumerable<DeviceInformation>
	{
		private static readonly DeviceInformation Microphone = new DeviceInformation(
			new Guid("69b5cfcb-ca1f-41fb-a568-70b3977e6a77"),
			"Microphone (WAV file named by " + WaveFiles.MicVariable + ")",
			"directsound-stand-in");

		public IEnumerator<DeviceInformation> GetEnumerator()
		{
			yield return Microphone;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>The capture device.</summary>
	public class Capture
	{
		public Capture(Guid driverGuid)
		{
			DriverGuid = driverGuid;
		}

		internal Guid DriverGuid { get; }
	}

	/// <summary>A playback buffer: holds BufferBytes bytes in its format.</summary>
	public class Buffer
	{
		private protected readonly object sync = new object();
		private protected readonly byte[] data;
		private protected readonly WaveFormat format;
		private protected bool playing;

		public Buffer(BufferDescription description, Device device)
		{
			data = new byte[description.BufferBytes];
			format = description.Format;
		}

		/// <summary>Play writes its file at once; stopping lets the buffer play again.</summary>
		public void Stop()
		{
			lock (sync)
			{
				playing = false;
			}
		}
	}

	public class SecondaryBuffer : Buffer
	{
		public SecondaryBuffer(BufferDescription description, Device device)
			: base(description, device)
		{
		}

		/// <summary>Copies the array's bytes (byte[], short[], ...) into the buffer at offset.</summary>
		public void Write(int offset, Array source, LockFlag flags)
		{
			int length = System.Buffer.ByteLength(source);
			lock (sync)
			{
				System.Buffer.BlockCopy(source, 0, data, offset, length);
			}
		}

		/// <summary>
		/// Writes the whole buffer as a WAV file in DIRECTSOUND_SPEAKER_DIR, if set. A buffer
		/// already playing goes on playing, as on a sound card, until it is stopped.
		/// </summary>
		public void Play(int priority, BufferPlayFlags flags)
		{
			byte[] copy;
			lock (sync)
			{
				if (playing)
				{
					return;
				}
				playing = true;
				copy = (byte[])data.Clone();
			}
			WaveFiles.WriteSpeakerWav(copy, (short)format.FormatTag, format.Channels,
				format.SamplesPerSecond, format.BitsPerSample);
		}
	}

	public class CaptureBufferCaps
	{
		internal CaptureBufferCaps(int bufferBytes)
		{
			BufferBytes = bufferBytes;
		}

		public int BufferBytes { get; }
	}

	/// <summary>
	/// The capture ring buffer. While capturing, a background thread copies the microphone
	/// WAV file's bytes into it as real time passes.
	/// </summary>
	public class CaptureBuffer
	{
		private readonly object sync = new object();
		private readonly byte[] ring;
		private readonly int bytesPerSecond;
		private readonly int blockAlign;

		private Thread filler;          // the thread filling the ring, null when stopped
		private bool looping;
		private int position;           // capture position in the ring, 0..ring.Length
		private byte[] source;          // the microphone's bytes
		private long sourcePosition;    // next byte of source to capture
		private int[] notifyOffsets = new int[0];
		private EventWaitHandle[] notifyEvents = new EventWaitHandle[0];

		public CaptureBuffer(CaptureBufferDescription description, Capture capture)
		{
			ring = new byte[description.BufferBytes];
			bytesPerSecond = description.Format.AverageBytesPerSecond;
			blockAlign = Math.Max(1, (int)description.Format.BlockAlign);
			Caps = new CaptureBufferCaps(ring.Length);
		}

		public CaptureBufferCaps Caps { get; }

		/// <summary>
		/// Starts capturing from the ring's start and the microphone file's start. With looping
		/// the file repeats and the capture wraps around the ring; without, past the file's end
		/// comes silence and the capture stops at the ring's end. Called while capturing, it only
		/// changes looping.
		/// </summary>
		public void Start(bool looping)
		{
			byte[] mic = WaveFiles.ReadMicData();
			lock (sync)
			{
				this.looping = looping;
				if (filler != null)
				{
					return;
				}
				source = mic;
				sourcePosition = 0;
				position = 0;
				filler = new Thread(Fill);
				filler.IsBackground = true;
				filler.Name = "DirectSound stand-in capture";
				filler.Start();
			}
		}

		/// <summary>Stops capturing; no byte is captured after it returns.</summary>
		public void Stop()
		{
			Thread running;
			lock (sync)
			{
				running = filler;
				filler = null;
			}
			if (running != null && running != Thread.CurrentThread)
			{
				running.Join();
			}
		}

		/// <summary>
		/// Both positions are the bytes captured so far in the ring (a looping capture wraps
		/// to 0 at the ring's end; a non-looping one stays at the ring's size once full).
		/// </summary>
		public void GetCurrentPosition(out int capturePosition, out int readPosition)
		{
			lock (sync)
			{
				capturePosition = position;
				readPosition = position;
			}
		}

		/// <summary>
		/// Returns counts[0] elements of the given primitive type (byte, short, ...) read from
		/// the ring starting at byte offset, wrapping around the ring's end.
		/// </summary>
		public Array Read(int offset, Type returnedDataType, LockFlag flags, int[] counts)
		{
			Array result = Array.CreateInstance(returnedDataType, counts[0]);
			int length = System.Buffer.ByteLength(result);
			lock (sync)
			{
				int done = 0;
				int at = offset;
				while (done < length)
				{
					int n = Math.Min(length - done, ring.Length - at);
					System.Buffer.BlockCopy(ring, at, result, done, n);
					done += n;
					at = (at + n) % ring.Length;
				}
			}
			return result;
		}

		internal void SetNotifications(int[] offsets, EventWaitHandle[] events)
		{
			lock (sync)
			{
				notifyOffsets = offsets;
				notifyEvents = events;
			}
		}

		private void Fill()
		{
			Stopwatch clock = Stopwatch.StartNew();
			long done = 0;
			while (true)
			{
				Thread.Sleep(10);
				long due = (long)(clock.Elapsed.TotalSeconds * bytesPerSecond);
				due -= due % blockAlign;
				lock (sync)
				{
					if (filler != Thread.CurrentThread)
					{
						return;
					}
					while (done < due && filler == Thread.CurrentThread)
					{
						done += Advance((int)Math.Min(due - done, ring.Length));
					}
				}
			}
		}

		// Captures up to count bytes (under the lock); returns how many it took.
		private int Advance(int count)
		{
			int n = Math.Min(count, ring.Length - position);
			for (int i = 0; i < n; i++)
			{
				long s = sourcePosition++;
				if (looping && source.Length > 0)
				{
					s %= source.Length;
				}
				ring[position + i] = s < source.Length ? source[s] : (byte)0;
			}
			for (int i = 0; i < notifyOffsets.Length; i++)
			{
				int offset = notifyOffsets[i];
				if (offset >= position && offset < position + n)
				{
					notifyEvents[i].Set();
				}
			}
			position += n;
			if (position == ring.Length)
			{
				if (looping)
				{
					position = 0;
				}
				else
				{
					filler = null; // a non-looping capture ends with the ring full
				}
			}
			return n;
		}
	}

	/// <summary>Signals events as the capture passes given offsets of a capture buffer.</summary>
	public class Notify
	{
		private readonly CaptureBuffer buffer;

		public Notify(CaptureBuffer buffer)
		{
			this.buffer = buffer;
		}

		/// <summary>
		/// Each position's event handle (that of an AutoResetEvent, an EventWaitHandle...) is
		/// set each time the capture passes its offset.
		/// </summary>
		public void SetNotificationPositions(BufferPositionNotify[] positions)
		{
			int[] offsets = new int[positions.Length];
			EventWaitHandle[] events = new EventWaitHandle[positions.Length];
			for (int i = 0; i < positions.Length; i++)
			{
				offsets[i] = positions[i].Offset;
				events[i] = WrapHandle(positions[i].EventNotifyHandle);
			}
			buffer.SetNotifications(offsets, events);
		}

		// An EventWaitHandle whose Set() sets the event behind the handle, which stays the caller's.
		private static EventWaitHandle WrapHandle(IntPtr handle)
		{
			EventWaitHandle wrapper = new EventWaitHandle(false, EventResetMode.AutoReset);
			SafeWaitHandle own = wrapper.SafeWaitHandle;
			wrapper.SafeWaitHandle = new SafeWaitHandle(handle, false);
			own.Dispose();
			return wrapper;
		}
	}
}
