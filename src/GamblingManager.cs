/*
 * Tracks escalating reroll prices for the attack, defense and stands categories and shows or hides
 * its own GameObject for the gambling phase. Phase events from both the networked and the FTUE
 * level managers activate it, reset all prices and counters, and hide it again when the phase ends
 * or the ready button is pressed. Player and FTUEPlayer reroll events each bump one category's
 * counter and recompute that category's price via the curve.
 */
using Com.BriroRex.Titan.FTUE;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using UnityEngine;

public class GamblingManager : MonoBehaviour
{
    #region Constants

    private const string REROLL = "Reroll";
    private const string ATTACK = "Attack";
    private const string DEFENSE = "Defense";
    private const string STANDS = "Stands";
    
    #endregion

    #region Fields

    [SerializeField] private AnimationCurve _curve;
    [SerializeField] private int _startPrice = 1;
    [SerializeField] private int _maxPrice = 10;
    [SerializeField] private int _rerollNumberToReachMaxPrice = 10;

    /// <summary>
    /// Static so other code can read current prices without a reference to this component; every
    /// instance writes the same values.
    /// </summary>
    public static int standsRerollPrice, attackRerollPrice, defenseRerollPrice;
    private int _attackRerollCounter, _defenseRerollCounter, _standsRerollCounter;
    
    #endregion

    private void Awake()
    {
        // Activate is subscribed before OnGamblingPhaseStart, so multicast invocation shows the
        // object before the prices are reset.
        NetLevelManager.OnGamblingPhaseStart += Activate;
        NetLevelManager.OnGamblingPhaseEnd += Deactivate;
        NetLevelManager.OnGamblingPhaseStart += OnGamblingPhaseStart;
        ReadyButton.OnReadyButtonPressed += Deactivate;
        
        Player.OnPlayerAttackReroll += OnPlayerAttackReroll;
        Player.OnPlayerDefenseReroll += OnPlayerDefenseReroll;
        Player.OnPlayerStandsReroll += OnPlayerStandsReroll;
        
        FTUELevelManager.OnGamblingPhaseStart += Activate;
        FTUELevelManager.OnGamblingPhaseStart += OnGamblingPhaseStart;
        FTUELevelManager.OnGamblingPhaseEnd += Deactivate;
        
        FTUEPlayer.OnPlayerAttackReroll += OnPlayerAttackReroll;
        FTUEPlayer.OnPlayerDefenseReroll += OnPlayerDefenseReroll;
        FTUEPlayer.OnPlayerStandsReroll += OnPlayerStandsReroll;
        
        //Init
        standsRerollPrice = attackRerollPrice = defenseRerollPrice = _startPrice;
        // Hidden right after subscribing; the static events still hold delegates to this
        // component, so Activate can show it again later.
        Deactivate();
    }

    private void Deactivate() => gameObject.SetActive(false);
    
    private void Activate() => gameObject.SetActive(true);
    
    /// <summary>
    /// With start 1, max 10, ten rerolls to max, counter 3 gives a curve input of 0.3; if the curve
    /// returns 0.25, that becomes 2.5, which rounds up to 3, for a price of 4.
    /// </summary>
    private int GetPrice(int pCounter)
    {
        return _startPrice + Mathf.CeilToInt(_curve.Evaluate((float) pCounter / _rerollNumberToReachMaxPrice) * _maxPrice);
    }
    
    private void OnPlayerStandsReroll()
    {
        _standsRerollCounter++;
        standsRerollPrice = GetPrice(_standsRerollCounter);
    }

    private void OnPlayerAttackReroll()
    {
        _attackRerollCounter++;
        attackRerollPrice = GetPrice(_attackRerollCounter);
    }

    private void OnPlayerDefenseReroll()
    {
        _defenseRerollCounter++;
        defenseRerollPrice = GetPrice(_defenseRerollCounter);
    }

    private void OnGamblingPhaseStart()
    {
        standsRerollPrice = attackRerollPrice = defenseRerollPrice = _startPrice;
        _standsRerollCounter = _attackRerollCounter = _defenseRerollCounter = 0;
    }

    /// <summary>
    /// Unsubscribes every handler added in Awake so the static events drop their references to this
    /// destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        NetLevelManager.OnGamblingPhaseStart -= Activate;
        NetLevelManager.OnGamblingPhaseEnd -= Deactivate;
        NetLevelManager.OnGamblingPhaseStart -= OnGamblingPhaseStart;
        ReadyButton.OnReadyButtonPressed -= Deactivate;
        
        Player.OnPlayerAttackReroll -= OnPlayerAttackReroll;
        Player.OnPlayerDefenseReroll -= OnPlayerDefenseReroll;
        Player.OnPlayerStandsReroll -= OnPlayerStandsReroll;
        
        FTUELevelManager.OnGamblingPhaseStart -= Activate;
        FTUELevelManager.OnGamblingPhaseEnd -= Deactivate;
        FTUELevelManager.OnGamblingPhaseStart -= OnGamblingPhaseStart;
        
        FTUEPlayer.OnPlayerAttackReroll -= OnPlayerAttackReroll;
        FTUEPlayer.OnPlayerDefenseReroll -= OnPlayerDefenseReroll;
        FTUEPlayer.OnPlayerStandsReroll -= OnPlayerStandsReroll;
    }
}
