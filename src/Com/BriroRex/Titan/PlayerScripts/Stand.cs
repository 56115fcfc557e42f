/*
 * Defines a component with no fields and no behaviour. Adding it only gives a GameObject this
 * type.
 */
using UnityEngine;

namespace Com.BriroRex.Titan.PlayerScripts
{
    public class Stand : MonoBehaviour
    {
        #region Variables

        #endregion

        #region Getters & Setters

        #endregion

        #region Methods Unity
        #endregion

        #region Methods

        #endregion

    }
}
