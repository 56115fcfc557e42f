/*
 * Declares a component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Com.BriroRex.Titan.UI
{
    public class TasksManager : MonoBehaviour
    {
    }
}
