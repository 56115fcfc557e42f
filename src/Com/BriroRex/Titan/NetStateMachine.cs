/*
 * Networked base class that runs mode delegates chosen by subclasses: _doAction every Update, then
 * _doNetAction followed by _doFixedAction every FixedUpdate. Awake points all three at the empty
 * DoActionVoid, so the loops have something to call before any mode is chosen.
 */
using System;
using Unity.Netcode;
using UnityEngine;

namespace Com.BriroRex.Titan
{
    public class NetStateMachine : NetworkBehaviour
    {
        protected Action _doAction;
        protected Action _doFixedAction;
        protected Action _doNetAction;

        #region METHODS_PROTECTED
        /// <summary>
        /// A subclass that overrides Awake must call this base, or the delegates stay null and the
        /// first Update throws.
        /// </summary>
        protected virtual void Awake()
        {
            SetModeVoid();
        }

        protected virtual void Update()
        {
            _doAction();
        }

        protected virtual void FixedUpdate()
        {
            _doNetAction();
            _doFixedAction();
        }
        #endregion

        #region METHODS_PUBLIC

        public virtual void SetModeVoid()
        {
            _doAction = DoActionVoid;
            _doNetAction = DoActionVoid;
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
    }
}
