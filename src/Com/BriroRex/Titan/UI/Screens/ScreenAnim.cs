/*
 * Destroys the Animator's GameObject whenever a state this behaviour is attached to is exited.
 */
using UnityEngine;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class ScreenAnim : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Destroy(animator.gameObject);
        }
    }
}
