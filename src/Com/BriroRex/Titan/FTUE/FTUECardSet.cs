/*
 * Inspector-editable sign and attack for one scripted card. FTUEDeck turns each entry into a card
 * info.
 */
using System;
using Com.BriroRex.Titan.PlayerScripts;
using UnityEngine;

namespace Com.BriroRex.Titan.FTUE
{
[System.Serializable]
public class FTUECardSet
{
    [SerializeField] public ActionCardSign sign;
    [SerializeField] public int attack = 1;
}
}
