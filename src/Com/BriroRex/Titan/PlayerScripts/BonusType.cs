namespace Com.BriroRex.Titan.PlayerScripts
{
    /// <summary>
    /// Standard stands show their target's sprite; the others index the stand type sprites from
    /// GlobalBonus on (value - 1). None is an empty stand.
    /// </summary>
    public enum BonusType
    {
        Standard = 0,
        GlobalBonus,
        Swap,
        Void,
        Gold,
        None
    }
}
