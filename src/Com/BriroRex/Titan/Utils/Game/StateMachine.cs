/*
 * MonoBehaviour base that calls the _doAction delegate each Update, so subclasses change behaviour
 * by reassigning it. Awake starts both delegates on the empty DoActionVoid.
 */
using UnityEngine;
using System;

namespace Com.BriroRex.Titan.Utils.Game
{
    public class StateMachine : MonoBehaviour
    {
        #region ATTRIBUTES
        protected Action _doAction;
        protected Action _doFixedAction;

        #endregion

        #region METHODS

        #region METHODS_PROTECTED

        /// <summary>
        /// Overrides must call this base; otherwise _doAction stays null and Update throws a
        /// NullReferenceException.
        /// </summary>
        protected virtual void Awake()
        {
            SetModeVoid();
        }

        protected virtual void Update()
        {
            _doAction();
        }

        #endregion
        #region METHODS_PUBLIC
        public virtual void SetModeVoid()
        {
            _doAction = DoActionVoid;
            _doFixedAction = DoActionVoid;
        }

        #endregion

        #region METHODS_PRIVATE
        protected void DoActionVoid()
        {
            // Do nothing :D
        }
        #endregion

        #region GETTER / SETTER


        #endregion

        #region DEBUG


        #endregion
        #endregion
    }
}
