namespace Com.BriroRex.Titan.PlayerScripts
{
    /// <summary>
    /// Attack and Defense index the card type sprites; None marks an empty slot and Nothing a slot
    /// that awaits no card.
    /// </summary>
    public enum ActionCardType
    {
        Attack,
        Defense,
        None,
        Nothing
    }
}
