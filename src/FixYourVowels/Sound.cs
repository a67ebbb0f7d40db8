/*
 * Sound keeps a mono signal as a 1-based double array whose slot 0 is not a sample, so
 * numOfSamples is one less than the array length. Its constructors work out whichever of sample
 * rate, sample count and duration is not given. It reads and writes wave files through AudioData
 * and WaveFileWriter, and offers cutting, joining, reversing, peak scaling, extreme detection, a
 * zero-crossing test, a recursive filter and windowed-sinc resampling. ExtractBodyByIntensity ties
 * several of these together: it filters the signal, measures frame intensity, finds the span above
 * a threshold and cuts that span from the unfiltered samples. SampleValue records an index and
 * value, and optionally a time, for the extremes found.
 */
using System;
using System.Collections;

namespace FixYourVowels
{
/// <summary>
/// Holds extreme sample values of sound signal
/// </summary>
internal class SampleValue{
    public double value;
    public int index;
    public int[] formants;
    public double time;

    public SampleValue(int index, double value){
        this.value = value;
        this.index = index;
    }

    public SampleValue(int index, double value, double time){
        this.value = value;
        this.index = index;
        this.time = time;
    }

}

internal class Sound{
    public double[] x;
    public double duration;
    public double sampleRate;
    public int numOfSamples;
    /// <summary>
    /// Filled by GetExtremes with the strict local maxima and minima it finds; null until it runs.
    /// </summary>
    public SampleValue[] maxList,minList;

    /// <summary>
    /// Sound contructor
    /// </summary>
    public Sound(double[] x, double duration){
        // The array is kept, not copied; a 101-element array holds 100 samples and, over 0.5 s,
        // gives a rate of 200.
        this.x =x;
        numOfSamples = x.Length-1;
        this.sampleRate = numOfSamples/duration;
        this.duration = duration;
    }

    public Sound(double[] x, double sampleRate, int numOfSamples){

        // A non-zero count copies that many samples from index 1 into a fresh array; zero shares
        // the caller's array and takes the count from its length.
        if(numOfSamples!=0){
                this.x = new double[numOfSamples+1];
                Array.Copy(x,1,this.x,1,numOfSamples);
        }else{
                this.x = x;
                numOfSamples = x.Length-1;
        }

        this.sampleRate = sampleRate;
        this.numOfSamples       = numOfSamples;
        duration = numOfSamples/(double)sampleRate;
    }

    public Sound(double sampleRate, int numOfSamples){
        this.sampleRate = sampleRate;
        this.numOfSamples       = numOfSamples;
        duration = numOfSamples/(double)sampleRate;
        x = new double[this.numOfSamples+1];
    }

    public Sound(double sampleRate, double duration){
        this.sampleRate = sampleRate;
        // The count is truncated: 0.25 s at 11025 Hz gives 2756.25, so 2756 samples.
        this.numOfSamples       = (int)(duration*sampleRate);
        this.duration = duration;
        x = new double[numOfSamples+1];
    }

    public Sound(string fileName){
        Read(fileName);
    }

    public void Read(string fileName){
        // NotFromZero keeps samples on the -1.0 to 1.0 scale, each 16-bit value divided by 32768,
        // which is the scale the conversion in Write expects.
        AudioData aud = new AudioData(fileName ,AudioData.NotFromZero);
        x = aud.left;
        numOfSamples    = aud.length;
        sampleRate      = aud.sampleRate ;
        duration        = aud.duration;
    }

    public void Write(string fileName){
        // Written as 16-bit mono; ConvertToByte skips index 0 and multiplies each sample by 32768,
        // clipping at 32767.
        AudioFormat audioFormat = new AudioFormat(sampleRate,duration,numOfSamples ,16,1 );
        new WaveFileWriter(fileName , audioFormat, AudioData.ConvertToByte(x));
    }

