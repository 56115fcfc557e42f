/*
 * Declares a component class with no fields or methods of its own.
 */
using com.cozyhome.Containers;
using com.cozyhome.Timers;
using DG.Tweening;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    #region Attributes
    #endregion

    #region Methods


    #endregion
}
