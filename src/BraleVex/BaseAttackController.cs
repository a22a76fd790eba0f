/*
 * Default attack controller. It applies the hit to the plan's target, shows a hit effect at the
 * target's touch-rect centre, and plays the damaged sound. A missing melee prefab falls back to a
 * bullet-hit effect half the time; a missing ranged prefab shows nothing. A null plan does
 * nothing.
 */
using UnityEngine;
using ralderix;
namespace BraleVex 
{
public class BaseAttackController : AttackController
{
    public InGameFx meleeHitFx;
	public InGameFx rangeHitFx;

    public override void releaseDamage(AttackInfo pInfo, AttackTactics pAttackTactics)
    {
        if (pAttackTactics != null)
        {
            AttackData weapon = pAttackTactics.weapon;
            GameCharacterController target = pAttackTactics.target;
            target.getHit(pInfo);
            showHitFx(weapon.isMelee(), target);
            SoundManager.instance.PlayCharacterDamagedSFX(pInfo);
        }
    }

    #region hit fx
    private void showHitFx(bool pMelee, GameCharacterController pTarget)
    {
        InGameFx prefab = pMelee ? meleeHitFx : rangeHitFx;
        InGameFx showFx = null;
        if (prefab)
        {
            showFx = InGameFxManager.getInstance().obtainFx<InGameFx>(prefab);
        }
        else if (pMelee && MathUtils.randomBoolean())
        {
            showFx = InGameFxManager.getInstance().obtainFx<FxA1BulletHit>();
        }
        if (showFx != null)
            showFx.startFx(getHitPosition(pTarget, showFx, pMelee), pTarget.getCurrentZOrder(), 0.5f);
    }
    protected virtual Vector3 getHitPosition(GameCharacterController pTarget, InGameFx pHitFx, bool pMelee)
    {
        return pTarget.getTouchRect().center;
    }
    #endregion
}	
}