    public void Write(string fileName, MonoStereo monoStereo){
        AudioFormat audioFormat;
        if(monoStereo==MonoStereo.Mono)
            audioFormat = new AudioFormat(sampleRate,duration,numOfSamples ,16,1 );
        else
            audioFormat = new AudioFormat(sampleRate,duration,numOfSamples ,16,2 );
            
        // The same monoStereo value makes the byte conversion pass the mono bytes through
        // WaveTools.MonoToStereo, matching the two-channel format.
        new WaveFileWriter(fileName , audioFormat, AudioData.ConvertToByte(x, monoStereo));
    }

    public Sound Reverse(){
        double[] reverse = new double[numOfSamples+1];

        // Sample i moves to numOfSamples-i+1: with 3 samples, x[1] goes to slot 3 and x[3] to slot
        // 1.
        for(int i=1;i<=numOfSamples;i++)
           reverse[numOfSamples-i+1] = x[i];

        // The rate is derived again from the count and the duration.
        return new Sound(reverse, duration);
    }

    public Sound Extract(double startTime, double endTime){
        int sampleStart,sampleEnd;

        // Times are floored to sample numbers and the start moved on by one, so at 8000 Hz the
        // range 0.5 to 1.0 s covers samples 4001 to 8000, 4000 in all.
        sampleStart = (int) (startTime*sampleRate) + 1 ; 
        sampleEnd = (int) (endTime*sampleRate);

        double[] y = new double[(sampleEnd -sampleStart +1)+1];
        for(int i=sampleStart,j=1;i<=sampleEnd;i++,j++)
            y[j] = x[i];

        // A count of zero makes the new Sound use y as it is.
        return new Sound(y,sampleRate,0);
    }

    public Sound Extract(int sampleStart, int sampleEnd){

        double[] y = new double[(sampleEnd -sampleStart +1)+1];

        // Both ends are included: samples 10 to 19 copy ten values into y[1..10].
        Array.Copy(x, sampleStart, y, 1, sampleEnd - sampleStart + 1);
        return new Sound(y,sampleRate,0);
    }

    public static Sound operator+( Sound snd1 , Sound snd2){
        // Appends snd2's samples after snd1's in a new array; the result takes snd1's rate only.
        double[] x = new double[snd1.numOfSamples + snd2.numOfSamples + 1];
        Array.Copy(snd1.x,1,x,1, snd1.numOfSamples);
        Array.Copy(snd2.x,1,x,snd1.numOfSamples + 1, snd2.numOfSamples);
        return new Sound(x, snd1.sampleRate,0);
    }

    public int GetSampleFromTime(double time){
        // Truncates toward zero, so 0.00019 s at 8000 Hz is sample 1.
        return (int)(time*sampleRate);
    }

    public double GetTimeFromSample(int sample){
        return sample/sampleRate;
    }


    public void Scale(double value){
        double max = GetMaximum();

        // A silent or empty sound has no peak to scale to and is kept as it is.
        if(max <= double.Epsilon) return;
        // Every sample is multiplied by value over the peak magnitude, so scaling a peak of 0.4 to
        // 0.8 doubles all samples, negative ones included.
        double scale = value/max;

        for(int i=1;i<=numOfSamples;i++) 
            x[i] = x[i]*scale; 
    }

    /// <summary>
    /// Calculate Zero Crossings during silence
    /// </summary>
    /// <param name="start">Start time in second</param>
    /// <param name="end">End time in second</param>
    /// <returns>true if the segment has more than 15 zero crossings and energy above 3</returns>
    public bool CalcZeroCrossings( double start, double end){

        int sampleStart,sampleEnd;
        sampleStart = GetSampleFromTime(start);
        sampleEnd = GetSampleFromTime(end);

        // Rejects negative or out-of-range bounds and empty spans; a start after the end also
        // yields false, since the loop then does not run.
        if(sampleStart <0 || sampleEnd <0 || sampleStart >x.Length || sampleEnd >x.Length || sampleStart == sampleEnd)
            return false;

        int zcCount=0;
        double energy = 0 ;
        // Pairs (i, i+1) run up to (sampleEnd-2, sampleEnd-1); a zero sample makes the product
        // zero and counts no crossing. Energy is a plain sum of squares, so it grows with span
        // length.
        for(int i=sampleStart;i<sampleEnd-1;i++) {
            if(x[i]*x[i+1] < 0) zcCount++;
            energy +=  x[i]*x[i];
        }
        if( zcCount > 15 && energy > 3) return true;

        return false;
    }

