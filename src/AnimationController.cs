/*
 * Each Tick reads CharController's state, calls HitGround when the runner goes from air to ground,
 * and picks the animation by priority: idle while awaiting the start, then death, slide, jump,
 * strafe and run. Init must run first, for it finds the runner's Animation; it also clears the
 * last animation, so the first Tick always plays one.
 */
using UnityEngine;

/// <summary>
/// Chooses the runner's animation from CharController's state, and tells it when it lands.
/// </summary>
public class AnimationController : Singleton<AnimationController>
{
    protected AnimationController(){}

    private Animation   playerAnimation;
    private string      currentAnimation;
    private bool        wasInAir;

    public void Init ()
    {
        playerAnimation = Singleton<GameController>.Instance.ReturnPlayerGameObject ().GetComponent<Animation> ();
        currentAnimation = string.Empty;
        wasInAir = false;
    }

    public void Tick ()
    {
        CharController charController = Singleton<CharController>.Instance;
        bool inAir = !charController.isGrounded;
        // A landing ends a pending jump-slide with a slide (see CharController.QuickGround).
        if (wasInAir && !inAir)
            charController.HitGround ();
        wasInAir = inAir;

        string animation = "run";
        if (charController.GetIsAwaitingStart ())
            animation = "idle";
        else if (charController.IsDead ())
            animation = "death";
        else if (charController.IsSliding ())
            animation = "slide";
        else if (inAir)
            animation = "jump";
        else if (charController.IsStrafing ())
            animation = "strafe";

        // Playing only on a change keeps the current animation from restarting every tick.
        if (animation != currentAnimation)
        {
            currentAnimation = animation;
            playerAnimation.Play (animation);
        }
    }
}
