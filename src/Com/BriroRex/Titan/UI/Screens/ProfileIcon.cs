/*
 * UpdateVisibility copies a given x into the local position and pins y to zero; Start does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class ProfileIcon : MonoBehaviour
    {
        private void Start()
        {
            
        }

        private void UpdateVisibility(Vector2 pMainPosition)
        {
            transform.localPosition = new Vector2(pMainPosition.x, 0);
        }
    }
}
