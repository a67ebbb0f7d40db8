/*
 * Computes a frame-by-frame intensity curve in dB from a Sound's samples and picks out its
 * prominent peaks. GetIntensityTier must run first: it sets the step and window sizes and fills
 * the intensity array that the other methods read. Each frame is the Kaiser-weighted mean square
 * of its window, divided by a fixed constant and converted with 10·log10. CreateIntensityContour
 * and ToSound turn the frames back into a Sound, the GetMaximums overloads choose peaks, and
 * CleanMaximums filters those peaks with a zero-crossing test on another Sound. Every array here
 * leaves index 0 unused.
 */
using System;
using System.Collections;

namespace FixYourVowels
{
    class Intensity
    {
        public int stepSamples; // In samples
        double samplesPerSecond;
        double[] x;
        public double[] window;
        public double[] intensity;
        public double[] envelope;
        public int winNumOfSamples;

        public int numOfFrames;
        public double timeStep;
        public double winLength;
        double duration;

        /// <summary>
        /// These lists hold all strict local maxima and minima of the frames, filled as a side
        /// effect of GetMaximums(threshold, extraLength).
        /// </summary>
        public  SampleValue[] maxList;
        public SampleValue[] minList;

        public Intensity(Sound snd)
        {
            samplesPerSecond = snd.sampleRate;
            x = snd.x;
            duration = snd.duration;
        }

        public double BesselMod_i0(double x)
        {
            // Evaluates the 0th order modified Bessel function of the first kind.
            double ax, y;
            // Uses two polynomial approximations: a series in (x/3.75)² below |x| = 3.75, and a
            // form scaled by e^|x|/√|x| above it.
            if ((ax = Math.Abs(x)) < 3.75)
            {
                y = x / 3.75;
                y *= y;
                return 1.0 + y * (3.5156229 + y * (3.0899424 + y * (1.2067492 + y * (0.2659732 + y * (0.0360768 + y * 0.0045813)))));
            }
            else
            {
                y = 3.75 / ax;
                return (Math.Exp(ax) / Math.Sqrt(ax)) * (0.39894228 + y * (0.01328592 + y * (0.00225319 + y * (-0.00157565 + y * (0.00916281 + y * (-0.02057706 + y * (0.02635537 + y * (-0.01647633 + y * 0.00392377))))))));
            }
        }

        /// <summary>
        /// Scales a 1-based array in place and returns that same array. N = Length-1 samples are
        /// centred at (N+1)/2, and each is multiplied by I0(beta·√(1-d²))/I0(beta), where d =
        /// 2(i-centre)/N. For N = 4, i = 1 gives d = -0.75 and 1-d² = 0.4375, so the end samples
        /// stay above zero, and an odd N gives exactly 1 at the middle sample.
        /// </summary>
        public double[] MultiplyKaiserWindow(double[] x, double beta)
        {
            double winM = x.Length - 1;
            double xi = 0.5 * (winM + 1.0);
            double bes_i0_beta = BesselMod_i0(beta);

            for (int i = 1; i <= winM; i++)
            {
                double denom = 2.0 * (i - xi) / winM;
                double arg = 1.0 - denom * denom;
                // Keeps Math.Sqrt from getting a negative argument.
                if (arg <= 0)
                {
                    arg = 0;
                }
                x[i] *= BesselMod_i0(beta * Math.Sqrt(arg)) / bes_i0_beta;
            }

            return x;
        }

        /// <summary>
        /// Index 0 stays 0, so there are length+1 elements with the values at 1..length.
        /// </summary>
        public double[] FillArray(int length, double value)
        {
            double[] x = new double[length + 1];

            for (int i = 1; i <= length; i++)
            {
                x[i] = value;
            }

            return x;
        }

        public double[] GetKaiserWindow(int winLength, double beta)
        {
            double[] res = MultiplyKaiserWindow(FillArray(winLength, 1.0), beta);
            return res;
        }

        /// <summary>
        /// Starts at 1 to match the 1-based arrays.
        /// </summary>
        public double GetSum(double[] x)
        {
            double sum = 0;

            for (int i = 1; i < x.Length; i++)
            {
                sum += x[i];
            }

            return sum;
        }

