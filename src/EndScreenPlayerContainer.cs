/*
 * Shows the selected player name from the save data and counts a score up from zero on screen, one
 * unit per delay, with the total time capped.
 */
using System.Collections;
using System.Collections.Generic;
using Com.BriroRex.Titan.Save;
using TMPro;
using UnityEngine;

public class EndScreenPlayerContainer : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _playerName;
    [SerializeField] TextMeshProUGUI _counterText;
    [SerializeField] float _counterDelayPerUnit = 1f;
    [SerializeField] float _maxDuration = 5f;
    int _counter = 0;

    private void Awake()
    {
        _playerName.text = SaveManager.Instance.SelectName;
    }

    /// <summary>
    /// Returns how long the count will take. Example: with a delay of 1 and a cap of 5, a score of
    /// 20 gives 20 &gt; 5, so this returns 5 and shrinks the delay to 0.25 for this call and later
    /// ones. A score of 3 returns 3. A score of 0 returns 0, and the count ends at once. The count
    /// resumes from _counter, which is never reset.
    /// </summary>
    public float StartCounter(int pScore)
    {
        float lResult = pScore * _counterDelayPerUnit;
        if(pScore * _counterDelayPerUnit > _maxDuration)
        {
            lResult = _maxDuration;
            _counterDelayPerUnit = _maxDuration / pScore;
        }
        StartCoroutine(CounterCoroutine(pScore));
        return lResult;
    }

    IEnumerator CounterCoroutine(int pScore)
    {
        float lCounter = 0f;
        while(_counter != pScore)
        {
            lCounter += Time.deltaTime;
            // Several units in one frame when the delay is shorter than a frame.
            while(lCounter >= _counterDelayPerUnit && _counter != pScore)
            {
                lCounter -= _counterDelayPerUnit;
                _counter ++;
                _counterText.text = _counter.ToString();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
