/*
 * The shared base for tap mechanics. It keeps an energy meter, collects presses from touch input
 * and from a synthetic auto tap list, and hands them to subclass hooks. The controller calls
 * onManagedUpdate every frame and handlePointerDown on presses. Each update advances a drain after
 * a special, runs auto tap and onUpdate, and releases the hold once no touch, mouse button or auto
 * point remains. Energy rates come from the king's attributes in updateData, and every change is
 * reported as a percent event from 0 to 100. It also computes normal and ultimate damage and
 * applies hits with optional extra effects.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;
using System;

namespace BraleVex
{
    public abstract class TapMechanic
    {
        /// <summary>
        /// Never negative. setEnergy allows values above mMaxEnergy and caps only the reported
        /// percent.
        /// </summary>
        private float mCurrentEnergy;
        protected float mMaxEnergy;
        private float mEnergyAddEachTap;
        protected float mEnergyReducePersecond;
        private float mEnergyAddPerSecond;
        private float mEnergyInactiveThreshold;
        protected float mSecondsElapsed;
        protected float mDownTime;
        protected bool mIsDown;
        protected GameManager mGameManager;
        protected float mTotalDrainSeconds;
        private float mDrainSecondsElapsed;
        private bool mDraining;
        private float mSpecialDamageMultiplier = 1;
        private System.Collections.Generic.List<TapPoint> mActiveTapPoints = new System.Collections.Generic.List<TapPoint>();
        /// <summary>
        /// Synthetic presses added by subclasses when auto tap is on. handlePointerDown and
        /// getActivePointById treat them like touches.
        /// </summary>
        protected System.Collections.Generic.List<TapPoint> mAutoTapPoints = new System.Collections.Generic.List<TapPoint>();
        private float mReleaseSecondsElapsed;

        protected abstract bool dealNormalAttack(TapPoint pPointerPosition);

        protected abstract bool dealSpecialAttack(TapPoint pPointerPosition);

        public void setGameManager(GameManager pGameManager)
        {
            mGameManager = pGameManager;
        }

        protected float getCurrentEnergy()
        {
            return mCurrentEnergy;
        }

        /// <summary>
        /// With a maximum of 200, setting 250 stores 250 and reports 100, while setting -5 stores 0
        /// and reports 0. With a maximum of 0 the percent is always 0.
        /// </summary>
        public void setEnergy(float pEnergy)
        {
            float value = pEnergy;
            if (value < 0)
            {
                value = 0;
            }
            mCurrentEnergy = value;
            float currentPercent = 0;
            if (mMaxEnergy > 0)
            {
                currentPercent = getCurrentEnergy() * 100 / mMaxEnergy;
            }
            if (currentPercent > 100)
            {
                currentPercent = 100;
            }
            if (currentPercent < 0)
            {
                currentPercent = 0;
            }
            RGame.getInstance().getEventDispatcher().raise(new TapEnergyChangeEvent(currentPercent));
        }

        public void handlePointerDown()
        {
            collectTapPoint();
            // Presses are ignored while draining. onPointerDown runs once per new touch and once
            // per auto point, and if there are none, mIsDown is left unchanged.
            if (!mDraining)
            {
                if (mActiveTapPoints.Count > 0 || mAutoTapPoints.Count > 0)
                {
                    mReleaseSecondsElapsed = 0;
                    mDownTime = mSecondsElapsed;
                    mIsDown = true;
                    for (int i = 0; i < mActiveTapPoints.Count; i++)
                    {
                        TapPoint pointerPosition = mActiveTapPoints[i];
                        onPointerDown(pointerPosition);
                    }
                    for (int i = 0; i < mAutoTapPoints.Count; i++)
                    {
                        TapPoint pointerPosition = mAutoTapPoints[i];
                        onPointerDown(pointerPosition);
                    }
                }
            }
        }

        private void collectTapPoint(bool pAny = false)
        {
            mActiveTapPoints.Clear();
            int touchCount = Input.touchCount;
            Camera viewCamera = mGameManager.cameraFollower.viewCamera;
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                // With pAny false, only touches that began this frame count. With true, every
                // current touch is kept, which onManagedUpdate uses to track held fingers.
                if (pAny || touch.phase == TouchPhase.Began)
                {
                    mActiveTapPoints.Add(new TapPoint()
                    {
                        id = touch.fingerId,
                        position = viewCamera.ScreenToWorldPoint(touch.position),
                    });
                }
            }
        }

        public void handlePointerUp()
        {
            mAutoTapPoints.Clear();
            mActiveTapPoints.Clear();
            mIsDown = false;
            mReleaseSecondsElapsed = 0;
            // onPointerUp is not called while a drain is running.
            if (!mDraining)
            {
                onPointerUp();
            }
        }

        public void onManagedUpdate(float pSecondsElapsed)
        {
            mSecondsElapsed += pSecondsElapsed;

            if (mDraining)
            {
                mDrainSecondsElapsed += pSecondsElapsed;
                // Energy falls linearly from the maximum to zero over mTotalDrainSeconds: 0.25 s
                // into a 0.5 s drain gives half the maximum. Once the end passes, the drain stops
                // and the same frame goes on to the normal updates.
                float percent = mDrainSecondsElapsed / mTotalDrainSeconds;
                if (percent > 1)
                {
                    percent = 1;
                    mDraining = false;
                }
                float currentEnergy = mMaxEnergy * (1 - percent);
                setEnergy(currentEnergy);
            }

            if (!mDraining)
            {
                if (GameProperties.getInstance().isAutoTap())
                {
                    onAutoTapUpdated(pSecondsElapsed);
                }
                else
                {
                    // Turning auto tap off releases any synthetic press still held.
                    if (mAutoTapPoints.Count > 0)
                    {
                        mAutoTapPoints.Clear();
                        handlePointerUp();
                    }
                }
                onUpdate(pSecondsElapsed);
            }

            if (mActiveTapPoints != null)
            {
                int tmpSize = mActiveTapPoints.Count;
                // Refills the touch list with every current touch. If the list had entries and now
                // no touch, left mouse button or auto point remains, the hold is released.
                collectTapPoint(true);
                if (tmpSize > 0 && Input.touchCount <= 0 && !(Input.GetMouseButton(0)) && mAutoTapPoints.Count <= 0)
                {
                    handlePointerUp();
                }
            }
        }

        protected virtual void onPointerDown(TapPoint pPointerPosition)
        {
            // Each press adds energy here, and holding adds mEnergyAddPerSecond in onUpdate.
            if (mEnergyAddEachTap > 0)
            {
                setEnergy(getCurrentEnergy() + mEnergyAddEachTap);
            }
        }

        protected virtual void onPointerUp()
        {

        }

        protected virtual void onUpdate(float pSecondsElapsed)
        {
            if (mIsDown)
            {
                if (mEnergyAddPerSecond > 0)
                {
                    setEnergy(getCurrentEnergy() + mEnergyAddPerSecond * pSecondsElapsed);
                }
            }
            else
            {
                if (mEnergyReducePersecond > 0)
                {
                    // After a release, decay waits mEnergyInactiveThreshold seconds. Take a
                    // threshold of 2, a decay of 10 per second and 0.5 s frames: the first three
                    // frames only count, then the fourth reaches 2, and from it on each frame
                    // removes 5.
                    if (mReleaseSecondsElapsed < mEnergyInactiveThreshold)
                    {
                        mReleaseSecondsElapsed += pSecondsElapsed;
                    }
                    if (mReleaseSecondsElapsed >= mEnergyInactiveThreshold)
                    {
                        setEnergy(getCurrentEnergy() - mEnergyReducePersecond * pSecondsElapsed);
                    }
                }
            }
        }

        protected bool isMaxEnergy()
        {
            // False while draining, so a full meter during a drain cannot trigger another special.
            return !mDraining && getCurrentEnergy() >= mMaxEnergy;
        }

        protected bool isOutOfEnergy()
        {
            return getCurrentEnergy() <= 0;
        }

        /// <summary>
        /// Clears the hold and all points and starts a 0.5 s drain, which onManagedUpdate advances.
        /// mSecondsElapsed restarts at zero.
        /// </summary>
        protected virtual void drainEnergy()
        {
            mAutoTapPoints.Clear();
            mActiveTapPoints.Clear();
            mDownTime = 0;
            mSecondsElapsed = 0;
            mIsDown = false;
            mTotalDrainSeconds = 0.5f;
            mDrainSecondsElapsed = 0;
            mDraining = true;
        }

        public virtual void reset()
        {
            mAutoTapPoints.Clear();
            mActiveTapPoints.Clear();
            mDownTime = 0;
            mSecondsElapsed = 0;
            mIsDown = false;
            mTotalDrainSeconds = 0;
            mDraining = false;
            mDrainSecondsElapsed = 0;
            setEnergy(0);
        }

        public virtual void updateData(GameCharacterController pKing)
        {
            CharacterData data = pKing.getData();
            mMaxEnergy = data.GetAttributeValue(85);
            mEnergyAddEachTap = data.GetAttributeValue(86);
            // Attribute 88 is negated, so a negative attribute gives decay and a positive one
            // disables it, because onUpdate only decays when the rate is above zero.
            mEnergyReducePersecond = -data.GetAttributeValue(88);
            mEnergyAddPerSecond = data.GetAttributeValue(87);
            mEnergyInactiveThreshold = data.GetAttributeValue(89);
            // The special multiplier starts at attribute 90 and is buffed by artifact bonus 113
            // when that is non-zero. It is then scaled by attribute 153 as a percent, so a
            // multiplier of 2 with 50 becomes 1.
            mSpecialDamageMultiplier = data.GetAttributeValue(90);
            float bonusSpecial = data.getHeroData().getArtifactBonus().getAttribute(new int[] { 113 });
            if (bonusSpecial != 0)
            {
                mSpecialDamageMultiplier = LogicGeneral.calcBuffValue(mSpecialDamageMultiplier, bonusSpecial);
            }
            float reducer = data.GetAttributeValue(153);
            if (reducer != 0)
            {
                mSpecialDamageMultiplier *= reducer / 100;
            }
        }

        public float GetAttributeValue(int pId)
        {
            // Reads from the current allied tower on each call, and gives 0 when there is none.
            GameCharacterController hero = mGameManager.getMyTower(GameCharacterType.ALLIES);
            if (hero)
            {
                return hero.getData().GetAttributeValue(pId);
            }
            return 0;
        }

        private float getSpecialDamageMultiplier()
        {
            return mSpecialDamageMultiplier;
        }

        public Vector2 getTouchPosition(Vector2 pPoint)
        {
            return mGameManager.cameraFollower.viewCamera.ScreenToWorldPoint(pPoint);
        }

        protected TapPoint getActivePointById(int pId)
        {
            for (int i = 0; i < mActiveTapPoints.Count; i++)
            {
                TapPoint point = mActiveTapPoints[i];
                if (point.id == pId)
                {
                    return point;
                }
            }
            for (int i = 0; i < mAutoTapPoints.Count; i++)
            {
                TapPoint point = mAutoTapPoints[i];
                if (point.id == pId)
                {
                    return point;
                }
            }
            // Falls back to the first touch when the id is not found.
            return mActiveTapPoints[0];
        }

        public BigNumberAlpha calcUltimateDamage()
        {
            AttackController attackController = mGameManager.getMyTower(GameCharacterType.ALLIES).getAttackController();
            AttackData normalAttackData = attackController.getMainAttackData();
            DamageInfo attackInfo = attackController.calcReleaseDamage(normalAttackData, false, false);
            // Starts from the main attack's release damage and scales it by the special
            // multiplier. With a percent chance from attribute 154, it is also buffed by attribute
            // 155.
            BigNumberAlpha damage = attackInfo.damage;
            damage *= getSpecialDamageMultiplier();
            if (MathUtils.randomChance(GetAttributeValue(154), 100))
            {
                float pctBuff = GetAttributeValue(155);
                if (pctBuff != 0)
                {
                    damage = LogicGeneral.calcBuffValue(damage, pctBuff);
                }
            }
            return damage;
        }

        public BigNumberAlpha calcNormalDamage()
        {
            AttackController attackController = mGameManager.getMyTower(GameCharacterType.ALLIES).getAttackController();
            AttackData normalAttackData = attackController.getMainAttackData();
            DamageInfo attackInfo = attackController.calcReleaseDamage(normalAttackData, false, false);
            BigNumberAlpha damage = attackInfo.damage;
            // Uses the same base damage with only the attribute 150 buff, without the special
            // multiplier.
            float bonusNormal = GetAttributeValue(150);
            if (bonusNormal != 0)
            {
                damage = LogicGeneral.calcBuffValue(damage, bonusNormal);
            }
            return damage;
        }

        protected GameCharacterController getRandomEnemy()
        {
            return getRandomEnemyExcludes(null);
        }

        protected GameCharacterController getRandomEnemyExcludes(List<GameCharacterController> pTargets)
        {
            if (mEnemies == null)
            {
                mEnemies = new List<GameCharacterController>();
            }
            mEnemies.Clear();
            List<GameCharacterController> allTargets = mGameManager.getAliveEnemies();
            int size = allTargets.Count;
            for (int i = 0; i < size; i++)
            {
                GameCharacterController target = allTargets[i];
                if (target.canBeTarget(GameCharacterType.ALLIES))
                {
                    // Enemies in pTargets are excluded, and null excludes none. The method returns
                    // null when no targetable enemy remains.
                    if (pTargets == null || !pTargets.Contains(target))
                    {
                        mEnemies.Add(target);
                    }
                }
            }
            if (mEnemies.Count <= 0)
            {
                return null;
            }
            return MathUtils.random(mEnemies);
        }

        /// <summary>
        /// A scratch list for getRandomEnemyExcludes, created on first use and cleared on each
        /// call.
        /// </summary>
        private List<GameCharacterController> mEnemies;

        protected GameCharacterController getNearestEnemy(Vector3 pPointerPosition)
        {
            return mGameManager.getNearestEnemyOf(GameCharacterType.ALLIES, pPointerPosition);
        }

        protected virtual void onAutoTapUpdated(float pSecondsElapsed)
        {
        }

        public void dealDamage(GameCharacterController pTarget, BigNumberAlpha pDamage, params int[] pAtts)
        {
            GameCharacterController allyTower = mGameManager.getMyTower(GameCharacterType.ALLIES);
            float hpQuantityMultipler = 0;
            float hpQuantityCap = 0;
            // First pass: if 91 is among pAtts, the hit's hpQuantity multiplier and cap slots are
            // filled from attributes 91 and 25.
            if (pAtts != null)
            {
                for (int i = 0; i < pAtts.Length; i++)
                {
                    int att = pAtts[i];
                    switch (att)
                    {
                        case 91:
                            hpQuantityMultipler = GetAttributeValue(91);
                            hpQuantityCap = GetAttributeValue(25);
                            break;
                    }
                }
            }
            // Slots 0 and 1 carry attributes 161 and 162 on every hit.
            AttackInfo attackInfo = new AttackInfo() { killer = allyTower, damage = pDamage }
                .AddAttribuleValue(0, GetAttributeValue(161))
                .AddAttribuleValue(1, GetAttributeValue(162))
                .AddAttribuleValue(2, hpQuantityMultipler)
                .AddAttribuleValue(3, hpQuantityCap);
            pTarget.getHit(attackInfo, false);

            // The second pass runs only if the target survived. 163 may add an EffectHpQuantity
            // based on the tower's main damage, and 164 or 165 may poison the target. Each needs a
            // chance roll and a positive attribute 25.
            if (pAtts != null && pTarget.getCharacterState().isAlive())
            {
                for (int i = 0; i < pAtts.Length; i++)
                {
                    int att = pAtts[i];
                    switch (att)
                    {
                        case 163:
                            if (MathUtils.randomChance(GetAttributeValue(att) + 100, 100))
                            {
                                float hpQuantityCap2 = GetAttributeValue(25);
                                if (hpQuantityCap2 > 0)
                                {
                                    EffectHpQuantity hpQuantityEffect =
                                        pTarget.addEffect(this, GameEffect.HP_QUANTITY, hpQuantityCap2, -1) as EffectHpQuantity;
                                    if (hpQuantityEffect != null)
                                    {
                                        hpQuantityEffect.addEffect(allyTower, allyTower.getMainDamage());
                                    }
                                }
                            }
                            break;
                        case 164:
                        case 165:
                            if (MathUtils.randomChance(GetAttributeValue(att), 100))
                            {
                                float hpDOTCap = GetAttributeValue(25);
                                if (hpDOTCap > 0)
                                {
                                    pTarget.addEffect(this, GameEffect.POISONED, hpDOTCap, -10);
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
