/*
 * Base for every skill: it holds the skill's character, animation controller and SkillData, and
 * runs the timers for cooldown, casting and active duration. A controller calls setUp and
 * setSkillData, then onManagedUpdate each frame. That update counts the timers down, refreshes the
 * fill percentage and, in auto mode, casts once canDoSkill and hasTarget both pass. doSkill starts
 * all three timers and notifies the SkillController. Animation events reach onSkillCastEventHandle
 * through onSkillEvent only while casting time remains.
 */
using System;

using UnityEngine;

using ralderix;

namespace BraleVex
{
    public abstract class SkillBehavior
    {
        private GameCharacterController mCharacter;
        private AnimationController      mAnimController;
        private SkillData                mSkillData;
        /// <summary>
        /// Counts down every frame and may go below zero; zero or less means the cooldown is over.
        /// </summary>
        private float                    mSkillCooldownSeconds;
        /// <summary>
        /// Seconds left in the current cast; crossing zero sends the character back to idle.
        /// </summary>
        private float                    mSkillCastingSecondsRemain;
        /// <summary>
        /// Full cast length from the last doSkill, used as the fill denominator while casting
        /// outlasts the cooldown.
        /// </summary>
        private float                    mSkillCastingAnimationSeconds;
        /// <summary>
        /// Progress value clamped to 0 to 1; SkillController reads it for active skills.
        /// </summary>
        private float                    mFillPercentage;
        private bool                     mAuto;

        /// <summary>
        /// Set to the skill duration on each cast and decremented every frame with no floor.
        /// </summary>
        private float mActiveSecondsRemain;

        public virtual SkillBehavior setUp(GameCharacterController pCharacter, AnimationController pAnimationController)
        {
            mCharacter      = pCharacter;
            mAnimController = pAnimationController;
            return this;
        }

        public SkillBehavior setSkillData(SkillData pSkillData)
        {
            mSkillData            = pSkillData;
            // New data clears the cooldown, so a freshly assigned skill is ready at once.
            mSkillCooldownSeconds = 0;
            return this;
        }

        public SkillData getSkillData()
        {
            return mSkillData;
        }

        public bool canDoSkill()
        {
            if (isEnable() && mCharacter.isCharacterReady() == true)
            {
                CharacterStateController sm = mCharacter.getCharacterState();
                // Ready only with data present, the cooldown at zero or below, and the character
                // in none of S_DIE, S_SHY or S_HURT.
                return mSkillData != null && mSkillCooldownSeconds <= 0 && sm.notState(CharacterStateTactics.StateID.S_DIE) && sm.notState(CharacterStateTactics.StateID.S_SHY)
                       && sm.notState(CharacterStateTactics.StateID.S_HURT);
            }

            return false;
        }

        public float getCastingSeconds()
        {
            return mSkillCastingAnimationSeconds;
        }

        private bool isSkillCasting()
        {
            return mSkillCastingSecondsRemain > 0;
        }

        public GameCharacterController getCharacter()
        {
            return mCharacter;
        }

        protected abstract float onSkillActived();

        protected abstract void onSkillCastEventHandle(string pAnimationName, string pEventName);

        protected AnimationController getAnimationController()
        {
            return mAnimController;
        }

        public float getFillPercentage()
        {
            return mFillPercentage;
        }

        public float getCooldownSeconds()
        {
            return mSkillCooldownSeconds;
        }

        public virtual float getEffectValue(int pId)
        {
            return 0;
        }

        /// <summary>
        /// skill valid && level > 0
        /// </summary>
        public bool isEnable()
        {
            return mSkillData != null && mSkillData.getLevel() > 0;
        }

        protected virtual float getSkillCooldown()
        {
            // The base cooldown is attribute 34. The artifact's attribute 117 plus the owner's
            // attribute 200 is applied as a negative buff through calcBuffValue, and any result at
            // or below zero becomes 0.1 seconds.
            float cool = GetAttributeValue(34);

            //artifact
            float addSpeed = getSkillData().GetOwner().getArtifactBonus().getAttribute(117) +
                             getSkillData().GetOwner().GetAttributeValue(200);
            if (addSpeed != 0)
            {
                cool = LogicGeneral.calcBuffValue(cool, -addSpeed);
            }

            if (cool <= 0)
            {
                cool = 0.1f;
            }

            return cool;
        }

        public float getSkillDuration()
        {
            return GetAttributeValue(25);
        }

        public float getRemainActiveSeconds()
        {
            return mActiveSecondsRemain;
        }

        /// <summary>
        /// Reads only this skill's own data. A call with just an id resolves to this overload, not
        /// to the params one.
        /// </summary>
        public float GetAttributeValue(int pAttId)
        {
            return getSkillData().GetAttributeValue(pAttId);
        }

        public bool isActiveType()
        {
            return getSkillData().isActiveType();
        }


        /// <summary>
        /// Sums the attribute across enabled skills whose exact runtime type matches one of the
        /// given types. Subclasses do not match and missing skills add nothing, so the result is 0
        /// when none apply.
        /// </summary>
        public float GetAttributeValue(int pAttId, params Type[] pSkillsType)
        {
            SkillController skillController = getCharacter().getSkillController();
            float           totalAtt        = 0;

            for (int i = 0; i < pSkillsType.Length; i++)
            {
                Type          type  = pSkillsType[i];
                SkillBehavior skill = skillController.getSkillByType(type);

                if (skill != null && skill.isEnable())
                {
                    totalAtt += skill.GetAttributeValue(pAttId);
                }
            }

            return totalAtt;
        }

