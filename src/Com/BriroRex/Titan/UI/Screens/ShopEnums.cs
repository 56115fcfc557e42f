namespace Com.BriroRex.Titan.UI.Screens
{
    /// <summary>The money a MoneyDisplay shows and its buy button asks the shop for.</summary>
    public enum MoneyType
    {
        Coins,
        Gems
    }

    /// <summary>What a shop item's price is paid in.</summary>
    public enum Currency
    {
        Euro,
        Coins,
        Gems
    }

    /// <summary>The in-game money a shop money item gives.</summary>
    public enum GameCurrency
    {
        Coins,
        Gems
    }

    public enum SectionType
    {
        None,
        Money,
        Stands
    }
}
