/*
 * Animates a ready button in and out in response to static phase and player events from both the
 * networked and the tutorial level managers. It raises its own static OnReadyButtonPressed event
 * on a click and at the end of a networked phase, so a phase end counts as a press. A click also
 * plays the button sound and hides the button. Every subscription made in Awake is undone in
 * OnDestroy.
 */
using System;
using Com.BriroRex.Titan.FTUE;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class ReadyButton : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    [SerializeField] private Button _button;

    private const string TRIGGER_IN = "In";
    private const string TRIGGER_OUT = "Out";

    public static event Action OnReadyButtonPressed;

    private void Awake()
    {
        NetLevelManager.OnGamblingPhaseStart += Activate;
        NetLevelManager.OnGamblingPhaseEnd += Deactivate;
        NetLevelManager.OnReflexionPhaseEnd += Deactivate;
        NetLevelManager.OnActionPhaseStart += Deactivate;

        Player.OnPlayerPlacedAllCards += Activate;
        Player.OnPlayerPickedCard += Deactivate;

        FTUELevelManager.OnGamblingPhaseStart += Activate;
        FTUELevelManager.OnGamblingPhaseEnd += Deactivate;
        FTUELevelManager.OnReflexionPhaseStart += Activate;
        FTUELevelManager.OnReflexionPhaseEnd += Deactivate;
        
        NetLevelManager.OnPhaseEnd += OnPhaseEnd;
    }

    public void OnPhaseEnd()
    {
        OnReadyButtonPressed?.Invoke();
    }

    public void OnClick()
    {
        OnReadyButtonPressed?.Invoke();
        AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClicButton);
        Deactivate();
    }

    /// <summary>
    /// Animator triggers stay set until they are used, so the opposite trigger is reset first. This
    /// stops a pending Out from firing right after In.
    /// </summary>
    private void Activate()
    {
        _animator.ResetTrigger(TRIGGER_OUT);
        _animator.SetTrigger(TRIGGER_IN);
    }

    private void Deactivate()
    {
        _animator.ResetTrigger(TRIGGER_IN);
        _animator.SetTrigger(TRIGGER_OUT);
    }

    private void OnDestroy()
    {
        NetLevelManager.OnGamblingPhaseStart -= Activate;
        NetLevelManager.OnGamblingPhaseEnd -= Deactivate;
        NetLevelManager.OnReflexionPhaseEnd -= Deactivate;
        NetLevelManager.OnActionPhaseStart -= Deactivate;

        Player.OnPlayerPlacedAllCards -= Activate;
        Player.OnPlayerPickedCard -= Deactivate;

        FTUELevelManager.OnGamblingPhaseStart -= Activate;
        FTUELevelManager.OnGamblingPhaseEnd -= Deactivate;
        FTUELevelManager.OnReflexionPhaseStart -= Activate;
        FTUELevelManager.OnReflexionPhaseEnd -= Deactivate;
        
        NetLevelManager.OnPhaseEnd -= OnPhaseEnd;
        
        // Clears every subscriber of the static event, not just this object's, so other listeners
        // are dropped too when the button is destroyed.
        OnReadyButtonPressed = null;
    }
}
