namespace FixYourVowels
{
    /// <summary>
    /// Whether a WavGraph reacts to the mouse and keys (Graph) or only displays (SkipWavControls).
    /// </summary>
    public enum WavControls { Graph, SkipWavControls }
}
