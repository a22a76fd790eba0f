/*
 * Drives a character's automatic targeting and basic attacks. onManagedUpdate runs each frame: it
 * counts down the attack cooldown and then, once the current animation has finished, either keeps
 * hitting the current target or re-plans through findTarget. findTarget builds an AttackTactics
 * (target, weapon and standing position), preferring the attract target, then an in-range
 * high-priority target, then the nearest reachable enemy, and finally the opponent tower.
 * doAttackTactics commits the plan and adds this character to the target's counter list, which
 * releaseTarget undoes; it then either stops and attacks or walks to the planned position. An
 * attack plays an animation whose event calls dealDamage, which rolls miss and crit, lets skills
 * adjust or take over the hit, and hands it to the subclass's releaseDamage. setInfo must run
 * before setCharacterData and before any update, because both rely on the character and crit
 * controller it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using ralderix;
using System;
namespace BraleVex 
{
public abstract class AttackController : MonoBehaviour
{
    /// <summary>
    /// Applies a finished hit to the target. dealDamage calls it only when the miss roll failed and
    /// no skill's onReleaseDamage returned true.
    /// </summary>
    public abstract void releaseDamage(AttackInfo pInfo, AttackTactics pAttackTactics);

	/// <summary>
	/// Characters whose current plan targets this one. Each attacker adds itself through addCounter
	/// in doAttackTactics and removes itself in releaseTarget, and addCounter skips duplicates.
	/// </summary>
	private List<GameCharacterController> mEnemiesCounterList = new List<GameCharacterController>();
	/// <summary>
	/// Seconds left before doAttack may start another attack. It goes down each update only while
	/// positive, so it can end slightly below zero, and doAttack resets it to the weapon's attack
	/// speed.
	/// </summary>
	private float mSecondsAttackCoolDown;
    /// <summary>
    /// The committed plan, or null when there is no target. Only doAttackTactics assigns a plan;
    /// releaseTarget, findTarget and resetGame clear it.
    /// </summary>
    private AttackTactics mCurrentAttackTactics;

	private CharacterData mCharacterData;

    private AnimationController mAnimationController;

    private CritAttackController mCritAttackController;

    private GameCharacterController mCharacter;
    /// <summary>
    /// One-shot request set by setHighPiorityTarget. While it is set and can be targeted, the
    /// attack state drops its current target to re-plan, and findTarget clears it at the end of
    /// every search.
    /// </summary>
    private GameCharacterController mHighPiorityTarget;
    /// <summary>
    /// Overrides every other choice in findTarget, even when out of range, until it can no longer
    /// be targeted. Setting it clears any pending high-priority target and blocks new ones.
    /// </summary>
    private GameCharacterController mAttractTarget;
    /// <summary>
    /// Set after each normal attack from isSwapTargetEachAttack. The next findTarget then avoids
    /// mLastAttackEnemy and resets the flag.
    /// </summary>
    private bool mForceSwitchTarget;
    /// <summary>
    /// Target of the last attack started by doAttack; only the forced-switch filter in findTarget
    /// reads it.
    /// </summary>
    private GameCharacterController mLastAttackEnemy;

    /// <summary>
    /// Countdown to the next throttled search while idle or moving; findTargetUpdate resets it to a
    /// random 0.15 to 0.25 seconds.
    /// </summary>
    private float mFindTargetSecondElapsed;

    public AttackData getMainAttackData()
    {
        return getData().getMainAttackData();
    }

    /// <summary>
    /// Forwards the data to the crit controller, so setInfo must have supplied that controller
    /// first. Returns this for chaining.
    /// </summary>
    public AttackController setCharacterData(CharacterData pData)
    {
        mCharacterData = pData;
        mCritAttackController.setCharacterData(pData);
        return this;
    }
    
    public CharacterData getData()
    {
        return mCharacterData;
    }

    private int getEnemyCounterTotal()
    {
        return mEnemiesCounterList.Count;
    }

	private GameCharacterController getNearestCounter()
	{
		List<GameCharacterController> enemiesCounter = mEnemiesCounterList;
		int count = enemiesCounter.Count;
		if (count <= 0) {
			return null;
		} else if (count == 1) {
			return enemiesCounter[0];
		} else {
			GameCharacterController nearestTarget = enemiesCounter[0];
			float nearestDistance = mCharacter.getDistanceToTarget(nearestTarget);

			for (int i = count-1; i > 0; i--) {
				GameCharacterController target = enemiesCounter[i];
				float dist = mCharacter.getDistanceToTarget(target);
				if (dist < nearestDistance) {
					nearestDistance = dist;
					nearestTarget = target;
				}
			}

			return nearestTarget;
		}
	}

    /// <summary>
    /// Finds where the attacker should stand to reach the target with this weapon. It aims at the
    /// target rect's edge facing the attacker, then backs off along the line from the attacker by
    /// the radius of the weapon's range ellipse in that direction. The max range is shrunk by 0.1
    /// so the target ends up inside it. If the target already lies wholly inside the min-range
    /// ellipse, the min range grown by 0.1 is used instead, which pushes the attacker outward.
    /// </summary>
    private Vector3 getPositionToAttack(GameCharacterController pTarget, AttackData pAttackData)
    {
        GameCharacterController character = getCharacter();
        Vector2 attackerCollisionPos = character.getCollisionRect().center;
        Rect targetRect = pTarget.getCollisionRect();
        Vector2 targetCollisionPos = targetRect.center;

        // Equal x counts as left side, so the touch point is the target's right edge (xMax), the
        // side facing the attacker.
        bool leftSide = targetCollisionPos.x <= attackerCollisionPos.x;
        float attackY = attackerCollisionPos.y;
        float minAttackRange = pAttackData.getMinAttackRange();
        bool standInMinRange = false;
        if (minAttackRange > 0)
        {
            Vector2 minEllipseRange = LogicGeneral.getEllipseRange(minAttackRange);
            standInMinRange = ralderix.MathUtils.rectInsideEllipse(attackerCollisionPos, minEllipseRange.x, minEllipseRange.y, targetRect);
        }

        float targetHeight = targetRect.height * 0.5f;
        // The vertical offset of the aim point grows with the height gap and is clamped to plus or
        // minus half the target height. For example, height 2 gives targetHeight 1; a gap of 3
        // gives 3*1*0.5 = 1.5, which clamps to 1, so the touch y is the target centre y minus 1.
        float deviationY = (targetCollisionPos.y - attackY) * targetHeight * 0.5f;
        if (deviationY > targetHeight)
        {
            deviationY = targetHeight;
        }
        if (deviationY < -targetHeight)
        {
            deviationY = -targetHeight;
        }
        Vector2 touchPoint = new Vector3(leftSide ? targetRect.xMax : targetRect.xMin, targetCollisionPos.y - deviationY);
        float atan = MathUtils.atanRad(touchPoint.y - attackY, touchPoint.x - attackerCollisionPos.x);
        Vector2 ellipseRange = LogicGeneral.getEllipseRange(standInMinRange ? minAttackRange : pAttackData.getMaxAttackRange()); //move into the tangent position of ellipse
        int dir = standInMinRange ? 1 : -1;
        float a = ellipseRange.x + 0.1f * dir;
        float b = ellipseRange.y + 0.1f * dir;
        float sin = MathUtils.sinRad(atan);
        float cos = MathUtils.cosRad(atan);
        // Polar radius of an ellipse with semi-axes a and b at this angle: r = 1/sqrt(cos²/a² +
        // sin²/b²). With a=4 and b=2, angle 0 gives r=4 and a right angle gives r=2.
        float distance = MathUtils.sqrt(1.0f / (((cos * cos) / (a * a)) + ((sin * sin) / (b * b))));
        float dx = distance * cos;
        float dy = distance * sin;
        Vector2 collisionDeviation = character.getGameCharacterInfo().getCollisionDeviation();
        // The angle points from the attacker to the touch point, so subtracting r*(cos, sin) gives
        // the point at ellipse distance r on the attacker's side of the target.
        Vector2 currentPosition = new Vector2(touchPoint.x - dx, touchPoint.y - dy);
        Vector2 newLocation = currentPosition;
        // Converts from collision-centre space using the character's collision deviation. It
        // subtracts both components when the point is right of or level with the attacker's
        // centre, and otherwise adds x and subtracts y.
        if (currentPosition.x >= attackerCollisionPos.x)
        {
            newLocation = currentPosition - new Vector2(collisionDeviation.x, collisionDeviation.y);
        }
        else
        {
            newLocation = currentPosition + new Vector2(collisionDeviation.x, -collisionDeviation.y);
        }
        return newLocation;
    }

    public AttackTactics getCurrentAttackTactics()
    {
        return mCurrentAttackTactics;
    }

    public GameCharacterController getCurrentEnemy()
    {
        return mCurrentAttackTactics == null ? null : mCurrentAttackTactics.target;
    }

    /// <summary>
    /// Returns the last entry of the attack ability list, the same entry findAttackTactics tries
    /// first. An empty list makes the indexer throw.
    /// </summary>
    public AttackData getWidestRangeWeapon()
    {
        List<AttackData> attackAbility = getData().getAttackAbility();
        return attackAbility[attackAbility.Count - 1];
    }

    public bool isTargetInAttackRange(AttackData pAttackData, GameCharacterController pTarget, bool pIgnoreInsideMinRange = false)
    {
        return isTargetInAttackRange(new Vector2(pAttackData.getMinAttackRange(), pAttackData.getMaxAttackRange()), pTarget, pIgnoreInsideMinRange);
    }
    public bool isTargetInAttackRange(Vector2 pRange, GameCharacterController pTarget, bool pIgnoreInsideMinRange = false)
    {
        return isTargetInAttackRange(getCharacter().getCollisionRect().center, pRange, pTarget, pIgnoreInsideMinRange);
    }
    /// <summary>
    /// A target is in range when its collision rect intersects or overlaps the max-range ellipse
    /// around pPosition. With a positive min range, and unless pIgnoreInsideMinRange is set, a rect
    /// lying entirely inside the min-range ellipse is out of range; a rect only partly inside it
    /// still counts.
    /// </summary>
    public static bool isTargetInAttackRange(Vector3 pPosition, Vector2 pRange, GameCharacterController pTarget, bool pIgnoreInsideMinRange = false, bool pDrawDebug = false)
    {
        float minRange = pRange.x;
        float maxRange = pRange.y;
        Vector2 attackerPos = pPosition;
        Rect targetRect = pTarget.getCollisionRect();

        Vector2 radian = LogicGeneral.getEllipseRange(maxRange);
        bool inRange = MathUtils.intersectOrOverlapEllipseRectangle(attackerPos, radian.x, radian.y, targetRect, 0, 360.0f, true, pDrawDebug);

        if (inRange && !pIgnoreInsideMinRange && minRange > 0) // if not, target can move backward out of range in case the crafty ninja
        {
            radian = LogicGeneral.getEllipseRange(minRange);
            inRange = !ralderix.MathUtils.rectInsideEllipse(attackerPos, radian.x, radian.y, targetRect); //oh the kid can not just throw axe right besides him!
        }
        return inRange;
    }

    public GameCharacterController getCharacter()
    {
        return mCharacter;
    }

    /// <summary>
    /// Accepted only when the target is not this character, no attract target is active, the target
    /// is not the opponent tower, and the current plan is empty, has no target, or targets someone
    /// else who is out of range. Otherwise the call is ignored. Returns this.
    /// </summary>
    public AttackController setHighPiorityTarget(GameCharacterController pTarget)
    {
        if (pTarget != getCharacter())
        {
            if (mAttractTarget == null && pTarget != getCharacter().getOpponentTower())
            {
                if (mCurrentAttackTactics == null 
                    || mCurrentAttackTactics.target == null
                    || mCurrentAttackTactics.target != pTarget && !isTargetInAttackRange(mCurrentAttackTactics.weapon, mCurrentAttackTactics.target))
                {
                    mHighPiorityTarget = pTarget;
                }
            }
        }
        return this;
    }

    public void setAttractTarget(GameCharacterController pTarget)
    {
        // Also drops any pending high-priority target, since the attract target outranks it.
        this.mAttractTarget = pTarget;
        this.mHighPiorityTarget = null;
    }

    /// <summary>
    /// Must run before setCharacterData and before any update: the character and crit controller
    /// stored here are used throughout.
    /// </summary>
    public virtual void setInfo(GameCharacterController pCharacter, CritAttackController pCritAttackController)
    {
        mCharacter = pCharacter;
        mCritAttackController = pCritAttackController;
    }

    public virtual void init(GameManager pGameManager, AnimationController pAnimationController)
    {
        // Replaces the counter list but keeps any current plan and requests.
        mEnemiesCounterList = new List<GameCharacterController>();
        this.mAnimationController = pAnimationController;
    }
 
    /// <summary>
    /// Animation event callback passed to playAnimation. Damage is dealt only when the event name
    /// matches anim config entry 6 and the animation matches entry 0 or 1. Those are the ids
    /// doAttackAnimation uses to choose melee or ranged attack animations.
    /// </summary>
    private void onAnimationAttackEvent(string pAnimationName, string pEventName)
    {
        AnimCfg animConfigs = mCharacter.getAnimationController().getAnimConfig();
        if (animConfigs.isConfig(6, pEventName))
        {
            if (animConfigs.isConfig(0, pAnimationName) || animConfigs.isConfig(1, pAnimationName))
            {
                dealDamage();
            }
        }
    }
    /// <summary>
    /// The crit is rolled through the crit controller only when pCalcCrit is set, and pForceCrit
    /// forces it on. While the attacker has an active INVINCIBLE effect, damage is fixed at
    /// BigNumberAlpha.One, but the crit flag is still returned.
    /// </summary>
    public DamageInfo calcReleaseDamage(AttackData pWeapon, bool pCalcCrit, bool pForceCrit = false)
    {
        bool crit = pCalcCrit ? mCritAttackController.onAttack(getCharacter()) : false;
        crit = pForceCrit ? true : crit;
        BigNumberAlpha damage = null;
        if (getCharacter().getDurationEffectManager().hasActiveEffect(DEFFECT_TYPE.INVINCIBLE))
        {
            damage = BigNumberAlpha.One;
        }
        else
        {
            damage = getCharacter().getDamage(pWeapon.isMelee(), crit);
        }
        return new DamageInfo(damage, crit);
    }
    #region damage
    private void dealDamage()
    {
        dealDamage(mCurrentAttackTactics);
    }
    /// <summary>
    /// The miss roll comes first, with its chance taken from the attacker's MISS_YOUR_ENEMY effect
    /// value against 100. A miss shows MISS text and returns before crit is rolled. After that,
    /// skills may change the damage by ref, and a skill whose onReleaseDamage returns true takes
    /// over delivery, so releaseDamage is skipped. A null plan deals nothing.
    /// </summary>
    public void dealDamage(AttackTactics pAttackTactics)
    {
        // is miss?
        if (MathUtils.randomChance(getCharacter().getDurationEffectManager().getEffectValue(DEFFECT_TYPE.MISS_YOUR_ENEMY), 100))
        {
            getCharacter().showDamageText("MISS", getCharacter().calcDmgTextPosition());
            return;
        }
        if (pAttackTactics != null)
        {
            DamageInfo damageInfo = this.calcReleaseDamage(pAttackTactics.weapon, true);
            BigNumberAlpha dmg = damageInfo.damage;
            bool crit = damageInfo.crit;
            SkillController skillController = getCharacter().getSkillController();
            if (skillController)
            {
                skillController.onCalcReleaseDamage(pAttackTactics, crit, ref dmg);
            }
            AttackInfo info = new AttackInfo
            {
                killer = getCharacter(),
                damage = dmg,
                crit = damageInfo.crit,
                weapon = pAttackTactics.weapon
            };
            if (skillController && skillController.onReleaseDamage(ref info, pAttackTactics))
            {
                return;
            }
            releaseDamage(info, pAttackTactics);
        }
    }
    #endregion
	/// <summary>
	/// Does nothing for characters without data or weapons. The cooldown keeps ticking while an
	/// animation plays, but target logic waits until the animation has finished.
	/// </summary>
	public void onManagedUpdate(float pSecondsElapsed)
	{
		if (getData() == null || getData().getAttackAbility().Count <= 0) {
			return;
		}

        //attack cooldown
        if (mSecondsAttackCoolDown > 0)
        {
            mSecondsAttackCoolDown -= pSecondsElapsed;
        }

        if (! getCharacter().isAnimationFinished()) {
			return;
		}

        int state = mCharacter.getCharacterState().getCurrentState();
		if (state == CHARACTER_STATE.ATTACK) {
			GameCharacterController target = mCurrentAttackTactics != null ? mCurrentAttackTactics.target : null;

            // Keeping the current target needs it to be a non-tower target while opponents remain,
            // still targetable and in weapon range. A tower target therefore gets re-planned on
            // every finished-animation update, and the cooldown check in doAttack paces the hits.
            bool attackRange = target != null
				&& target != mCharacter.getOpponentTower()
				&& mCharacter.getOpponentArmy().Count > 0
                && target.canBeTarget(getCharacter().getCharacterType())
				&& isTargetInAttackRange(mCurrentAttackTactics.weapon, target);
            if (attackRange)
            {
                // Pending switch requests make the controller drop a valid target, so that
                // findTarget can choose again.
                if (mForceSwitchTarget || mAttractTarget != null || (mHighPiorityTarget != null && mHighPiorityTarget.canBeTarget(getCharacter().getCharacterType())))
                {
                    attackRange = false;
                }
                else
                {
                    doAttack();
                }
            }

            if (! attackRange) {
                releaseTarget();
                findTarget();
			
				// No plan was found, so the character resumes its default movement.
				if (mCurrentAttackTactics == null) 
				{
					mCharacter.continueMoving();
				}
			}
		}
		else if (state == CHARACTER_STATE.IDLE || state == CHARACTER_STATE.MOVE)
		{
            // While idle or moving, a planned target that has come into range stops the character
            // and starts the fight. Otherwise the search runs on the throttled timer.
            bool stopMoving = false;
            GameCharacterController target = mCurrentAttackTactics != null ? mCurrentAttackTactics.target : null;
            if (target != null)
            {
                stopMoving = target.canBeTarget(getCharacter().getCharacterType()) && isTargetInAttackRange(mCurrentAttackTactics.weapon, target);
            }
            if (stopMoving) {
				setReadyToFight();
			} else {
				findTargetUpdate(pSecondsElapsed);
				
				if (mCurrentAttackTactics == null) 
				{
					mCharacter.continueMoving();
				}
			}
		}
	}

	/// <summary>
	/// Removes this character from the target's counter list before dropping the plan, keeping
	/// counter lists in step with plans.
	/// </summary>
	public void releaseTarget()
	{
		GameCharacterController target = mCurrentAttackTactics != null ? mCurrentAttackTactics.target : null;
		if (target != null) {
			target.getAttackController().removeCounter(mCharacter);
		}
		mCurrentAttackTactics = null;
	}

	private void removeCounter(GameCharacterController pEnemy)
	{
		if(pEnemy != null){
			mEnemiesCounterList.Remove(pEnemy);
		}
	}
	private void addCounter(GameCharacterController pEnemy)
	{
		if(! mEnemiesCounterList.Contains(pEnemy)){
			mEnemiesCounterList.Add(pEnemy);
		}
	}

	/// <summary>
	/// Debug text: counter names separated by spaces, then "x " and the current target's name or
	/// "nil". For example, "A B x C".
	/// </summary>
	public string toCounterList()
	{
		StringBuilder strBuilder = new StringBuilder();
		int size = mEnemiesCounterList.Count;
		for (int i = 0; i < size; i++) {
            strBuilder.Append(mEnemiesCounterList[i].name);
            strBuilder.Append(" ");
		}
        strBuilder.Append("x ");
        strBuilder.Append(mCurrentAttackTactics != null ? mCurrentAttackTactics.target.name : "nil");
        return strBuilder.ToString();
	}

	private void clearCounterList()
	{
		mEnemiesCounterList.Clear();
	}

	/// <summary>
	/// The random interval spreads searches over frames instead of running them on every update.
	/// </summary>
	private void findTargetUpdate(float pSecondsElapsed)
	{
		mFindTargetSecondElapsed -= pSecondsElapsed;
		if (mFindTargetSecondElapsed <= 0) {
			mFindTargetSecondElapsed = MathUtils.random(0.15f, 0.25f);
			findTarget();
		}
	}

    private void findTarget()
    {
        if (getData().getAttackAbility().Count > 0)
        {
            findTarget(mCharacter.getOpponentArmy());
        }
    }

    /// <summary>
    /// Chooses and commits a plan. Steps: discard an untargetable or tower current target; then try
    /// the attract target, an in-range high-priority target, the nearest reachable enemy, and the
    /// opponent tower, in that order. Then clear the one-shot requests, and if nothing new was
    /// chosen, refresh the plan for the surviving current target.
    /// </summary>
    private void findTarget(List<GameCharacterController> pAlliveEnemies)
    {
        GameCharacterController tower = mCharacter.getOpponentTower();
        GameCharacterController currentTarget = mCurrentAttackTactics != null ? mCurrentAttackTactics.target : null;
        if (currentTarget != null)
        {
            // A tower target is always dropped here, so the search can look at enemies before
            // falling back to the tower.
            if (!currentTarget.canBeTarget(getCharacter().getCharacterType())
                || (tower != null && currentTarget == tower))
            {
                //released and destroyed target
                releaseTarget();
                currentTarget = null;
                mCurrentAttackTactics = null;
            }
        }
        List<GameCharacterController> aliveEnemies = pAlliveEnemies;
        int totalAliveEnemy = aliveEnemies.Count;
        AttackTactics attackTactic = null;
        // This is skipped only when a current target survived, the opponent list is empty and no
        // attract, high-priority or forced-switch request is pending.
        if (currentTarget == null || totalAliveEnemy > 0 || mAttractTarget != null || mHighPiorityTarget != null || mForceSwitchTarget)
        {
            bool firstPlan = true;
            
            // make judge to change currentTarget by attract, in-range or nearest, prioritize: attractTarget -> inRangeTarget -> nearestTarget
            if (mAttractTarget != null)
            {
                if (!mAttractTarget.canBeTarget(getCharacter().getCharacterType()))
                {
                    mAttractTarget = null;
                }
                else
                {
                    // The attract tactic is taken whether or not it is in range; the character
                    // will walk toward that target.
                    AttackTactics forceTactic = findAttackTactics(mAttractTarget);
                    if (forceTactic != null)
                    {
                        attackTactic = forceTactic;
                        firstPlan = false;
                    }
                }
            }
            //High Piority
            if (firstPlan && mHighPiorityTarget != null)
            {
                // Unlike the attract target, a high-priority target wins only when it can be hit
                // without moving.
                AttackTactics forceTactic = findAttackTactics(mHighPiorityTarget);
                if (forceTactic != null && forceTactic.inAttackRange)
                {
                    attackTactic = forceTactic;
                    firstPlan = false;
                }
            }
            if (firstPlan && totalAliveEnemy > 0)
            {
                float nearestDistance = float.MaxValue;
                // Scans from the end of the list, so among equal distances the later-listed enemy,
                // seen first, is kept.
                for (int i = totalAliveEnemy - 1; i >= 0; --i)
                {
                    GameCharacterController enemy = aliveEnemies[i];
                    if (enemy.canBeTarget(getCharacter().getCharacterType()))
                    {
                        bool passFilter = true;
                        
                        passFilter = passFilter || enemy == mHighPiorityTarget;
                        if (mForceSwitchTarget)
                        {
                            // During a forced switch this replaces the filter: the last attacked
                            // enemy is skipped unless it is null or no longer targetable.
                            passFilter = enemy != mLastAttackEnemy || (mLastAttackEnemy == null || !mLastAttackEnemy.canBeTarget(getCharacter().getCharacterType()));
                        }
                            
                        if (passFilter)
                        {
                            AttackTactics nearestTactic = findAttackTactics(enemy);
                            if (nearestTactic != null)
                            {
                                // An A1Rabbit high-priority target makes the first reachable enemy
                                // found win at once. Otherwise an enemy wins early only when it is
                                // the in-range high-priority target and closer than the current
                                // plan's distance; failing that, the smallest distance is kept.
                                bool rabbitTarget = mHighPiorityTarget != null && mHighPiorityTarget is A1Rabbit;
                                bool passPiorityFilter = rabbitTarget || (nearestTactic.inAttackRange && nearestTactic.target == mHighPiorityTarget);
                                if (passPiorityFilter && !rabbitTarget)
                                {
                                    float currentDistance = mCurrentAttackTactics != null ? mCurrentAttackTactics.distance : float.MaxValue;
                                    passPiorityFilter = nearestTactic.distance < currentDistance;
                                }
                                if (passPiorityFilter || nearestTactic.distance < nearestDistance)
                                {
                                    nearestDistance = nearestTactic.distance;
                                    attackTactic = nearestTactic;
                                    if (passPiorityFilter)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // find target if no anyone below, otherwise move toward tower
            if (attackTactic != null)
            {
                // Releases first so this character's counter entry moves from the old target to
                // the new one.
                releaseTarget();
                this.doAttackTactics(attackTactic);
            }
            // Falls back to the opponent tower only when no enemy plan was committed.
            if (mCurrentAttackTactics == null && tower != null && tower.canBeTarget(getCharacter().getCharacterType()))
            {
                attackTactic = findAttackTactics(tower);
                if (attackTactic != null)
                {
                    doAttackTactics(attackTactic);
                }
            }
        }
        // Requests last for one search, whether or not they produced a plan.
        mHighPiorityTarget = null;
        mForceSwitchTarget = false;
        // When no new plan was made but the old target survived, its plan is rebuilt with a fresh
        // weapon, position and range state.
        if (attackTactic == null && currentTarget != null)
        {
            AttackTactics tactic = findAttackTactics(currentTarget);
            if (tactic != null)
            {
                doAttackTactics(tactic);
            }
        }
    }

    /// <summary>
    /// Registers this character on the target's counter list. An in-range plan stops the character
    /// and attacks at once if the cooldown allows; otherwise the character moves to the planned
    /// position.
    /// </summary>
    private void doAttackTactics(AttackTactics pAttackTactics)
    {
        mCurrentAttackTactics = pAttackTactics;
        mCurrentAttackTactics.target.getAttackController().addCounter(mCharacter);
        if (mCurrentAttackTactics.inAttackRange) {
            setReadyToFight();
        } else {
            mCharacter.moveToTarget(mCurrentAttackTactics.moveToPosition);
        }
    }

    /// <summary>
    /// Tries each weapon from the end of the attack ability list. A weapon already in range needs
    /// no move. An out-of-range weapon is usable only when canMoveTo allows its standing position.
    /// The smallest battle distance wins, and ties keep the earlier-scanned weapon because the
    /// comparison is strict. Returns null when no weapon is usable.
    /// </summary>
    private AttackTactics findAttackTactics(GameCharacterController pEnemy)
    {
        AttackData bestWeapon = null;
        GameCharacterController bestTarget = null;
        Vector3 bestMovingPosition = Vector3.zero;
        bool bestInAttackRange = false;

        List<AttackData> weapons = getData().getAttackAbility();
        bool canSeeTarget = false;
        AttackData weapon = null;
        Vector3 nextPosition = Vector3.zero;
        bool inRange = false;
        float bestMovingDistance = float.MaxValue;
        for (int i = weapons.Count - 1; i >= 0; i--)
        {
            weapon = weapons[i];
            inRange = isTargetInAttackRange(weapon, pEnemy);
            if (inRange)
            {
                nextPosition = transform.position;
                canSeeTarget = true;
            }
            else
            {
                nextPosition = getPositionToAttack(pEnemy, weapon);
                canSeeTarget = canMoveTo(nextPosition);
            }
            if (canSeeTarget)
            {
                float distance = LogicGeneral.getBattleDistance(transform.position, nextPosition);
                if (distance < bestMovingDistance)
                {
                    bestMovingDistance = distance;
                    bestWeapon = weapon;
                    bestTarget = pEnemy;
                    bestMovingPosition = nextPosition;
                    bestInAttackRange = inRange;
                    // An in-range weapon that becomes the best stops the scan, because no position
                    // can beat staying put.
                    if (bestInAttackRange)
                    {
                        break; //match most precise
                    }
                }
            }
        }
        if (bestTarget != null && bestWeapon != null)
        {
            AttackTactics attackTactic = new AttackTactics();
            attackTactic.target = bestTarget;
            attackTactic.weapon = bestWeapon;
            attackTactic.moveToPosition = bestMovingPosition;
            attackTactic.distance = bestMovingDistance;
            attackTactic.inAttackRange = bestInAttackRange;
            return attackTactic;
        }
        return null;
    }

    /// <summary>
    /// Only ARMY characters are limited. A position is allowed when its x does not exceed the
    /// character's standing x, or when it lies inside its own tower's sight ellipse, tested as a
    /// 0.01 by 0.01 rect. A character that is its own tower gets false.
    /// </summary>
    private bool canMoveTo(Vector3 pNextPosition)
    {
        GameCharacterController character = getCharacter();
        if (character.getCharacterType() == GameCharacterType.ARMY)
        {
            bool f = false;
            GameCharacterController myTower = character.getMyTower();
            if (character != myTower)
            {
                Vector3 towerPosition = myTower.transform.position;
                Vector2 towerRadian = LogicGeneral.getEllipseRange(myTower.getData().getLookingSight());
                f = pNextPosition.x <= character.getStandingPosition().x
                        || MathUtils.rectInsideEllipse(towerPosition, towerRadian.x, towerRadian.y, new Rect(pNextPosition.x, pNextPosition.y, 0.01f, 0.01f));
            }
            return f;
        }
        return true;
    }

    /// <summary>
    /// Drops the current plan and empties this character's own counter list.
    /// </summary>
    public void onBlocked()
    {
        releaseTarget();
		clearCounterList();
    }

    /// <summary>
    /// Returns every targeting field to its starting state: no plan, no counters, no cooldown and
    /// no pending requests.
    /// </summary>
    public virtual void resetGame()
    {
		releaseTarget();
		clearCounterList();
		mSecondsAttackCoolDown = 0;
        mHighPiorityTarget = null;
        mAttractTarget = null;
        mForceSwitchTarget = false;
        mLastAttackEnemy = null;
        mCurrentAttackTactics = null;
    }

    /// <summary>
    /// Acts only when the cooldown has expired, and restarts it at the weapon's attack speed in
    /// both branches. A skill whose onAttack returns true replaces the normal attack: no animation
    /// plays, and the forced switch and last enemy are left unchanged.
    /// </summary>
    private void doAttack()
    {
        if (mSecondsAttackCoolDown <= 0)
        {
            AttackData weapon = mCurrentAttackTactics.weapon;
            float atkSpeed = mCharacter.getAtkSpeed(weapon.isMelee());
            SkillController skillController = getCharacter().getSkillController();
            if (skillController != null && skillController.onAttack(mCurrentAttackTactics))
            {
                mSecondsAttackCoolDown = atkSpeed;
                return;
            }
            mSecondsAttackCoolDown = atkSpeed;
            mForceSwitchTarget = isSwapTargetEachAttack();
            mLastAttackEnemy = mCurrentAttackTactics.target;
            startAttackAnimation(mCharacter, mCurrentAttackTactics, dealDamage, onAnimationAttackEvent);
        }
    }
    /// <summary>
    /// Override point for how an attack is presented; the default plays the shared attack
    /// animation.
    /// </summary>
    protected virtual void startAttackAnimation(GameCharacterController pCharacter, AttackTactics pCurrentAttackTactics, Action pDealDamage, Action<string, string> pAnimEvent)
    {
        doAttackAnimation(pCharacter, pCurrentAttackTactics, pDealDamage, pAnimEvent);
    }
    /// <summary>
    /// Faces the target and plays a random attack animation, using config id 0 for melee weapons
    /// and 1 otherwise. An animation at least as long as the attack speed is sped up to fit: a 1.2
    /// s clip with 0.8 s attack speed plays at scale 1.5 and finishes in 0.8 s. Shorter clips play
    /// at normal speed and the character waits their own length. When the clip has no positive
    /// duration, damage is dealt right away through pDealDamage and no animation plays.
    /// </summary>
    public static void doAttackAnimation(GameCharacterController pCharacter, AttackTactics pCurrentAttackTactics, Action pDealDamage, Action<string, string> pAnimEvent)
    {
        AnimationController animationController = pCharacter.getAnimationController();
        GameCharacterController target = pCurrentAttackTactics.target;
        AttackData weapon = pCurrentAttackTactics.weapon;
        float atkSpeed = pCharacter.getAtkSpeed(weapon.isMelee());
        pCharacter.turnFaceToTarget(target);
        string attackAnimationName = animationController.getAnimConfig().getRandomAttackAnimationName(weapon.isMelee() ? 0 : 1, pCharacter.getDefaultCharacterInfo());
        float animDuration = animationController.getAnimationSecondDuration(attackAnimationName);

        float animTimeToFinish = animDuration;
        if (animDuration > 0)
        {
            float aniScale = 1.0f;
            if (animDuration >= atkSpeed)
            {
                animTimeToFinish = atkSpeed;
                aniScale = animDuration / atkSpeed;
            }
            animationController.playAnimation(attackAnimationName, false, aniScale, animationController.getAnimConfig().get(4), 0, pAnimEvent);
        }
        else
        {
            pDealDamage.Invoke();
        }
        pCharacter.setSecondsDelayToFinishAnimation(animTimeToFinish);
        SoundManager.instance.PlayCharacterAttackSFX(pCharacter, weapon);
    }
    
    /// <summary>
    /// Stops movement and switches to the attack state before doAttack, so later updates take the
    /// attack branch even while the cooldown blocks this attack.
    /// </summary>
    private void setReadyToFight()
    {
        mCharacter.getMovementController().stopMoving();
        mCharacter.getCharacterState().setCurrentState(CHARACTER_STATE.ATTACK);
        doAttack();
    }

    /// <summary>
    /// Subclasses return true to make findTarget switch to another enemy after each normal attack.
    /// </summary>
    protected virtual bool isSwapTargetEachAttack()
    {
        return false;
    }
}	
}
