/*
 * Holds a start value and its text as two public fields.
 */
namespace Phonetic
{
    class Segments
    {
        public double start;
        public string text;

        public Segments(double start, string text)
        {
            this.start = start;
            this.text = text;
        }
    }
}
