/*
 * Computes a card's power after a stand bonus, either by adding a flat value or by multiplying and
 * rounding up.
 */
using UnityEngine;

namespace Com.BriroRex.Titan.PlayerScripts
{
public static class StandEffect
{
        public static int AddPower(int pPower, int pBonus)
        {
            return pPower + pBonus;
        }

        public static int MultiplyPower(int pPower, float pBonus)
        {
            // The result is rounded up. For example, 5 × 1.5 = 7.5 gives 8, and 3 × 0.5 = 1.5
            // gives 2.
            return Mathf.CeilToInt(pPower * pBonus);
        }
        
}
}