        /// <summary>
        /// When minPitch is 0 it becomes 100, and when time_Step is 0 the step is 0.8/minPitch; the
        /// window is 6.4/minPitch, eight steps long. At 44100 Hz that is (int)352.8 = 352 samples
        /// per step and (int)2822.4 = 2822 per window. The sound must hold at least one whole
        /// window, and the step must come to at least one sample, since the first frame is read
        /// before any bound check and stepSamples is used as a divisor.
        /// </summary>
        public void GetIntensityTier(int minPitch, double time_Step, bool removeDCOffset)
        {
            if (minPitch == 0) minPitch = 100;
            int numOfSamples = x.Length - 1;

            if (time_Step == 0) timeStep = 0.8 / minPitch;
            else timeStep = time_Step;
            winLength = 6.4 / minPitch;
            stepSamples = ((int)(timeStep * 1.0 * samplesPerSecond));
            winNumOfSamples = (int)(winLength * samplesPerSecond);
            // Only an upper bound: the loop stops once a window would pass the last sample, and
            // the array is then shrunk.
            numOfFrames = (int)(numOfSamples / stepSamples) + 1;
            window = GetKaiserWindow(winNumOfSamples, 20);
            // Sum window
            double sum = GetSum(window);
            int sample = 1;
            int startSample = sample;
            int endSample = startSample + winNumOfSamples - 1;
            double mean = 0.0;
            intensity = new double[numOfFrames + 1];

            int iFrame = 1;
            for (; iFrame <= numOfFrames; iFrame++)
            {
                double value;

                // With removeDCOffset, the window's plain mean is subtracted from each sample
                // before squaring.
                if (removeDCOffset)
                {
                    value = 0.0;
                    for (long i = startSample; i <= endSample; i++)
                    {                         //  Calculate mean.
                        value += x[i];
                    }
                    mean = value / winNumOfSamples;
                }
                value = 0.0;
                for (int i = startSample; i <= endSample; i++)
                {
                    double val;
                    if (removeDCOffset)
                    {
                        val = x[i] - mean;
                    }
                    else
                    {
                        val = x[i];
                    }
                    value += val * val * window[i - startSample + 1];
                }
                // Dividing by the window sum gives a weighted mean square. A zero value skips the
                // scaling, and Log10(0) then yields negative infinity.
                value /= sum;
                if (value != 0)
                {
                    value /= 4e-10;
                }
                intensity[iFrame] = 10 * Math.Log10(value);     
                startSample += stepSamples;
                endSample += stepSamples;
                // Tested after the frame is stored, so the last frame kept is the last one whose
                // window fits entirely.
                if (endSample > numOfSamples) break;
            }
            // Trims the array to the frames actually computed. numOfFrames then holds the last
            // frame index.
            Array.Resize(ref intensity, iFrame + 1);
            numOfFrames = iFrame;
        }

        /// <summary>
        /// Divides each dB value by 100, wraps the frames in a Sound with the original duration,
        /// and resamples through Sound.Resample at 44100 Hz with precision 50. The overload below
        /// takes the rate and precision as arguments.
        /// </summary>
        public Sound ToSound()
        {
            double[] data = new double[intensity.Length];
            for (int i = 1; i < intensity.Length; i++)
            {
                data[i] = intensity[i] / 100;
            }

            Sound snd = new Sound(data, duration);
            return snd.Resample(44100, 50);
        }

        public Sound ToSound(double sampleRate, int precision)
        {
            double[] data = new double[intensity.Length];
            for (int i = 1; i < intensity.Length; i++)
            {
                data[i] = intensity[i] / 100;
            }

            Sound snd = new Sound(data, duration);
            return snd.Resample(sampleRate, precision);
        }

        /// <summary>
        /// Builds a step function with one value per sample of x. Samples 0..winNumOfSamples/2 are
        /// 0, then each frame's intensity/100 is held for stepSamples samples, and once the frames
        /// run out the last value is held to the end. With a 2822-sample window, frame 1 starts at
        /// sample 1412, just after its centre at 1411.
        /// </summary>
        public Sound CreateIntensityContour()
        {
            int halfWindowSamples = winNumOfSamples / 2;
            envelope = new double[x.Length];

            int nextTime = stepSamples * 2;

            // Frame 1 starts at the first sample after the zero run.
            double onevalue = (((intensity[1] / 100)));
            int ef = 1;
            int firstSample = 0;
            for (; firstSample <= halfWindowSamples; firstSample++)
            {
                envelope[firstSample] = 0D;
            }

            // A sample takes the value before the step is tested, so the next frame starts two
            // samples after nextTime: frame 1 holds stepSamples samples.
            nextTime = firstSample + stepSamples - 2;
            for (int i = firstSample; i < x.Length; i++)
            {

                envelope[i] = onevalue;
                if (i <= (nextTime))
                {
                }
                else
                {
                    nextTime += stepSamples;
                    ef += 1;
                    if (ef < intensity.Length)
                    {
                        onevalue = (((intensity[ef] / 100)));
                    }
                }
            }

            Sound soundInt = new Sound(envelope, samplesPerSecond, 0);
            return soundInt;
        }

        /// <summary>
        /// Keeps the extremes from soundInt.GetExtremes whose index lies strictly inside a margin
        /// at each end, preserving their order. The margin is extraLength seconds at soundInt's
        /// rate, or stepSamples samples when extraLength is 0.
        /// </summary>
        public SampleValue[] GetMaximums(Sound soundInt, double threshold, double extraLength)
        {
            SampleValue[] extrList = soundInt.GetExtremes(threshold);

            SampleValue[] subList = new SampleValue[extrList.Length];

            int extraFrames;
            if (extraLength == 0)
                extraFrames = stepSamples;
            else
                extraFrames = (int)(extraLength * soundInt.sampleRate);

            int trimHigher = soundInt.numOfSamples - extraFrames;
            int trimLower = extraFrames;
            int start = 0;

            for (int i = 0; i < extrList.Length; i++)
            {
                if (extrList[i].index > trimLower & extrList[i].index < trimHigher)
                {
                    subList[start++] = extrList[i];
                }
            }
            Array.Resize(ref subList, start);
            return subList;
        }

