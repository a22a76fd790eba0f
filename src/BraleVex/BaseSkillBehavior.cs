/*
 * Base for active skills that play a cast animation. getSkillAnimation supplies the animation
 * name, by default anim config entry 8.
 */
using UnityEngine;
namespace BraleVex 
{
public abstract class BaseSkillBehavior : SkillBehavior
{
    protected Vector2 getSkillRange()
    {
        return Vector2.zero;
    }

    /// <summary>
    /// Puts the character into casting and plays the skill animation once at normal speed, routing
    /// its events to onSkillEvent. The character then waits the clip's length, and that duration is
    /// returned.
    /// </summary>
    protected override float onSkillActived()
    {
        GameCharacterController character = getCharacter();
        character.setToCastingSkill();
        AnimationController animationController = getAnimationController();
        string animationName = getSkillAnimation();
        float duration = animationController.getAnimationSecondDuration(animationName);
        character.setSecondsDelayToFinishAnimation(duration);
        animationController.playAnimation(animationName, false, 1.0f, null, 0, this.onSkillEvent);
        return duration;
    }

    protected virtual string getSkillAnimation()
    {
        return this.getAnimationController().getAnimConfig().get(8);
    }
}
}
