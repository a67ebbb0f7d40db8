/*
 * Records 16-bit mono PCM audio from a DirectSound capture device on a background thread, hands
 * the captured samples to StreamSound's capture-done event, and can play back what the capture
 * buffer holds. The constructor builds everything in a fixed order. The wave format sets the byte
 * sizes that both buffer descriptions use, and the capture buffer must exist before its
 * notification positions are set. Start launches the thread, which runs capture in a loop and
 * blocks until DirectSound signals that half of the buffer has filled. Stop clears the flag that
 * the loop tests after each signal.
 */
using System;
using Microsoft.DirectX.DirectSound;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace FixYourVowels
{
    class DSound
    {
        #region Attributes
        public delegate void CaptureDoneEventHandler(object obj, CaptureDoneEventArgs cde);



        private SecondaryBuffer[] devBuf;
        private Device device;
        private Capture capture;
        private Microsoft.DirectX.DirectSound.Buffer buffer;
        private BufferDescription bufferDesc;
        private CaptureBuffer captureBuffer;
        private WaveFormat waveFormat;
        private CaptureBufferDescription captureBuffDesc;
        private MemoryStream stream;
        private byte[] streamBuffer;
        private IntPtr handle;
        private bool isReady = false;

        private int samplesPerSecond = 0;
        private bool directStreaming = false;

        private int offset;
        private int devBufIndex;
        private Thread _dwCaptureThread;
        /// <summary>
        /// Byte size of the capture and output buffers, computed in the constructor as
        /// samplesPerSecond × 2 bytes × UserData.MicOpenTime and truncated. For example, 8000 Hz
        /// with a MicOpenTime of 0.5 gives 8000 bytes, or 4000 samples.
        /// </summary>
        private int numBuf;
        private int captureBufferSize;
        private int outputBufferSize;
        private int notifySize;
        private bool busy;


        Notify notify;
        /// <summary>
        /// DirectSound signals this at both notification positions, and the capture thread waits on
        /// it.
        /// </summary>
        AutoResetEvent autoResetEvent;

        /// <summary>
        /// Static, so every instance shares one handler list. OnEventCaptureDone raises it with a
        /// fresh object as sender, not a DSound instance.
        /// </summary>
        public static event CaptureDoneEventHandler captureDoneEventHandler;

        public static void OnEventCaptureDone(CaptureDoneEventArgs cde)
        {
            if (captureDoneEventHandler != null)
            {
                captureDoneEventHandler(new object(), cde);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the capture and playback devices with a 16-bit mono audio format.
        /// </summary>
        /// <param name="handle">Window handle used for the cooperative level.</param>
        /// <param name="samplesPerSecond">Sample rate of the captured audio.</param>
        public DSound(IntPtr handle, int samplesPerSecond)
        {
            this.handle = handle;
            this.samplesPerSecond = samplesPerSecond;

            // GetCaptureDevices
            numBuf = (int)(samplesPerSecond * 1.0 * 2.0 * UserData.MicOpenTime);
            // The GUID picks the capture device, so this must run before the Capture is created.
            // CreateWaveFormat must run before CreateBufferDescription because it sets waveFormat
            // and outputBufferSize.
            Guid guid = GetCaptureDevices();
            device = new Device();
            CreateWaveFormat();
            CreateBufferDescription();
            buffer = new Microsoft.DirectX.DirectSound.Buffer(bufferDesc, device);
            device.SetCooperativeLevel(handle, CooperativeLevel.Priority);
            //record

            capture = new Capture(guid);
            CreateCapureDescription();
            captureBuffer = new CaptureBuffer(captureBuffDesc, capture);

            // Needs captureBuffer to exist, because the positions come from its actual byte size.
            // The event must also exist before the thread waits on it.
            CreateNotifyPositions();

            //use the double bufferring
            devBuf = new SecondaryBuffer[2];
            devBuf[0] = new SecondaryBuffer(bufferDesc, device);
            devBuf[1] = new SecondaryBuffer(bufferDesc, device);

            _dwCaptureThread = new Thread(new ThreadStart(() =>
            {
                // Looping capture: DirectSound keeps writing around the buffer and signals each
                // time a half fills.
                captureBuffer.Start(true);
                while (isReady)
                {
                    {
                        autoResetEvent.WaitOne();
                        // The notification that ends a capture after Stop hands on nothing.
                        if (!isReady) break;
                        // Reads outputBufferSize/2 shorts from offset 0, which is the whole
                        // buffer, on every signal, whichever half raised it. With 8000 bytes that
                        // is 4000 samples.
                        short [] secondaryArray = (short[])captureBuffer.Read(0, typeof(short), LockFlag.None, new int[] { outputBufferSize/2 });
                        // Raised on StreamSound's event, not on the static event declared in this
                        // class.
                        StreamSound.OnEventCaptureDone(new CaptureDoneEventArgs(secondaryArray, samplesPerSecond));
                    }
                }
                captureBuffer.Stop();

            }));
        }

        #endregion

        /// <summary>
        /// Returns the driver GUID of the last device in the enumeration, or Guid.Empty when the
        /// enumeration is empty.
        /// </summary>
        public Guid GetCaptureDevices()
        {
            // Enumerate capture devices
            CaptureDevicesCollection captureDevices = new CaptureDevicesCollection();
            Guid deviceGuid = Guid.Empty;

            foreach (DeviceInformation dInfo in captureDevices)
            {
                string dName = dInfo.ModuleName;
                string dDesc = dInfo.Description;
                deviceGuid = dInfo.DriverGuid;
            }
            return deviceGuid;
        }

        private void CreateBufferDescription()
        {
            bufferDesc = new BufferDescription();
            bufferDesc.Format = waveFormat;
            bufferDesc.BufferBytes = outputBufferSize;
            // Position notify, frequency, pan and volume control are requested on the playback
            // buffers. GlobalFocus keeps them audible while another window has focus.
            bufferDesc.ControlPositionNotify = true;
            bufferDesc.ControlFrequency = true;
            bufferDesc.ControlPan = true;
            bufferDesc.ControlVolume = true;
            bufferDesc.DeferLocation = true;
            bufferDesc.GlobalFocus = true;
        }

        private void CreateWaveFormat()
        {
            waveFormat = new WaveFormat();
            waveFormat.BitsPerSample = 16; // if this is changed you need to calculate the buffersize... 
            waveFormat.Channels = 1;
            waveFormat.SamplesPerSecond = samplesPerSecond;
            waveFormat.FormatTag = WaveFormatTag.Pcm; //wav layout
            waveFormat.BlockAlign = (short)(waveFormat.Channels * (waveFormat.BitsPerSample / 8));
            waveFormat.AverageBytesPerSecond = waveFormat.SamplesPerSecond * waveFormat.BlockAlign;
            
            notifySize = numBuf/2;
            // Capture and output buffers share one size, so a full capture read exactly fills a
            // playback buffer.
            captureBufferSize = numBuf;
            outputBufferSize = numBuf;
        }

        private void CreateCapureDescription()
        {
            captureBuffDesc = new CaptureBufferDescription();
            captureBuffDesc.BufferBytes = captureBufferSize;
            captureBuffDesc.Format = waveFormat;
        }

        private void CreateStreamBuffer()
        {
            streamBuffer = new byte[outputBufferSize];
            for (int i = 0; i < outputBufferSize; i++)
            {
                streamBuffer[i] = 0;
            }
        }

        /// <summary>
        /// Can be called only once per instance, because a Thread cannot be started again. The flag
        /// is set before starting so that the loop's first check passes.
        /// </summary>
        public void Start()
        {
            isReady = true;
            busy = true;
            _dwCaptureThread.Start();
        }

        /// <summary>
        /// The loop checks the flag only after the next notification, so capture ends up to half a
        /// buffer later, and the samples of that notification are not handed on.
        /// </summary>
        public void Stop()
        {
            isReady = false;
        }


        /// <summary>
        /// Plays the whole capture buffer's current contents once through a newly allocated
        /// secondary buffer and returns those samples.
        /// </summary>
        public short[] PlaySound()
        {

            SecondaryBuffer sb = new SecondaryBuffer(bufferDesc, device);
            // The buffer that plays is the one that StopSound stops.
            buffer = sb;

            short[] sndArray = (short[])captureBuffer.Read(0, typeof(short), LockFlag.None, new int[] { outputBufferSize / 2 });
            sb.Write(0, sndArray, LockFlag.EntireBuffer);

            sb.Play(0, BufferPlayFlags.Default);

            return sndArray;
        }

        public void WriteToFile(string fileName)
        {
            WaveFormat myformat = new WaveFormat();
        }

        /// <summary>
        /// Stops the buffer PlaySound last started. If PlaySound was never called, it stops the
        /// constructor's unplayed buffer.
        /// </summary>
        public void StopSound()
        {
            buffer.Stop();   
        }

        private void CreateNotifyPositions()
        {
            try
            {
                autoResetEvent = new AutoResetEvent(false);
                
                notify = new Notify(captureBuffer);

                // Ask DirectSound to notify us when each half of the capture buffer is filled.

                BufferPositionNotify bufferPositionNotify1 = new BufferPositionNotify();
                // Each offset is the last byte of a half. For an 8000-byte buffer these are bytes
                // 3999 and 7999.
                bufferPositionNotify1.Offset = captureBuffer.Caps.BufferBytes / 2 - 1;
                // Both positions share one AutoResetEvent, so the thread cannot tell which half
                // filled. Two signals that arrive before a wait release only one pass of the loop.
                bufferPositionNotify1.EventNotifyHandle = autoResetEvent.SafeWaitHandle.DangerousGetHandle();

                BufferPositionNotify bufferPositionNotify2 = new BufferPositionNotify();
                bufferPositionNotify2.Offset = captureBuffer.Caps.BufferBytes - 1;
                bufferPositionNotify2.EventNotifyHandle = autoResetEvent.SafeWaitHandle.DangerousGetHandle();
                
                notify.SetNotificationPositions(new BufferPositionNotify[]{ bufferPositionNotify1, bufferPositionNotify2});
            }
            catch (Exception ex)
            {
                // The error is shown in a message box and not rethrown, so construction carries
                // on.
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
