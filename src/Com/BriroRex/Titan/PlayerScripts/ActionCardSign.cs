namespace Com.BriroRex.Titan.PlayerScripts
{
    /// <summary>
    /// The signs index the border and sign sprites; None is a stand that targets no sign.
    /// </summary>
    public enum ActionCardSign
    {
        Star,
        Sun,
        Moon,
        Cloud,
        None
    }
}