        /// <summary>
        /// Walks frames 2..Length-2 and tracks the latest strict peak. At the next strict dip, the
        /// peak is kept only if the dip is more than threshold below it, and tracking resets either
        /// way. A peak with no later dip is kept without the test. For example, frames
        /// 60,70,65,72,50 with threshold 10: 70 is dropped because 65 is not below 60, and 72 is
        /// kept at the end. Each kept time is the frame centre minus extraLength.
        /// </summary>
        public SampleValue[] GetMaximums(double threshold, double extraLength)
        {
            ArrayList local_maxima = new ArrayList();
            ArrayList mins = new ArrayList();
            ArrayList maxs = new ArrayList();

            bool hasTracked = false;
            double localMaximaTracker = 0;
            int localMaximaTrackerIndex = 0;

            for (int i = 2; i < intensity.Length - 1; i++)
            {
                if (intensity[i - 1] < intensity[i] & intensity[i] > intensity[i + 1])
                {
                    maxs.Add(new SampleValue(i, intensity[i]));
                    hasTracked = true;
                    localMaximaTracker = intensity[i];
                    localMaximaTrackerIndex = i;

                }

                if (intensity[i - 1] > intensity[i] & intensity[i] < intensity[i + 1])
                {
                    mins.Add(new SampleValue(i, intensity[i]));
                    if (hasTracked)
                    {
                        if (intensity[i] < localMaximaTracker - threshold)
                        {
                            local_maxima.Add(new SampleValue(localMaximaTrackerIndex, localMaximaTracker, GetTimeFromFrame(localMaximaTrackerIndex) - extraLength));
                        }
                        hasTracked = false;
                    }
                }

            }

            if (hasTracked)
            {
                local_maxima.Add(new SampleValue(localMaximaTrackerIndex, localMaximaTracker, GetTimeFromFrame(localMaximaTrackerIndex) - extraLength));
            }

            maxList = (SampleValue[])maxs.ToArray(typeof(SampleValue));
            minList = (SampleValue[])mins.ToArray(typeof(SampleValue));


            return (SampleValue[])local_maxima.ToArray(typeof(SampleValue));
        }

        /// <summary>
        /// Keeps maxima whose ±15 ms span, clipped to 0 and duration, passes s.CalcZeroCrossings,
        /// in their original order. Returns null rather than an empty array when none pass.
        /// </summary>
        public SampleValue[] CleanMaximums(SampleValue[] maximums, Sound s)
        {
            ArrayList goodmaxs = new ArrayList();

            for (int i = 0; i < maximums.Length; i++)
            {
                double start = 0;
                double end = 0;
                double theTime = maximums[i].time;
                int index = maximums[i].index;

                start = theTime - 0.015;
                if (start < 0) start = 0;

                end = theTime + 0.015;
                if (end > duration) end = duration;


                if (s.CalcZeroCrossings(start, end))
                {
                    goodmaxs.Add(maximums[i]);
                }
            }

            if (goodmaxs.Count == 0)
            {
                return null;
            }

            return (SampleValue[])goodmaxs.ToArray(typeof(SampleValue));
        }

        /// <summary>
        /// Covers frames 1..numOfFrames. With no frames it returns double.MinValue, and GetMin
        /// returns double.MaxValue.
        /// </summary>
        public double GetMax()
        {
            double ret = double.MinValue;
            for (int i = 1; i <= numOfFrames; i++)
            {
                if (intensity[i] > ret)
                {
                    ret = intensity[i];
                }
            }
            return ret;
        }

        public int GetMaxSample()
        {
            return (GetSampleFromFrame(GetMaxFrame()));
        }
        /// <summary>
        /// Uses strict &gt;, so the earliest of tied frames wins. Returns -1 when there are no
        /// frames.
        /// </summary>
        public int GetMaxFrame()
        {
            double ret = double.MinValue;
            int maxF = -1;

            for (int i = 1; i <= numOfFrames; i++)
            {
                if (intensity[i] > ret)
                {
                    ret = intensity[i];
                    maxF = i;
                }
            }
            return maxF;
        }
        public double GetMin()
        {
            double ret = double.MaxValue;
            for (int i = 1; i <= numOfFrames; i++)
            {
                if (intensity[i] < ret)
                {
                    ret = intensity[i];
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the centre sample of a frame. With a 2822-sample window and a 352-sample step,
        /// frame 3 gives 1411 + 704 = 2115, which GetTimeFromFrame turns into about 0.048 s at
        /// 44100 Hz.
        /// </summary>
        public int GetSampleFromFrame(int frame)
        {
            return (winNumOfSamples / 2 + (frame - 1) * stepSamples);
        }

        public double GetTimeFromFrame(int frame)
        {
            return GetSampleFromFrame(frame) / samplesPerSecond;
        }
    }
}