    /// <summary>
    /// Get Maximum Value from Sound array
    /// </summary>
    /// <returns>Maximum  sound sample value</returns>
    public  double GetMaximum(){
        // Seeded with +/- Epsilon: an all-zero signal returns 0, an empty one Epsilon.
        double minValue = double.Epsilon;
        double maxValue = double.Epsilon *-1 ;
        for(int i=1;i<=numOfSamples;i++) {
            if(x[i] > maxValue) maxValue = x[i];
            if(x[i] < minValue) minValue = x[i];
        }
        // The larger magnitude of the lowest and highest sample: -0.7 and 0.5 give 0.7.
        return Math.Max(Math.Abs(minValue),Math.Abs(maxValue));
    }

    public SampleValue[] GetExtremes(double threshold){
        ArrayList bottomList = new ArrayList();
        ArrayList peakList = new ArrayList();
        ArrayList resultList = new ArrayList();
        bool peakFound = false;
        double peakValue = 0.0 ;
        int peakIndex = 0;

        // Starts at 2 and stops at numOfSamples-1 so both neighbours exist; only strict extremes
        // count, so a flat top of equal samples is no peak.
        for(int i=2;i<=numOfSamples-1;i++){
            if( x[i-1] < x[i] & x[i] > x[i+1])
            {
                peakList.Add(new SampleValue(i, x[i]));
                peakFound = true;
                peakValue = x[i];
                peakIndex = i;
            }
            if( x[i-1] > x[i] & x[i] < x[i+1])
            {
                bottomList.Add(new SampleValue(i, x[i]));
                // A peak is reported once the next minimum after it lies more than threshold below
                // it; later peaks before that minimum replace it. With threshold 0.2, a peak of
                // 0.8 followed by a minimum of 0.7 is dropped, by 0.5 kept.
                if(peakFound)
                {
                    if(x[i] < (peakValue - threshold))
                        resultList.Add(new SampleValue(peakIndex ,peakValue, peakIndex/sampleRate));
                    peakFound = false;
                }

            }
        }
        maxList = (SampleValue[])  peakList.ToArray(typeof(SampleValue));
        minList = (SampleValue[])  bottomList.ToArray(typeof(SampleValue));
        return (SampleValue[]) resultList.ToArray( typeof(SampleValue)) ;

    }

    /// <summary>
    /// The parameter x hides the field, so this filters whichever array is passed. Each output
    /// mixes the current and four previous inputs with the four previous outputs; the input needs
    /// at least five slots.
    /// </summary>
    public double[] FilterHighPass(double[] x){
        double[] data =new double[x.Length+1];
        double[] _x = x;

        double a0    =  0.7941874   ;
        double b1    = -3.17675   ;
        double b2    =  3.538919   ;
        double b3    =  4.765125   ;
        double b4    = -4.722213      ;
        double c1    = -3.17675    ;
        double c2    =  2.814036  ;
        double d0    =  0.7941874   ;
        double d1    = -0.63183 ;

        // The first four outputs use the same recursion with terms before sample 1 taken as zero,
        // which is why they are written out.
        data[1] = a0*_x[1];
        data[2] = a0*_x[2] + b1*_x[1] + b2*data[1] ;
        data[3] = a0*_x[3] + b1*_x[2] + b3*_x[1] + b2*data[2] + b4*data[1]; 
        data[4] = a0*_x[4] + b1*_x[3] + b3*_x[2] + c1*_x[1] + b2*data[3] + b4*data[2] + c2*data[1]; 

        for(int i=5;i<x.Length;i++)
            data[i] =   a0*_x[i]       +
                        b1*_x[i-1]    +
                        b3*_x[i-2]    +
                        c1*_x[i-3]    +
                        d0*_x[i-4]    +

                        b2*data[i-1]  +
                        b4*data[i-2]  +
                        c2*data[i-3]  +
                        d1*data[i-4] ;
        return data;


    }


