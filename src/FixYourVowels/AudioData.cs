using System;

namespace FixYourVowels
{
/// <summary>
/// audio data class to hold audio data of wave file
/// </summary>
public class AudioData
{
		/// <summary>
		/// audio format class object
		/// </summary>
		public AudioFormat audioFormat = new AudioFormat();

		/// <summary>
		/// double array to hold normalized audio data from left channel
		/// </summary>
		public double[] left;

		/// <summary>
		/// double array to hold normalized audio data from right channel
		/// for mono files it hold same value as left channel
		/// </summary>
		public double[] right;

		/// <summary>
		/// int array to hold audio data of left channel
		/// </summary>
		public int[] leftOrig;

		/// <summary>
		/// int array to hold audio data of right channel
		/// for mono files it hold same value as left channel
		/// </summary>
		public int[] rightOrig;

		/// <summary>
		/// holds number of channels
		/// </summary>
		public int channels;

		/// <summary>
		/// holds number of bits
		/// </summary>
		public int bits;

		/// <summary>
		/// holds sample rate
		/// </summary>
		public int sampleRate;
		
		/// <summary>
		/// indicates length of audio in terms of bytes
		/// </summary>
		public int length;

		/// <summary>
		/// duration of audio
		/// </summary>
		public double duration;


		/// <summary>
		/// window start time 
		/// HACK : added to process any window of audio
		/// </summary>
		public double windowTimeStart;

		/// <summary>
		/// window end time 
		/// HACK : added to process any window of audio
		/// </summary>
		public double windowTimeEnd;

		/// <summary>
		/// window duration 
		/// HACK added to process any window of audio
		/// </summary>
		public double windowDuration;

		/// <summary>
		/// no of samples in audio window
		/// HACK : added to process any window 
		/// </summary>
	   public int windowTotalSamples;

		/// <summary>
		/// flag to normalize audio samples from zero ( math conversion from -32768 - 32768 to 0.0 - 1.0)
		/// </summary>
		public static bool FromZero=true;

		/// <summary>
		/// flag to normalize audio samples not from zero ( math conversion from -32768 - 32768 to -1.0 - 1.0)
		/// </summary>
		public static bool NotFromZero=false;


		/// <summary>
		/// Reads the whole file, copies its format into both this object and audioFormat, then
		/// normalizes the left channel into left and the right one into right.
		/// </summary>
		public AudioData(string fileName,bool fromZero)
		{
			WaveFileReader wf = new WaveFileReader(fileName);

			wf.GetData();

			leftOrig = wf.left;
			
			rightOrig = wf.right;

			length = audioFormat.size = wf.size;

			channels = audioFormat.channels = wf.channels;

			bits = audioFormat.bits = wf.bits;

			sampleRate= audioFormat.sampleRate = wf.sampleRate;

			duration = audioFormat.duration = wf.duration;

			// Each channel is normalized into its own array; a mono file's right is its left.
			Normalize(leftOrig ,fromZero);

			if(channels>1)
				Normalize(rightOrig ,fromZero);
		}


		public AudioData(string fileName, bool fromZero, double scale)
		{
			WaveFileReader wf = new WaveFileReader(fileName);

			wf.GetData();

			leftOrig = wf.left;
			rightOrig = wf.right;
			length = audioFormat.size = wf.size;
			channels = audioFormat.channels = wf.channels;
			bits = audioFormat.bits = wf.bits;
			sampleRate = audioFormat.sampleRate = wf.sampleRate;
			duration = audioFormat.duration = wf.duration;

			Normalize(leftOrig ,fromZero);

			if(channels>1)
				Normalize(rightOrig ,fromZero);

			// A scale of zero or below leaves the samples as normalized; a positive value is the
			// target peak in the 0.0 - 1.0 range.
			if(scale > 0)
				Scale( scale );
		}


		public AudioData(string fileName, bool fromZero, double scale, bool normalize)
		{
			WaveFileReader wf = new WaveFileReader(fileName);

			wf.GetData();

			leftOrig = wf.left;
			rightOrig = wf.right;
			length = audioFormat.size = wf.size;
			channels = audioFormat.channels = wf.channels;
			bits = audioFormat.bits = wf.bits;
			sampleRate = audioFormat.sampleRate = wf.sampleRate;
			duration = audioFormat.duration = wf.duration;

			// With normalize false, left stays null, so there is nothing to scale.
			if (normalize)
			{ 
				Normalize(leftOrig ,fromZero);

				if(channels>1)
					Normalize(rightOrig ,fromZero);
			}

			if(normalize && scale > 0)
				Scale( scale );
		}


