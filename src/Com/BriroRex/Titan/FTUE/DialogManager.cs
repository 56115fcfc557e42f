/*
 * Shows tutorial dialogs one at a time. The dialogs are grouped into parts, and each part is a
 * list of GameObjects that are switched on and off. Dialog.NextDialog steps within the current
 * part. Several static task events jump to the start of the next part. _dialogPartCounter and
 * _dialogCounter are shared by both paths, and _dialogs always points at the list of the current
 * part. The subscriptions made in Start are removed in OnDestroy.
 */
using Com.BriroRex.Titan.PlayerScripts;
using System.Collections.Generic;
using UnityEngine;

namespace Com.BriroRex.Titan.FTUE
{
    public class DialogManager : MonoBehaviour
    {
        #region Variables
        [SerializeField] float _delayBeforeStart = 0.25f;
        [SerializeField] List<DialogWrapper> _dialogParts;
        private List<GameObject> _dialogs;

        int _dialogPartCounter;
        int _dialogCounter;
        #endregion

        #region Getters & Setters
        #endregion

        #region Methods Unity

        void Start()
        {
            // The subscriptions are made before the first dialog opens, so that dialog can already
            // advance the sequence.
            Dialog.NextDialog += NextDialog;
            StandRerollHandle.TaskCompleted += NextDialogPart;
            Card.TaskCompleted += NextDialogPart;
            FTUEPlayer.StartNextDialogPart += NextDialogPart;
            FTUELevelManager.StartNextDialogPart += NextDialogPart;
            ReadyButton.OnReadyButtonPressed += NextDialogPart;
            StartDialogPart();
        }
        #endregion

        #region Methods

        public void StartDialogPart()
        {
            // At least one part is needed, and its first list must have at least one entry.
            _dialogs = _dialogParts[_dialogPartCounter].dialogs;
            StartDialog();
        }

        public void StartDialog()
        {
            _dialogs[_dialogCounter].SetActive(true);
        }

        public void NextDialogPart()
        {
            // On the last part, further task completions are ignored. For example, with 3 parts
            // and the counter at 2, 3 > 2 returns.
            if (_dialogPartCounter + 1 > _dialogParts.Count - 1)
            {
                return;
            }
            // A dialog of the old part still shown closes, and the new part starts at its first.
            _dialogs[_dialogCounter].SetActive(false);
            _dialogCounter = 0;
            _dialogs = _dialogParts[++_dialogPartCounter].dialogs;
            StartDialog();
            

        }

        public void NextDialog()
        {
            _dialogs[_dialogCounter].SetActive(false);

            // After the last dialog of a part, nothing is shown and the counter is reset. The
            // sequence then waits for a part event.
            if (_dialogCounter + 1 > _dialogs.Count - 1)
            {
                _dialogCounter = 0;
                return;
            }
            // The pre-increment moves to the next dialog and indexes it in one step.
            _dialogs[++_dialogCounter].SetActive(true);
        }

        void OnDestroy()
        {
            // This mirrors the subscriptions in Start. Static events would otherwise keep calling
            // a destroyed manager.
            Dialog.NextDialog -= NextDialog;
            StandRerollHandle.TaskCompleted -= NextDialogPart;
            Card.TaskCompleted -= NextDialogPart;
            FTUEPlayer.StartNextDialogPart -= NextDialogPart;
            FTUELevelManager.StartNextDialogPart -= NextDialogPart;
            ReadyButton.OnReadyButtonPressed -= NextDialogPart;
        }
        #endregion
    }
}
