/*
 * Opens the VIP pass screen through UIManager when the button is clicked. On destroy it removes
 * every listener on that button.
 */
using Com.BriroRex.Titan.UI;
using UnityEngine;
using UnityEngine.UI;

public class VIPPassBtn : MonoBehaviour
{
    [SerializeField] private Button _Button;

    void Start()
    {
        _Button.onClick.AddListener(() =>
        {
            UIManager.LoadScreen(UIManager.Instance.UIPrefabs.VIPPassScreen);
        });
    }

    void OnDestroy()
    {
        _Button.onClick.RemoveAllListeners();
    }
}
