/*
 * Shows a currency amount in a label. The buy button raises the static OnBuyClicked event with
 * this display's MoneyType and plays the shop sound. Setting Value refreshes the label at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class MoneyDisplay : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every MoneyDisplay and outlives any one instance; subscribers
        /// such as Shop remove themselves in OnDestroy.
        /// </summary>
        public static UnityEvent<MoneyType> OnBuyClicked = new UnityEvent<MoneyType>();

        [SerializeField]
        private MoneyType _MoneyType;

        [SerializeField]
        private int _Value;

        public int Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                UpdateQuantityLabel();
            }
        }

        [SerializeField]
        [Space]
        private Button _BuyButton;

        [SerializeField]
        private TextMeshProUGUI _QuantityLabel;

        private void Start()
        {
            _BuyButton.onClick.AddListener(
                () =>
                {
                    OnBuyClicked.Invoke(_MoneyType);
                    AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.BuyShop,1f,1f,0.05f,false);
                });
            UpdateQuantityLabel();
        }

        private void UpdateQuantityLabel()
        {
            // D4 pads to at least four digits: 42 shows as 0042, 12345 stays 12345, and -7 shows
            // as -0007.
            _QuantityLabel.text = _Value.ToString("D4");
        }

        private void OnDestroy()
        {
            _BuyButton.onClick.RemoveAllListeners();
        }
    }
}
