/*
 * Slows game time and eases it back to normal, running as one persistent instance built on
 * StateMachine. SetModeSlowMo stores its settings and assigns DoSlowMo to _doAction. DoSlowMo
 * advances on unscaled time, so the ramp runs in real seconds however slow the game is. When the
 * duration is over it resets the timer and calls SetModeVoid.
 */
using Com.BriroRex.Titan.Utils.Ease;
using Com.BriroRex.Titan.Utils.Game;
using UnityEngine;

public class TimeManager : StateMachine
{
    public static TimeManager instance;

    /// <summary>
    /// Ramps the time scale from pTimeScale back to 1 over pDuration real seconds, after an
    /// optional real-time delay.
    /// </summary>
    public void SetModeSlowMo(float pTimeScale, float pDuration, float pDelay = 0f)
    {
        _startTimeScale = pTimeScale;
        _duration = pDuration;
        _timer = 0;
        if (pDelay > 0f)
        {
            _delayDuration = pDelay;
            _doDelay = true;
        }
        else
        {
            Time.timeScale = _startTimeScale;
            _doDelay = false;
        }
        _doAction = DoSlowMo;
    }

    private float _timer;
    private float _duration;
    private bool _doDelay;
    private float _delayDuration;
    private float _startTimeScale = 1f;

    protected override void Awake()
    {
        base.Awake();
        if (instance != null)
        {
            Destroy(gameObject);
            Debug.LogWarning("TimeManager already exist");
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void DoSlowMo()
    {
        _timer += Time.unscaledDeltaTime;
        if (_doDelay == false)
        {
            // Lerp clamps its factor, so the scale starts at _startTimeScale and reaches 1 once
            // _timer passes _duration. fixedDeltaTime follows the scale: a scale of 0.2 gives
            // physics steps of 0.004 seconds.
            Time.timeScale = Mathf.Lerp(_startTimeScale, 1f, EasingTools.EaseInQuint(_timer / _duration));
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
            if (_timer >= _duration)
            {
                _timer = 0;
                SetModeVoid();
            }
        }
        else if (_timer >= _delayDuration)
        {
            _doDelay = false;
            _timer = 0;
            Time.timeScale = _startTimeScale;
        }
    }
}
