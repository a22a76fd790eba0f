/*
 * Base for passive skills: activation does nothing and returns 0, cast events are ignored, and
 * hasTarget reports false. The skill animation name comes from anim config entry 8.
 */
using UnityEngine;
namespace BraleVex 
{
public abstract class BasePassiveSkillBehavior : SkillBehavior
{
    protected Vector2 getSkillRange()
    {
        return Vector2.zero;
    }

    protected override float onSkillActived()
    {
        return 0;
    }

    protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
    {
    }

    protected override bool hasTarget()
    {
        return false;
    }

    protected virtual string getSkillAnimation()
    {
        return this.getAnimationController().getAnimConfig().get(8);
    }
}
}
