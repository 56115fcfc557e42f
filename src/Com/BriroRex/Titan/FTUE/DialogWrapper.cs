/*
 * Wraps one dialog part's list so the inspector can edit a list of lists, which Unity does not
 * serialize directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.BriroRex.Titan.FTUE
{
[System.Serializable]
public class DialogWrapper
{
    public List<GameObject> dialogs;
}

}
