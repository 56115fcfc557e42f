/*
 * Fills two text labels once at start: the quantity followed by the item name, for example "500
 * Credits", and the price followed by the currency sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyItem : MonoBehaviour
{
    private const string CURRENCY = "€";
    [Header("Item settings")]
    [SerializeField] private string _ItemName = "Credits";
    [SerializeField] private float _Quantity;
    [SerializeField] private float _Price;
    [Space]
    [SerializeField]private Text _QuantityText;
    [SerializeField]private Text _PriceText;

    // Start is called before the first frame update
    void Start()
    {
        _QuantityText.text = _Quantity.ToString() + " " + _ItemName;
        _PriceText.text = _Price.ToString() + " " + CURRENCY;
    }
}
