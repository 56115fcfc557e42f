namespace Com.BriroRex.Titan.Utils.Analytics
{
    /// <summary>
    /// The Unity Services environment the analytics start under; the name is the environment's name.
    /// </summary>
    public enum Environment
    {
        production,
        development
    }
}