    /// <summary>
    /// A valueBoundary of 0.0 asks for an estimate; extraLevel lowers the intensity threshold and
    /// extraStepFrame widens the found frame range on both sides.
    /// </summary>
    public Sound ExtractBodyByIntensity( double valueBoundary, double extraLevel, int extraStepFrame){

        int windowSize = 30;	// in msec

        int numOfSamples;

        if(valueBoundary == 0.0){
            // The first 50 ms are taken as noise and the boundary set to 1.5 times their peak,
            // falling back to 0.05 above 0.3. Below 20 Hz the count truncates to 0 and the whole
            // signal is measured instead.
            numOfSamples = (int) (sampleRate* 0.05);
            Sound initialNoise = new Sound(x,sampleRate,numOfSamples);
            valueBoundary = 1.5 * initialNoise.GetMaximum();
            if(valueBoundary > 0.3 || valueBoundary<0.0)
                valueBoundary = 0.05;
        }

        // sound shares x, so the final cut comes from the unfiltered samples while the search runs
        // on the filtered copy lp.
        Sound sound = new Sound(x,sampleRate,0);
        Sound lp = new Sound(FilterHighPass(sound.x),sampleRate,0);
        Intensity intensity = new Intensity(lp);

        intensity.GetIntensityTier(windowSize, 0.001,true );

        double max = intensity.GetMax();
        double min = intensity.GetMin();
        // The threshold is the midpoint of the intensity maximum and minimum, lowered by
        // extraLevel only if it stays above the minimum: max 80, min 20 and extraLevel 10 give 40.
        double average = (max + min)/2.0;
        if(average - extraLevel  > min)
            average -= extraLevel ;

        int intensitySampleStart = -1;
        for(int i=1;i<=intensity.numOfFrames;i++)
            if(intensity.intensity[i] > average )  { intensitySampleStart = i;break;}

        int intensitySampleEnd = -1;
        for(int i=intensity.numOfFrames;i>0;i--)
            if(intensity.intensity[i] > average )  { intensitySampleEnd = i;break;}

        // With no frame above the threshold, the whole frame range is used.
        if(intensitySampleStart == -1 )  intensitySampleStart = 1 ;
        if(intensitySampleEnd == -1 )   intensitySampleEnd = intensity.numOfFrames;

        // Widened by extraStepFrame frames and clamped to 1..numOfFrames, as is the end frame
        // below.
        int startFrame = intensitySampleStart - extraStepFrame;
        if(startFrame < 1) startFrame = 1;

        int startSample = intensity.GetSampleFromFrame(startFrame);
        int audioSampleStart = startSample;

        // Steps forward from the start frame's sample to the first filtered sample above
        // valueBoundary; only positive excursions count. The loop below does the same backward
        // from the end.
        for(;audioSampleStart < lp.numOfSamples;audioSampleStart++){
            if( lp.x[audioSampleStart] > valueBoundary && lp.x[audioSampleStart] != 0)
                break;
        }

        int endFrame = intensitySampleEnd + extraStepFrame;
        if(endFrame > intensity.numOfFrames)  endFrame = intensity.numOfFrames;

        int endSample = intensity.GetSampleFromFrame(endFrame);
        int audioSampleEnd = endSample;

        for(;audioSampleEnd > 0;audioSampleEnd --){
            if( lp.x[audioSampleEnd] > valueBoundary && lp.x[audioSampleEnd] != 0)
                break;
        }

        // Then, as when no frame passes, the frame range is kept.
        if(audioSampleEnd < audioSampleStart){
            audioSampleStart = startSample;
            audioSampleEnd = endSample;
        }

        return sound.Extract(audioSampleStart,audioSampleEnd);
    }

