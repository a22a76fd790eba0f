/*
 * Attack controller for ranged characters: melee weapons hit the target directly and ranged ones
 * fire pooled projectile bullets. init builds one pool per bullet prefab, and releaseDamage takes
 * the default bullet from pool 0. The fireBullet overloads narrow down to one core static method.
 * That method resolves speed and gravity, gets a launch velocity and flight time from
 * LogicGeneral.predictiveAim, and packs the trajectory into a RangeBulletInfo. It then releases
 * the bullet with the action carrying the damage.
 */
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class ProjectileBulletAttackController : AttackController
    {
        public ProjectileBulletController[] bulletPrefabs;
        /// <summary>
        /// Indexed like bulletPrefabs, so bullet index i comes from the pool built for prefab i.
        /// </summary>
        private Pool<ProjectileBulletController>[] mBulletPools;
        public override void init(GameManager pGameManager, AnimationController pAnimationController)
        {
            if (pGameManager == null)
            {
                // With no game manager the pools are never created, and obtainBullet cannot be
                // used.
                return;
            }
            base.init(pGameManager, pAnimationController);
            mBulletPools = new Pool<ProjectileBulletController>[bulletPrefabs.Length];
            for (int i = 0; i < mBulletPools.Length; i++)
            {
                mBulletPools[i] = pGameManager.getPoolsManager().createProjectileBulletPool(bulletPrefabs[i], pGameManager.getPoolsManager().battleView);
            }
        }
        public override void releaseDamage(AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            AttackData weapon = pAttackTactics.weapon;
            GameCharacterController target = pAttackTactics.target;
            // Melee weapons damage the target at once; only ranged weapons spawn a bullet.
            if (weapon.isMelee())
            {
                target.getHit(pInfo, false);
            }
            else
            {
                var bullet = obtainDefaultBullet();
                fireBullet(bullet, target, new RangeBulletDamage(pInfo));
            }
            // The damage sound plays for both melee and ranged hits.
            SoundManager.instance.PlayCharacterDamagedSFX(pInfo);
        }

        public void fireBullet(ProjectileBulletController pBullet, GameCharacterController pTarget, RangeBulletAction pAction, bool pUseSkill = false, bool pCrit = false, float pScale = -1)
        {
            fireBullet(pBullet, getCharacter(), pTarget, pAction, pUseSkill, pCrit, pScale);
        }
        public static void fireBullet(ProjectileBulletController pBullet, GameCharacterController pOwer, Vector3 pTriggerPosition, Vector3 pTargetPosition, Vector2 pTargetVelocity, float pTargetY, GameCharacterController pIntendTarget, RangeBulletAction pBulletAction, bool pUseSkill = false, bool pCrit = false, float pScale = -1, float pBulletSpeed = -1, float pGravity =-1)
        {
            Vector3 velocity = Vector3.zero;
            CharacterData data = pOwer.getAttackController().getData();
          
            // A negative argument means "use the owner's data": skill values when pUseSkill is
            // set, plain attack values otherwise.
            float speed = pBulletSpeed;
            float gravity = pGravity;
            if (speed < 0)
            {
                speed = pUseSkill ? data.getSkillBulletSpeed() : data.getBulletSpeed();
            }
            if(gravity < 0)
            {
                gravity = pUseSkill ? data.getSkillBulletGravity() : data.getBulletGravity();
            }
            // Last fallbacks when the data yields no usable value: speed 21 and gravity 30.
            if (speed <= 0) speed = 21f;
            if (gravity < 0) gravity = 30f;
            // predictiveAim fills this through an out parameter, so the 2 is replaced.
            float totalTime = 2;
            LogicGeneral.predictiveAim(pTriggerPosition, speed, pTargetPosition, pTargetVelocity, gravity,out velocity, out totalTime, pScale);
            Vector3 tP1 = pTriggerPosition;
            Vector3 tP2 = pTargetPosition;
            // Sorted by the target's ground y, so the bullet layers with the characters around the
            // spot it aims at.
            pBullet.setSortingOrder(ZOrderController.calcZOrder(pTargetY));

            // roadHitY is the target's ground line; dz is the negated height of the aim point
            // above it; tanA is the slope from launch to aim point, e.g. (0,1) to (4,3) gives 0.5.
            var info = new RangeBulletInfo()
            {
                startPosition = (pTriggerPosition),
                velocity = (velocity),
                gravity = (gravity),
                moveTime = (totalTime),
                roadHitY = (pTargetY),
                dz = (-(pTargetPosition.y - pTargetY)),
                tanA = ((tP2.y - tP1.y) / (tP2.x - tP1.x))
            };
            var attInfo = pBulletAction.attackInfo;
            if(attInfo != null)
            {
                // Flags are OR-ed, so a crit or skill flag already on the attack info is never
                // cleared here.
                attInfo.crit = attInfo.crit || pCrit;
                attInfo.fromSkill = attInfo.fromSkill || pUseSkill;
            }
            pBullet.release(pOwer, info, pIntendTarget, pBulletAction);
        }

        /// <summary>
        /// Use standard gravity and speed
        /// - Gravity: depends on skill or default attack
        /// - Speed: depends on skill or default attack
        /// </summary>
        /// <param name="pBullet"></param>
        /// <param name="pOwer"></param>
        /// <param name="pTargetPosition"></param>
        /// <param name="pTargetVelocity"></param>
        /// <param name="pIntendTarget"></param>
        /// <param name="pBulletAction"></param>
        /// <param name="pUseSkill"></param>
        /// <param name="pCrit"></param>
        /// <param name="pScale"></param>
        public static void fireBullet(ProjectileBulletController pBullet, GameCharacterController pOwer, Vector3 pTargetPosition, Vector2 pTargetVelocity,float pTargetY, GameCharacterController pIntendTarget, RangeBulletAction pBulletAction, bool pUseSkill = false, bool pCrit = false, float pScale = -1)
        {
            GameCharacterController mGameCharacter = pOwer;
  
            Vector3 triggerPosition = mGameCharacter.getAttackTriggerPoint();
            // Launch z sits just under the owner's z.
            triggerPosition.Set(triggerPosition.x, triggerPosition.y, mGameCharacter.transform.position.z - 0.0001f);
            fireBullet(pBullet, pOwer, triggerPosition, pTargetPosition, pTargetVelocity,pTargetY, pIntendTarget, pBulletAction, pUseSkill, pCrit, pScale, -1, -1);
        }

        /// <summary>
        /// use standard speed and gravity
        /// </summary>
        /// <param name="pBullet"></param>
        /// <param name="pOwer"></param>
        /// <param name="pTarget"></param>
        /// <param name="pIntendTarget"></param>
        /// <param name="pBulletAction"></param>
        /// <param name="pUseSkill"></param>
        /// <param name="pCrit"></param>
        /// <param name="pScale"></param>
        public static void fireBullet(ProjectileBulletController pBullet, GameCharacterController pOwer, GameCharacterController pTarget, RangeBulletAction pBulletAction, bool pUseSkill = false, bool pCrit = false, float pScale = -1)
        {
            GameCharacterController mGameCharacter = pOwer;
            Vector3 triggerPosition = mGameCharacter.getAttackTriggerPoint();
            triggerPosition.Set(triggerPosition.x, triggerPosition.y, mGameCharacter.transform.position.z - 0.0001f);
            float dx = MathUtils.random(-0.1f, 0.1f);
            float dy = MathUtils.random(-0.1f, 0.1f);
            // Aims at the centre of the target's touch rectangle with up to 0.1 units of random
            // offset per axis.
            Vector3 targetPosition = pTarget.getTouchRect().center + new Vector2(dx, dy);
            // The target's current velocity goes to predictiveAim as the target velocity.
            Vector2 targetVelocity = pTarget.getMovementController().getVelocity();
            fireBullet(pBullet, pOwer, triggerPosition, targetPosition, targetVelocity, pTarget.transform.position.y, pTarget, pBulletAction, pUseSkill, pCrit, pScale, -1, -1);
        }

        public ProjectileBulletController obtainDefaultBullet()
        {
            return obtainBullet(0);
        } 
        public ProjectileBulletController obtainBullet(int pBulletIndex)
        {
            return mBulletPools[pBulletIndex].obtain();
        }
    }
}