		/// <summary>
		/// Expects x in the +/- 1.0 range with slot 0 unused; it is mapped in place to 0.0 - 1.0,
		/// so the caller's array changes too.
		/// </summary>
		public AudioData(AudioFormat audioFormat, double[] x)
		{
			this.audioFormat = audioFormat;
			left = x;
			right=x;
			channels = audioFormat.channels;
			bits = audioFormat.bits;
			sampleRate = audioFormat.sampleRate;
			// Size excludes the unused slot 0, so a 1001-element array gives 1000.
			length = audioFormat.size = left.Length-1;
			// Duration is samples / rate / channels, e.g. 16001 elements at 16000 Hz mono gives
			// about 1.0 s.
			duration = audioFormat.duration = (double) left.Length/(double)audioFormat.sampleRate/(double)audioFormat.channels;

			Normalize(left);
			right = left;
			
		}

		public AudioData()
		{
		}



		/// <summary>
		/// Convert double array into byte array. It needs to ensure after 
		/// any siganl processing, resulting samples are written ( saved)
		/// </summary>
		public static byte[] ConvertToByte(double[] x)
		{
			int sizeofShort = 2;
			// Slot 0 is skipped, so n+1 doubles give n 16-bit little-endian samples.
			byte[] tmpb = new byte[(x.Length-1)*sizeofShort];

			for(int i=1;i<x.Length;i++)
			{ 
				// Expects +/- 1.0 input; exactly 1.0 gives 32768, which is outside the short
				// range, so it is clipped to 32767.
				short tmps = ((short)Math.Min(Math.Round(x[i]*32768,0), short.MaxValue));
				byte[] tmpc = BitConverter.GetBytes ( tmps );
				Array.Copy ( tmpc,  0, tmpb, (i-1)* tmpc.Length, tmpc.Length );
			}
			return tmpb ;
		}

		/// <summary>
		/// Convert double array into byte array. It needs to ensure after 
		/// any siganl processing, resulting samples are written ( saved)
		/// </summary>
		public static byte[] ConvertToByte(double[] x, MonoStereo monoStereo)
		{
			int sizeofShort = 2;
			byte[] tmpb = new byte[(x.Length-1)*sizeofShort];

			for(int i=1;i<x.Length;i++)
			{ 
				short tmps = ((short)Math.Min(Math.Round(x[i]*32768,0), short.MaxValue));
				byte[] tmpc = BitConverter.GetBytes ( tmps );
				Array.Copy ( tmpc,  0, tmpb, (i-1)* tmpc.Length, tmpc.Length );
			}

			if(monoStereo==MonoStereo.Stereo) tmpb = WaveTools.MonoToStereo(tmpb);
				
			return tmpb ;
		}


		public static byte[] ConvertToByteRemoveBaseLine(double[] x, MonoStereo monoStereo)
		{
			int sizeofShort = 2;
			byte[] tmpb = new byte[(x.Length-1)*sizeofShort];

			for(int i=1;i<x.Length;i++)
			{ 
				// Input in the 0.0 - 1.0 range is shifted by 0.5 so it is centred on zero before
				// the 16-bit conversion, which undoes the division by 65536 of Normalize.
				short tmps = ((short)Math.Min(Math.Round((x[i]-0.5)*65536,0), short.MaxValue));
				byte[] tmpc = BitConverter.GetBytes ( tmps );
				Array.Copy ( tmpc,  0, tmpb, (i-1)* tmpc.Length, tmpc.Length );
			}

			if(monoStereo==MonoStereo.Stereo) tmpb = WaveTools.MonoToStereo(tmpb);
				
			return tmpb ;
		}
		/// <summary>
		/// Load Audio in short format
		/// </summary>
		/// <param name="buf"> short buffer</param>
		/// <param name="audioFormat">audioformat</param>
		public void LoadSound(short[] buf, AudioFormat audioFormat)
		{
			// Arrays get one extra slot so samples start at index 1, matching the rest of the
			// class.
			leftOrig = new int[buf.Length + 1];
			rightOrig = new int[buf.Length + 1];

			for(int i = 1; i<=buf.Length; i++)
				leftOrig[i] = buf[i-1];

			// Mono only: right shares the left array rather than holding a copy.
			rightOrig = leftOrig;
			channels = audioFormat.channels;
			bits = audioFormat.bits;
			sampleRate = audioFormat.sampleRate;
			
			length = audioFormat.size;
			// This divides by channels, so a zero sample rate or zero channel count gives infinity
			// or NaN.
			duration = audioFormat.duration = (double) buf.Length/(double)audioFormat.sampleRate/(double)audioFormat.channels;
			
			Normalize(leftOrig,true);
			right = left;

		}