    /// <summary>
    /// Interpolates y, stored 1-based with nx samples, at fractional index x, using up to maxDepth
    /// neighbours per side.
    /// </summary>
    public double SincInterpolation(double[] y, int nx, double x, int maxDepth){
        int left,right,farRight;
        int result= (int)Math.Floor(x);
        right = result+ 1;

        double yInt = 0, windowAngle, windowAngleIncrement;
        double sincAngle;
        int i;
        double window;

        if (nx < 1)  return 0;
        if (x > nx)  return y[nx];
        if (x < 1)   return y[1];
        if (x == result)   return y[result];
        // Depth is cut to the samples available: for nx 100 at x 3.4, result is 3 and depth 50
        // drops to 3, so samples 1 to 6 are used.
        if (maxDepth > right - 1)  maxDepth = right - 1;
        if (maxDepth > nx - result)  maxDepth = nx - result;
        // case of low sampling rate
        if (maxDepth <= 0)   return y[(long) Math.Floor (x + 0.5)];    
        // case of low sampling rate and/or being close to the edge
        if (maxDepth == 1)   return y[result] + (x - result) * (y[right] - y[result]);   
        // Uses samples result-1 to right+1, correcting the linear blend with the centred slopes
        // dyLeft and dyRight; the clipping above keeps these indices inside 1..nx.
        if (maxDepth == 2) {
            double yLeft = y[result], yLeft2 = y[result - 1], yRight = y[right], yRight2 = y[right + 1];
            double dyRight = 0.5 * (yRight - yLeft2), dyLeft = 0.5 * (yRight2 - yLeft);
            double fleft = x - result, fright = right - x;
            return yLeft * fright + yRight * fleft - fleft * fright *
            (0.5 * (dyLeft - dyRight) + (fleft - 0.5) * (dyRight + dyLeft - 2 * (yRight - yLeft)));
        }
        left = right - maxDepth;
        farRight = result + maxDepth;
        // Each weight is sin(pi d)/(pi d) times a raised-cosine window that reaches zero one step
        // past the outermost sample. Stepping d by 1 shifts the sine by pi, so only its sign
        // changes, which is why window is negated each pass instead of recomputed.
        sincAngle = Math.PI * (x - result);
        window = 0.5 * Math.Sin(sincAngle);
        windowAngle = sincAngle / (x - left + 1);
        windowAngleIncrement = Math.PI / (x - left + 1);

        // The left side runs from result down to left as the distance grows; the loop after it
        // mirrors this from right up to farRight.
        for (i = result; i >= left; i --) {
            double value = window / sincAngle * (1 + Math.Cos(windowAngle));
            yInt += y [i] * value;
            sincAngle += Math.PI;
            windowAngle += windowAngleIncrement;
            window = - window;
        }
        sincAngle = Math.PI * (right - x);
        window = 0.5 * Math.Sin(sincAngle);
        windowAngle = sincAngle / (farRight - x + 1);
        windowAngleIncrement = Math.PI / (farRight - x + 1);

        for (i = right; i <= farRight; i ++) {
            double value = window / sincAngle * (1 + Math.Cos(windowAngle));
            yInt += y [i] * value;
            sincAngle += Math.PI;
            windowAngle += windowAngleIncrement;
            window = - window;
        }
        return yInt;
    }

    public Sound Resample(double samplingFrequency, int precision){
        double factor = samplingFrequency/sampleRate;
        
        // numberOrig is how many output samples get values: going from 16000 Hz to 8000 Hz, 1000
        // samples give 500.
        int numberOrig = (int)Math.Floor(numOfSamples * factor);
        // The result's rate is truncated to an integer and its count derived from the unchanged
        // duration; the loop below fills samples only when precision exceeds 1.
        Sound result = new Sound((double)(int)samplingFrequency ,duration);

        if(precision > 1){
            double parameter = 1.0/samplingFrequency ;
            double origParameter = 1.0/sampleRate;

            for(int i=1;i<=numberOrig;i++){
                double t = (i-1)*parameter;
                // Output sample i sits at time (i-1)/samplingFrequency, mapped back to a 1-based
                // source index; from 16000 to 8000 Hz, i = 3 gives 0.00025 s and a source index of
                // about 5.
                double origIndex = t/origParameter +1 ;
                result.x[i] = SincInterpolation(x,numOfSamples, origIndex, precision);
            }
        }

        return result;
    }


}
}
