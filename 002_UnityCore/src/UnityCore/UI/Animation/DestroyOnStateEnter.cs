using UnityEngine;

namespace UnityCore.UI.Animation
{
    // This is useful in cases where the Animator is used to play an animation
    // once (disabling at the end), and then never used again. Destroying the
    // Animator doesn't prevent the enabling of its GameObject, but removes
    // the coupling to Animator as a whole, preventing the further playing of
    // animations.
    public class DestroyOnStateEnter : StateMachineBehaviour
    {
        public override void OnStateEnter(
            Animator animator,
            AnimatorStateInfo stateInfo,
            int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // Only the Animator component is removed, not its GameObject. Destroy takes effect
            // after the current frame, so the entered state still gets this frame.
            Destroy(animator);
        }
    }
}