		/// <summary>
		/// Load Audio in double format
		/// </summary>
		/// <param name="buf"> double buffer</param>
		/// <param name="audioFormat">audioformat</param>
		public void LoadSound(double[] buf, AudioFormat audioFormat)		
		{
			left = buf;
			right = buf;
			channels = audioFormat.channels;
			bits = audioFormat.bits;
			sampleRate = audioFormat.sampleRate;
			length = audioFormat.size;
			duration = audioFormat.duration = (double) buf.Length/(double)audioFormat.sampleRate/(double)audioFormat.channels;

			Normalize(left);
			right = left;
		}


		/// <summary>
		/// amplify to desired value for normalized signals
		/// </summary>
		/// <param name="maxLimit"></param>
		public void Scale(double maxLimit)
		{
			// Starts below any 0.0 - 1.0 sample, so x ends up as the true peak.
			double x = -0.1;
			for(int i=0;i< left.Length;i++) 
				if (left[i] > x) x = left[i];

			// The linear map keeps 0.5 fixed and moves the peak to maxLimit, e.g. a peak of 0.75
			// with maxLimit 1.0 gives scale 2 and offset -0.5. A peak of exactly 0.5 divides by
			// zero.
			double scale = (maxLimit-0.5)/(x-0.5);
			double offset = 0.5 - 0.5*scale;

			for(int i=0;i< left.Length;i++) 
				left[i] = scale*left[i]+offset;

		}


		/// <summary>
		/// Normalize all samples from MATLAB
		/// </summary>
		public void ShiftNormalize()
		{
			// The result is shifted by one slot, so leftOrig[0] lands in left[1].
			left = new double[leftOrig.Length+1];
			left[0]= 0;
			for(int i=1;i<left.Length;i++)
				left[i]=(double)(leftOrig[i-1] + 32768)/65536;
		}


		/// <summary>
		/// Normalize zero based audio samples into +/- 1.0
		/// </summary>
		public void Normalize( int[] d, bool fromZero)
		{
			// Index 0 is left at 0.0 and conversion starts at 1, in line with the 1-based sample
			// arrays. The right channel's samples go to right; any others go to left, and to
			// right too until a right channel of their own is normalized, as for a mono file.
			double[] x = new double[d.Length];
			if (d == rightOrig && d != leftOrig) right = x; else left = right = x;

			if(fromZero)// used in MATLAB
			{ // 0 to 1
				for(int i=1;i<x.Length;i++)
					x[i]=(double)(d[i] + 32768)/65536;
				return;
			}

			for(int i=1;i<x.Length;i++)
				x[i]=(double)(d[i]) /32768;
		}

		/// <summary>
		/// Map +/- 1.0 samples into 0.0 - 1.0
		/// </summary>
		public void Normalize( double[] d)
		{
			// This reads d but writes left, so it is only in place when d is left; the loop length
			// comes from left.
			for(int i=1;i<left.Length;i++)
				left[i]=(double)(0.5*d[i] + 0.5);
		}

		/// <summary>
		/// Get equivalent sample number of given time distance in seconds
		/// </summary>
		/// <param name="time">Time in second</param>
		/// <returns>equivalent sample count from begining of audio</returns>
		public int Offset(double time)
		{
			// Truncates, e.g. 0.0101 s at 16000 Hz gives sample 161. Results are clamped to the
			// size, but negative times are not.
			int sample = (int) (time*audioFormat.sampleRate);

			if(sample> audioFormat.size) sample = audioFormat.size;

			return sample;
		}

		/// <summary>
		/// Set window in samples
		/// sets windows start,end and total samples in window
		/// </summary>
		/// <param name="sampleStart">start sample</param>
		/// <param name="sampleEnd">end sample</param>
		public void SetWindow(int sampleStart,int sampleEnd)
	{
			windowTimeStart = (double) sampleStart/(double) audioFormat.sampleRate;
			windowTimeEnd = (double) sampleEnd/(double) audioFormat.sampleRate;
			windowDuration = windowTimeEnd - windowTimeStart;
			// The count is end minus start, so the end sample is excluded.
			windowTotalSamples = sampleEnd - sampleStart;
		}
}
}
