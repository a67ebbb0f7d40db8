namespace FixYourVowels
{
    /// <summary>
    /// Only Form1.DrawFormant creates one, and nothing calls that.
    /// </summary>
    internal class Script
    {
    }
}
