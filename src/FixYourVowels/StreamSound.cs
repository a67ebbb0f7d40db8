/*
 * Captures mono 16-bit PCM from the first sound-capture device through DirectSound and plays it
 * back. The constructor builds the wave format first, because the playback and capture
 * descriptions both read its format and its ten-second sizes. CreateRecordSoundThread starts a
 * worker that opens a capture buffer and, on each pass, reads the samples captured so far and
 * raises the static capture event. The singleShot and isReady flags decide whether the worker
 * makes one pass or loops until Stop. PlaySound copies the capture buffer into a new playback
 * buffer.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;
using Buffer = Microsoft.DirectX.DirectSound.Buffer;

namespace FixYourVowels {
	/// <summary>
	/// Recording and storing streamed sound
	/// client code
	/// </summary>
	internal class StreamSound {
		private SecondaryBuffer[]       devBuf;
		private Device                  device;         
		private Capture                 capture;
		private Buffer                  buffer;
		private BufferDescription       bufferDesc;   

		// soundcard input
		private CaptureBuffer		    captureBuffer;
		private WaveFormat              waveFormat;
		private CaptureBufferDescription captureBuffDesc;
		
		public static int wavIndex = 1;
		public static bool SingleShot = true;
		public static bool MultiShot = false;
		public delegate void CaptureDoneEventHandler(object obj, CaptureDoneEventArgs cde);

		// memory stream variables
		private System.IO.MemoryStream stream;
		private byte[]                streamBuffer;

		private IntPtr handle;
		private bool   isReady;
		private bool   singleShot;
		/// <summary>
		/// Static, so its subscribers receive the data of every StreamSound instance.
		/// </summary>
		public  static event CaptureDoneEventHandler captureDoneEventHandler;
		private int    samplesPerSecond;

		/// <summary>
		/// While this is true the worker spins before each read, so whoever sets it must clear it
		/// for capture to go on.
		/// </summary>
		public bool recordBusy;
		private int    offset;
		private int    devBufIndex;
		private Thread _dwCaptureThread;

		private int    captureBufferSize;  // Size of the allocated capture buffer
		private int    outputBufferSize;   // Size of the allocated output buffer

		private int         notifySize;
		private Notify          notify;
		private AutoResetEvent autoResetEvent;   // for notification

			/// <summary>
			/// Asks for notifications at the last byte of each half of the capture buffer, both
			/// signalling the same event. It needs captureBuffer to exist, and a failure only shows
			/// a message box.
			/// </summary>
			private void  CreateNotifyPositions()
			{
				try
				{
					autoResetEvent = new AutoResetEvent(false);   // to control device processing ...
					notify = new Notify(captureBuffer);
					BufferPositionNotify bufferPositionNotify1 = new BufferPositionNotify();
					bufferPositionNotify1.Offset = (int)(captureBuffer.Caps.BufferBytes/2-1);
					bufferPositionNotify1.EventNotifyHandle=autoResetEvent.SafeWaitHandle.DangerousGetHandle();

					BufferPositionNotify bufferPositionNotify2 = new BufferPositionNotify();
					bufferPositionNotify2.Offset = (int)(captureBuffer.Caps.BufferBytes -1);
					bufferPositionNotify2.EventNotifyHandle=autoResetEvent.SafeWaitHandle.DangerousGetHandle();
			
					notify.SetNotificationPositions(new BufferPositionNotify[]{bufferPositionNotify1, bufferPositionNotify2});
				}
				catch ( Exception err)
				{
					MessageBox.Show(err.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}

		public static void OnEventCaptureDone(CaptureDoneEventArgs cde) {
			// The sender is a new object, not this instance.
			if (captureDoneEventHandler != null) captureDoneEventHandler(new Object(), cde);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="samplesPerSecond"></param>
		public StreamSound(IntPtr handle, int samplesPerSecond) 
		{
			// init class properties
			try {
				// Any failure below is shown in a message box and leaves the fields after it
				// unset.
				this.handle = handle;
				this.samplesPerSecond = samplesPerSecond; 

				Guid capGuid = GetCaptureDevices();
				device = new Device();
				
				
				CreateWaveFormat();

				CreateBufferDescription();
				buffer = new Buffer(bufferDesc, device);
				device.SetCooperativeLevel(handle, CooperativeLevel.Priority);
				
				capture = new Capture(capGuid);
				
				CreateCaptureDescription();
			}
			catch (Exception e) {
				MessageBox.Show("Can't open record buffer. Is the microphone attached?", "Error", MessageBoxButtons.OK);
			}
		}

		// create the multithreaded sound loop
		public void CreateRecordSoundThread(bool singleShot) {
			// A new thread is made only when none is running. While one is alive the call does
			// nothing, so its singleShot argument is ignored.
			if ((_dwCaptureThread == null) || (!_dwCaptureThread.IsAlive))
			{
				_dwCaptureThread  = new Thread(new ThreadStart(this.ThreadRecordSound));
				Start(singleShot);
			}		
		}

		// Everything is stored here when recording. 
		// Single or continuous recording depending on the singleshot parameter
		public void ThreadRecordSound() {
			try {
				capture = new Capture(GetCaptureDevices());

				captureBuffer = new CaptureBuffer(captureBuffDesc, capture);
				captureBuffer.Start(false);

				// singleShot on its own gives exactly one pass, because it is cleared at the end
				// of that pass; isReady keeps passes going until Stop clears it.
				while (isReady || singleShot) {
					while (recordBusy);

					int pos, cur;
					captureBuffer.GetCurrentPosition(out pos, out cur);
					// GetCurrentPosition gives a byte offset, and halving it and rounding up turns
					// it into a count of 16-bit samples, so 4001 bytes give 2001.
					pos = (int) Math.Ceiling(pos/2.0);  // b/c we're using Int16 - 16 bit
					short[] data = (short[]) captureBuffer.Read(100, typeof(Int16), LockFlag.None, new int[1] { pos });
					OnEventCaptureDone(new CaptureDoneEventArgs(data, samplesPerSecond));

					if (singleShot) singleShot = false;
				}
				captureBuffer.Stop();
			}
			catch (Exception e) {}
		}

		/// <summary>
		/// Get the soundcard input device
		/// </summary>
		/// <returns></returns>
		public Guid GetCaptureDevices() {
			CaptureDevicesCollection captureDevicesCollection = new CaptureDevicesCollection();
			// Takes the first device listed and returns its driver GUID, or Guid.Empty when there
			// is no capture device.
			Guid deviceGuid = Guid.Empty;
			foreach (DeviceInformation deviceInformation in captureDevicesCollection) {
				string moduleName   = deviceInformation.ModuleName;
				string deviceName   = deviceInformation.Description;
				deviceGuid = deviceInformation.DriverGuid;
				break;
			}
			return deviceGuid;
		}

		/// <summary>
		/// Needs CreateWaveFormat to have run first, for waveFormat and outputBufferSize.
		/// </summary>
		private void CreateBufferDescription() {
			bufferDesc = new BufferDescription();
			bufferDesc.Format = waveFormat;
			bufferDesc.BufferBytes = outputBufferSize;
			bufferDesc.ControlPositionNotify = true;
			bufferDesc.ControlFrequency = true;
			bufferDesc.ControlPan = true;
			bufferDesc.ControlVolume = true;
			bufferDesc.DeferLocation = true;
			bufferDesc.GlobalFocus = true;
		}

		private void CreateWaveFormat() {
			waveFormat = new WaveFormat();
			waveFormat.BitsPerSample      = 16;
			waveFormat.Channels           = 1;
			waveFormat.SamplesPerSecond   = samplesPerSecond;  // this determines the final recording qaulity
			waveFormat.FormatTag          = WaveFormatTag.Pcm;
			// At 44100 samples per second this gives a BlockAlign of 2 bytes, 88200 bytes a
			// second, and 882000 bytes for each ten-second buffer.
			waveFormat.BlockAlign         =
				(short) (waveFormat.Channels * (waveFormat.BitsPerSample/8));
			waveFormat.AverageBytesPerSecond =
				waveFormat.SamplesPerSecond * waveFormat.BlockAlign;
			int seconds = 10;// max duration of file = 10 seconds
			captureBufferSize = waveFormat.AverageBytesPerSecond * seconds; 
			outputBufferSize  = captureBufferSize;
		}

		private void CreateCaptureDescription() {
			captureBuffDesc = new CaptureBufferDescription();
			captureBuffDesc.BufferBytes = captureBufferSize;
			captureBuffDesc.Format = waveFormat;
		}

		/// <summary>
		/// Starts audio stream recording.
		/// </summary>
		public void Start(bool singleShot) { 
			if (singleShot)
				this.singleShot = true;
			else
				isReady = true;

			// _dwCaptureThread must be set and never started, because a finished thread can't be
			// started again; CreateRecordSoundThread makes a new one for that reason.
			if (!_dwCaptureThread.IsAlive)
				_dwCaptureThread.Start();
		}

		/// <summary>
		/// Stops playing/capturing audio stream.
		/// </summary>
		public void Stop() {
			
			// The worker sees this only at its next loop test, so the pass already in progress
			// still finishes and raises the event.
			isReady = false;
		}

		/// <summary>
		/// Plays the recorded sound
		/// </summary>
		public void PlaySound() {
			SecondaryBuffer sbuff = new SecondaryBuffer(bufferDesc, device);
			// The buffer that plays is the one that devBuf holds and StopSound stops.
			devBuf = new SecondaryBuffer[] { sbuff };
			buffer = sbuff;
			// Reads the whole buffer, outputBufferSize bytes from offset 0, however much of it has
			// been filled.
			byte[] captureData = (byte[]) captureBuffer.Read(0, typeof(byte), LockFlag.None, new int[1] { outputBufferSize });
			sbuff.Write(0, captureData, LockFlag.EntireBuffer);
			//lets play
			sbuff.Play(0, BufferPlayFlags.Default);
			devBuf[0].Play(0, BufferPlayFlags.Default);
		}

		public void StopSound() {
			// Before any PlaySound, buffer is the one made in the constructor.
			buffer.Stop();
		}
	}

}
