/*
 * Shows the reroll price for its card's action type on a TextMeshPro label, and tells the card to
 * reroll its stats when the object is clicked.
 */
using Com.BriroRex.Titan.PlayerScripts;
using TMPro;
using UnityEngine;

namespace Com.BriroRex.PlayerScripts
{
    public class RerollCardButton : MonoBehaviour
    {

        [SerializeField] private Card _card;

        [SerializeField] private TextMeshPro _textPrice;

        void Start()
        {
            // Attack cards show the attack reroll price; every other card type shows the defense
            // price.
            _textPrice.text = (_card.cardInfo.actionCardType == ActionCardType.Attack ? GamblingManager.attackRerollPrice : GamblingManager.defenseRerollPrice).ToString();
        }

        void OnEnable()
        {
            // Recomputes the label on every enable, so a price that changed while the button was
            // hidden shows when it reappears.
            _textPrice.text = (_card.cardInfo.actionCardType == ActionCardType.Attack ? GamblingManager.attackRerollPrice : GamblingManager.defenseRerollPrice).ToString();
        }

        void OnMouseDown()
        {
            _card.RerollStats();
        }

    }
}
