/*
 * Serializable card group data: a sign, a quantity and an attack value defaulting to 1.
 */
using Unity.Netcode;
using UnityEngine;


namespace Com.BriroRex.Titan.PlayerScripts
{
    [System.Serializable]
    public class CardSet
    {
        [SerializeField] public ActionCardSign type;
        [SerializeField] public int qty;
        [SerializeField] public int attack = 1;
    }
    
}