        public SkillBehavior setAuto(bool pAuto)
        {
            mAuto = pAuto;
            return this;
        }


        public virtual void onManagedUpdate(float pSecondsElapsed)
        {
            if (isEnable() && getSkillData() != null)
            {
                // The bar follows whichever of cooldown and cast time is longer, and switches its
                // denominator to the full cast length while casting outlasts the cooldown.
                // Example: a cooldown of 10 with 5 left and 0.5 elapsed gives (5 - 0.5) / 10 =
                // 0.45.
                float stateDuration = MathUtils.max(mSkillCooldownSeconds, mSkillCastingSecondsRemain);
                float cooldown      = getSkillCooldown();
                if (mSkillCastingSecondsRemain > mSkillCooldownSeconds && mSkillCastingAnimationSeconds > 0)
                {
                    cooldown = mSkillCastingAnimationSeconds;
                }

                // active update
                mActiveSecondsRemain -= pSecondsElapsed;
                // When both timers are already done, the fill keeps its last value.
                if (stateDuration > 0)
                {
                    stateDuration -= pSecondsElapsed;
                    mFillPercentage =  stateDuration / cooldown;

                    if (mFillPercentage > 1.0f)
                    {
                        mFillPercentage = 1f;
                    }

                    if (mFillPercentage < 0f)
                    {
                        mFillPercentage = 0f;
                    }
                }
                
                // cooldown update
                if (mSkillCooldownSeconds >= 0)
                {
                    float timeBoost = 1;
                    float ult       = GameProperties.getInstance().getUltimateSkillTimeBoost();
                    // Hero ultimates count down faster by the global boost; with a boost of 2, a
                    // 0.5 second frame removes 1 second.
                    if (ult != 1 && getCharacter().getCharacterType() == CHARACTER_TYPE.HERO && getSkillData().baseData.isUltimate)
                    {
                        timeBoost = ult;
                    }

                    mSkillCooldownSeconds -= pSecondsElapsed * timeBoost;
                }

                // skill casting update
                if (mSkillCastingSecondsRemain > 0)
                {
                    mSkillCastingSecondsRemain -= pSecondsElapsed;
                    // Runs once, on the frame the cast time crosses zero.
                    if (mSkillCastingSecondsRemain <= 0)
                    {
                        mCharacter.setToIdle(); //back to idle
                    }
                }

                // auto active
                if (isSkillAutoActive())
                {
                    onAutoActiveUpdate(pSecondsElapsed);
                }
            }
        }

        protected void doSkill()
        {
            SkillData skillData = getSkillData();
            if (skillData != null)
            {
                // All three timers start together. onSkillActived supplies the cast length, and
                // the controller is told so it can show the aura and track the cast.
                mActiveSecondsRemain = getSkillDuration();
                mSkillCooldownSeconds = getSkillCooldown();
                mSkillCastingAnimationSeconds = mSkillCastingSecondsRemain = onSkillActived();
                getCharacter().getSkillController().onDoSkill(this, mSkillCastingSecondsRemain);
                SoundManager.instance.PlaySkillSFX(skillData);
            }
        }

        public virtual void resetSkill()
        {
            resetSkillCooldown();
            mSkillCastingSecondsRemain = 0;
        }

        public void resetSkillCooldown()
        {
            mSkillCooldownSeconds = 0;
            mFillPercentage       = 0;
        }

        /// <summary>
        /// Animation events outside the cast window are dropped, so subclasses react only while
        /// their cast time runs.
        /// </summary>
        protected void onSkillEvent(string pAnimationName, string pEventName)
        {
            if (isSkillCasting())
            {
                onSkillCastEventHandle(pAnimationName, pEventName);
            }
        }

        protected abstract bool hasTarget();

        protected virtual void onAutoActiveUpdate(float pSecondsElapsed)
        {
            // Auto-cast needs both readiness and a target; the aura fx is added only for
            // active-type skills on heroes.
            if (canDoSkill() && hasTarget())
            {
                doSkill();
                
                if (isActiveType() && getCharacter().getCharacterType() == CHARACTER_TYPE.HERO)
                {
                    FxSkillAura fx = InGameFxManager.getInstance().obtainFx<FxSkillAura>();
                    if (fx != null)
                    {
                        fx.startFx(getCharacter(), this);
                    }
                }
            }
        }

        /// <summary>
        /// Checks only isEnable, not cooldown or state; SkillController.doSkillManual checks
        /// canDoSkill before calling it.
        /// </summary>
        public void doSkillManual()
        {
            if (isEnable())
            {
                doSkill();
            }
        }

        public virtual bool isSkillAutoActive()
        {
            return mAuto;
        }

        public virtual void onGameCharacterDeathListener(GameCharacterDeath pEvent)
        {
        }

        public virtual void onGameCharacterSpawnListener(GameCharacterSpawn pEvent)
        {
        }

        public virtual void onGameCharacterGetHitListener(GameCharacterGetHit pEvent)
        {
        }

        public virtual void onSkillUpgraded()
        {
        }

        public virtual void onDeath()
        {
        }

        public virtual void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
        }

        public virtual bool onAttack(AttackTactics pAttackTactics)
        {
            return false;
        }

        public virtual void onCalcReleaseDamage(AttackTactics pAttackTactics, bool pCrit, ref BigNumberAlpha pDamage)
        {
        }

        public virtual bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            return false;
        }

        public virtual void onSkillCastFinished()
        {
        }

        public virtual void onDoskill(SkillBehavior pSkill)
        {
        }

        public virtual Rect getEffectRange()
        {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        public bool hasTargetDebug()
        {
            return hasTarget();
        }
    }
}
