/*
 * Two ways a bonus can combine: by addition or multiplication.
 */
namespace Com.BriroRex.Titan.PlayerScripts
{
    public enum BonusOperator
    {
        Addition,
        Multiplication
    }
}
