/*
 * Holds the channel count, bits per sample, sample rate, size and duration that describe audio;
 * the full constructor truncates a fractional sample rate to int.
 */
namespace FixYourVowels
{
/// <summary>
/// audio Format class 
/// </summary>

public class AudioFormat{
	public	int     channels;
	public	int     bits;
	public  int     sampleRate;
	public	int		size;
	public	double	duration;


	public AudioFormat( double sampleRate, double duration, int size, int bits, int channels){
		this.channels	= channels;
		this.bits		= bits;
		this.sampleRate	= (int)sampleRate;
		this.size		= size;
		this.duration	= duration;
	}
	public AudioFormat(){
	}
}
}
