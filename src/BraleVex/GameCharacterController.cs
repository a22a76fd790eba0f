/*
 * Runs one pooled battle character: it owns per-character sub-controllers and drives them each
 * frame from Update. The state, health, movement, crit and z-order components are added to the
 * object. The animation, attack and skill controllers come from whichever GameCharacterInfo form
 * is active and are swapped when the character transforms. The lifecycle is preCreate/onCreate,
 * then setData to cache HP, damage, attack speed and skin, then startGame. Each frame,
 * onManagedUpdate updates the sub-controllers, facing, the king-following movement and, while the
 * game runs, battle logic. Incoming damage passes through getHit's pipeline of reflect, evasion,
 * block, absorb, shields and armor/resistance before HP is subtracted and death or stun is
 * handled.
 */
using Firebase.Analytics;
using ralderix;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;
using static Spine.AnimationState;

namespace BraleVex
{
    /// <summary>
    /// Subclasses must implement onKilled and may override targeting, facing, hit handling and pool
    /// hooks. onItemObtain and onItemFree are the pool's hooks for reusing an instance.
    /// </summary>
    public abstract class GameCharacterController : MonoBehaviour, IPoolItem 
    {
        //Components
        private GameCharacterInfo mCharacterInfo = null;
        /// <summary>
        /// preCreate and onCreate add these components only when the field is still null, so a
        /// pooled instance never gains duplicate components.
        /// </summary>
        private CharacterStateController mCharacterState = null;
        private HealthController mHealthController = null;
        private MovementController mMovementController = null;
        private ZOrderController mZOrderController = null;
        /// <summary>
        /// The animation, attack and skill controllers are not added here. setCharacterInfo
        /// replaces them with the ones owned by the active GameCharacterInfo.
        /// </summary>
        private AnimationController mAnimationController = null;
        private AttackController mAttackController = null;
        private CritAttackController mCritAttackController = null;
        private SkillController mSkillController = null;
        private CharacterDebugController mCharacterDebugController = null;

        /// <summary>
        /// Only setData with pResetHp true stores this. refreshHp, refreshDamage, getMoveSpeed,
        /// getArmor and collectBounty all read it.
        /// </summary>
        private CharacterData mCharacterData = null;
        private GameManager mGameManager = null;

        /// <summary>
        /// This is the side the character was spawned on. getCharacterType can report the opposite
        /// side while effect 19 is active, so side checks elsewhere go through that method instead.
        /// </summary>
        private GameCharacterType mCharacterType = GameCharacterType.ALLIES;

        private bool mCharacterReady = false;
        /// <summary>
        /// These are world-space rects rebuilt from the active info's local rects each time a rect
        /// getter is called.
        /// </summary>
        private Rect mCollisionRect, mVisibleRect, mTouchRect;
        private bool mFlipHorizontal = false;

        /// <summary>
        /// The death delay is counted down in the DEATH branch of updateBaseInfo. freeCharacter
        /// runs when it drops to zero or below.
        /// </summary>
        private float mSecondsDelayToFree = 0;
        /// <summary>
        /// Filled by onBlocked and counted down in updateBattleLogic. The character returns to idle
        /// once it reaches zero.
        /// </summary>
        private float mSecondsBlocked = 0;
        /// <summary>
        /// Counted down in updateBaseInfo. isAnimationFinished reports true once it is zero or
        /// negative.
        /// </summary>
        private float mSecondsToFinishAnimation = 0;

        private int mLane = 1;

        /// <summary>
        /// updateBaseInfo only recomputes this while it is false. Once it becomes true it stays
        /// true until resetCharacter or setInsideGameView clears it.
        /// </summary>
        private bool mInsideGameView = false;
        /// <summary>
        /// This offset is added to the tower's position or standing position to get this
        /// character's own slot in the formation.
        /// </summary>
        private Vector3 mLinkStandingPoint = Vector3.zero;
        /// <summary>
        /// continueMoving walks toward this point, and followKingHelper rewrites it as the
        /// formation advances.
        /// </summary>
        private Vector3 mStandPosition;

        /// <summary>
        /// A standing point requested through setNextStandingPosition is held here. It is applied
        /// on the next setToIdle, or when an off-screen character stops moving.
        /// </summary>
        private bool mStandingPointChange = false;
        private Vector3 mNewStandingPosition;
        /// <summary>
        /// This multiplies the facing sign in turnFaceTo. onCreate sets it to 1, and a value of -1
        /// inverts every left/right request.
        /// </summary>
        private int mInitDirection = 0;
        /// <summary>
        /// This is 1 for allies and -1 for enemies, kept in step by setCharacterType.
        /// </summary>
        private int mAttackDirection = 1; 

        private DurationEffectManager mDurationEffectManager = null;

        /// <summary>
        /// A value of -1 means no delay countdown is running in the king branch of
        /// followKingHelper.
        /// </summary>
        private float tFollowKingDelayUnionSeconds = -1;

        /// <summary>
        /// The last info is the form that was just deactivated by setCharacterInfo. The default
        /// info is the form restored by onItemObtain and transformAgain.
        /// </summary>
        private GameCharacterInfo mLastCharacterInfo, mDefaultCharacterInfo;

        /// <summary>
        /// This is the pool that freeCharacter returns the instance to. While it is null,
        /// freeCharacter does nothing.
        /// </summary>
        private Pool<GameCharacterController> mPool = null;

        private A13TinkerBell mTinkerBell = null;
        private bool mHoldingForTinkerBell = false;

        /// <summary>
        /// While set, canReceiveDamage returns false and onBlocked refuses to stagger the
        /// character.
        /// </summary>
        private bool mInvincible = false;

        /// <summary>
        /// Returns 0 until preCreate or onCreate has created the z-order controller.
        /// </summary>
        public int getCurrentZOrder()
        {
            if (mZOrderController != null)
            {
                return mZOrderController.getCurrentZOrder();
            }
            return 0;
        }

        public GameCharacterController setPool(Pool<GameCharacterController> pPool)
        {
            mPool = pPool;
            return this;
        }

        public DurationEffectManager getDurationEffectManager()
        {
            return mDurationEffectManager;
        }

        public GameCharacterInfo getGameCharacterInfo()
        {
            return mCharacterInfo;
        }

        public GameCharacterInfo getDefaultCharacterInfo()
        {
            return mDefaultCharacterInfo;
        }

        public CharacterData getData()
        {
            return mCharacterData;
        }



        public CharacterStateController getCharacterState()
        {
            return mCharacterState;
        }

        public MovementController getMovementController()
        {
            return mMovementController;
        }

        public HealthController getHealthController()
        {
            return mHealthController;
        }

        public AnimationController getAnimationController()
        {
            return mAnimationController;
        }

        public AttackController getAttackController()
        {
            return mAttackController;
        }

        public SkillController getSkillController()
        {
            return mSkillController;
        }

        public GameManager getGameManager()
        {
            return mGameManager;
        }

        /// <summary>
        /// Measures from the facing edges rather than the centres. The character further right uses
        /// its left edge, and the other character uses its right edge. For example, rect1 spanning
        /// x 5..7 and rect2 spanning x 1..3 give p1.x = 5 and p2.x = 3 at each rect's vertical
        /// centre. LogicGeneral.getBattleDistance turns those two points into the result.
        /// </summary>
        public float getDistanceToTarget(GameCharacterController pTarget)
        {
            Rect rect1 = getCollisionRect(), rect2 = pTarget.getCollisionRect();
            Vector2 rect1Center = rect1.center, rect2Center = rect2.center;
            bool rightThanEnemy = (rect1Center.x >= rect2Center.x);
            Vector3 p1 = rightThanEnemy ? new Vector3(rect1.xMin, rect1Center.y) : new Vector3(rect1.xMax, rect1Center.y);
            Vector3 p2 = rightThanEnemy ? new Vector3(rect2.xMax, rect2Center.y) : new Vector3(rect2.xMin, rect2Center.y);
            return LogicGeneral.getBattleDistance(p1, p2);
        }

        public GameCharacterController setCharacterReady(bool pReady)
        {
            mCharacterReady = pReady;
            return this;
        }

        public bool isCharacterReady()
        {
            return mCharacterReady;
        }

        /// <summary>
        /// A character is targetable only when it is ready, has entered the view and is on a
        /// different side from the attacker, using the possibly swapped side from getCharacterType.
        /// It must also not be in the death, deinit, retreat or victory state.
        /// </summary>
        public virtual bool canBeTarget(GameCharacterType pAttackerType)
        {
            if (isCharacterReady() && mInsideGameView && (pAttackerType != getCharacterType()))
            {
                CharacterStateController lState = getCharacterState();
                return !(lState.isState(CharacterState.DEATH) || lState.isState(CharacterState.DEINIT) || lState.isState(CharacterState.RETREAT) || lState.isState(CharacterState.VICTORY));
            }
            return false;
        }

        /// <summary>
        /// While effect 19 is active the reported side is inverted. Allies then act as enemies and
        /// the reverse, which flips every army, tower and targeting lookup that uses this method.
        /// </summary>
        public GameCharacterType getCharacterType()
        {
            if (getDurationEffectManager().hasActiveEffect(19))
            {
                return (mCharacterType == GameCharacterType.ALLIES) ? GameCharacterType.ENEMY : GameCharacterType.ALLIES;
            }
            return mCharacterType;
        }

        /// <summary>
        /// Updates the attack direction along with the side. Effect-based side swaps do not touch
        /// either field.
        /// </summary>
        public virtual GameCharacterController setCharacterType(GameCharacterType pCharacterType)
        {
            mCharacterType = pCharacterType;
            mAttackDirection = (mCharacterType == GameCharacterType.ALLIES) ? 1 : -1;
            return this;
        }

        private int getAttackDirection()
        {
            return mAttackDirection;
        }

        /// <summary>
        /// Accumulates frame time for the 0.05-second throttle in followKing.
        /// </summary>
        private float tFollowKingSecondsElapsed = 0;

        /// <summary>
        /// The rect is recomputed from the current transform on every call. Rect is a struct, so
        /// callers get a copy and cannot change the cached value.
        /// </summary>
        public Rect getCollisionRect()
        {
            updateRectTransform(ref mCollisionRect, ref mCharacterInfo.collisionRect);
            return mCollisionRect;
        }

        public Rect getVisibleRect()
        {
            updateRectTransform(ref mVisibleRect, ref mCharacterInfo.visibleRect);
            return mVisibleRect;
        }

        public Rect getTouchRect()
        {
            updateRectTransform(ref mTouchRect, ref mCharacterInfo.touchRect);
            return mTouchRect;
        }

        /// <summary>
        /// Offsets the base rect by the world position. When facing left it mirrors the rect about
        /// the character's x. For example, at x = 10 with base x 0.5 and width 2, facing right
        /// gives 10.5..12.5 and facing left gives 10 - 0.5 - 2 = 7.5..9.5.
        /// </summary>
        private void updateRectTransform(ref Rect pUpdateRect, ref Rect pBaseRect)
        {
            var lCurrentPosition = transform.position;
            if (mFlipHorizontal)
            {
                pUpdateRect.Set(lCurrentPosition.x - pBaseRect.x - pBaseRect.width, lCurrentPosition.y + pBaseRect.y, pBaseRect.width, pBaseRect.height);
            }
            else
            {
                pUpdateRect.Set(lCurrentPosition.x + pBaseRect.x, lCurrentPosition.y + pBaseRect.y, pBaseRect.width, pBaseRect.height);
            }
        }

        public bool checkTouchCollision(Vector2 pTouchPosition)
        {
            return (getTouchRect().Contains(pTouchPosition));
        }

        public int getLane()
        {
            return mLane;
        }

        public GameCharacterController setLane(int pLane)
        {
            mLane = pLane;
            return this;
        }

        public Vector3 getStandingPosition()
        {
            return mStandPosition;
        }

        public GameCharacterController setStandingPosition(Vector3 pPosition)
        {
            mStandPosition = pPosition;
            return this;
        }

        public GameCharacterController setLinkStandingPosition(Vector3 pPosition)
        {
            mLinkStandingPoint = pPosition;
            return this;
        }

        /// <summary>
        /// The new point is not applied straight away. It is held until setToIdle, or until
        /// updateBaseInfo sees the character stopped outside the view.
        /// </summary>
        public GameCharacterController setNextStandingPosition(Vector3 pPosition)
        {
            mNewStandingPosition = pPosition;
            mStandingPointChange = true;
            return this;
        }

        public GameCharacterController setInsideGameView(bool pInside)
        {
            mInsideGameView = pInside;
            return this;
        }

        public bool isInsideGameView()
        {
            return mInsideGameView;
        }

        public GameCharacterController setSecondsDelayToFinishAnimation(float pSeconds)
        {
            mSecondsToFinishAnimation = pSeconds;
            return this;
        }

        public bool isAnimationFinished()
        {
            return mSecondsToFinishAnimation <= 0;
        }

        /// <summary>
        /// Movement is stopped before the state changes. The victory state excludes the character
        /// from targeting and damage.
        /// </summary>
        public void setToWin()
        {
            getMovementController().stopMoving();
            getCharacterState().setCurrentState(CharacterState.VICTORY);
        }

        /// <summary>
        /// Faces the current enemy if there is one. Otherwise allies face right and enemies face
        /// left, through turnFaceTo and mInitDirection. A standing point queued by
        /// setNextStandingPosition is applied last.
        /// </summary>
        public void setToIdle()
        {
            getCharacterState().setCurrentState(CharacterState.IDLE);
            getMovementController().stopMoving();
            var currentEnemy = getAttackController().getCurrentEnemy();
            if (currentEnemy != null)
            {
                turnFaceToTarget(currentEnemy);
            }
            else
            {
                turnFaceTo(getCharacterType() == GameCharacterType.ALLIES ? false : true);
            }
            if (mStandingPointChange)
            {
                mStandPosition = mNewStandingPosition;
                mStandingPointChange = false;
            }
        }

        /// <summary>
        /// While casting, canReceiveDamage returns false and canTransformTo refuses.
        /// </summary>
        public void setToCastingSkill()
        {
            getCharacterState().setCurrentState(CharacterState.CASTING_SKILL);
            getMovementController().stopMoving();
        }

        /// <summary>
        /// Runs the full setData path again, which recomputes every cached stat and resets health
        /// to the new maximum.
        /// </summary>
        public GameCharacterController fullFillHp()
        {
            return setData(getData(), true);
        }

        /// <summary>
        /// With pResetHp true, the data is stored and HP, damage, attack speed and skin are
        /// refreshed before the health controller is reset to the new max HP. The order matters
        /// because resetData reads getMaxHp. With pResetHp false, the stored data and cached stats
        /// stay as they were. In that case only the attack controller, and a skill controller with
        /// no skills yet, receive pCharacterData.
        /// </summary>
        public GameCharacterController setData(CharacterData pCharacterData, bool pResetHp = true)
        {
            if (pResetHp)
            {
                mCharacterData = pCharacterData;
                refreshHp();
                refreshDamage();
                refreshAtkSpeed(true);
                refreshSkin();
                mHealthController.resetData(getMaxHp(), false);
            }
            getAttackController().setCharacterData(pCharacterData);
            // Equipment is loaded only while the skill controller has no skills. Repeated setData
            // calls therefore do not load it again.
            if (mSkillController != null && mSkillController.getTotalSkill() <= 0)
            {
                mSkillController.refreshEquip(pCharacterData);
            }
            return this;
        }

        /// <summary>
        /// Initializes the Spine skeleton if needed. It applies the equipped skin only when the
        /// skeleton data contains that skin id, and other hero types keep their current skin. The
        /// handler is removed before it is added, so repeated refreshes leave a single subscription
        /// on the hero or leader data.
        /// </summary>
        private void refreshSkin()
        {
            if (mCharacterData == null)
            {
                return;
            }
            var skeletonAnim = mAnimationController.getAnimation();
            if (skeletonAnim.skeleton == null)
            {
                skeletonAnim.Initialize(true);
            }
            IHeroData heroData = mCharacterData.getHeroData();
            bool isHero = heroData.getHeroType() == HeroType.HERO;
            bool isLeader = heroData.getHeroType() == HeroType.LEADER;
            var heroId = heroData.getId();
            if (isHero)
            {
                HeroData hero = GameData.getInstance().heroesGroup.getHero(heroId);
                var skin = hero.GetEquipedSkin();
                if (skin != null && skeletonAnim.skeleton.data.ContainSkin(skin.baseData.skinId))
                {
                    skeletonAnim.initialSkinName = skin.baseData.skinId;
                    skeletonAnim.RefreshRenderer();
                    skeletonAnim.skeleton.SetSkin(skin.baseData.skinId);
                }
                hero.onSkinChanged -= onSkinChanged;
                hero.onSkinChanged += onSkinChanged;
            }
            else if (isLeader)
            {
                LeaderData leaderData = GameData.getInstance().leadersGroup.GetLeader(heroId);
                var skin = leaderData.GetEquipedSkin();
                if (skin != null && skeletonAnim.skeleton.data.ContainSkin(skin.baseData.skinId))
                {
                    skeletonAnim.initialSkinName = skin.baseData.skinId;
                    skeletonAnim.RefreshRenderer();
                    skeletonAnim.skeleton.SetSkin(skin.baseData.skinId);
                }
                leaderData.onSkinChanged -= onSkinChanged;
                leaderData.onSkinChanged += onSkinChanged;
            }
        }

        /// <summary>
        /// Fires when the equipped skin of the subscribed hero or leader changes, and re-reads it
        /// through refreshSkin.
        /// </summary>
        private void onSkinChanged()
        {
            refreshSkin();
        }

        /// <summary>
        /// Does nothing when the given info is already active. Otherwise it hides the old form,
        /// shows and initializes the new one, and resets the old animation and attack controllers
        /// before their references are replaced. It then wires the new controllers back to this
        /// character. It needs mHealthController and the game manager already set, so preCreate or
        /// onCreate must run first.
        /// </summary>
        private void setCharacterInfo(GameCharacterInfo pCharacterInfo)
        {
            if (mCharacterInfo == null || mCharacterInfo != pCharacterInfo)
            {
                mLastCharacterInfo = mCharacterInfo;
                if (mLastCharacterInfo != null)
                {
                    mLastCharacterInfo.gameObject.SetActive(false);
                }
                mCharacterInfo = pCharacterInfo;
                mCharacterInfo.gameObject.SetActive(true);
                mCharacterInfo.init(getGameManager());
                if (mAnimationController != null)
                {
                    mAnimationController.resetGame();
                }
                if (mAttackController != null)
                {
                    mAttackController.resetGame();
                }
                mAnimationController = mCharacterInfo.getAnimationController();
                mAttackController = mCharacterInfo.getAttackController();
                mSkillController = mCharacterInfo.getSkillController();
                // The Unity object truth test passes only when the new form has a live HP bar
                // assigned. If it has none, the health controller keeps its previous bar.
                if (mCharacterInfo.hpProgress)
                {
                    mHealthController.hpProgress = mCharacterInfo.hpProgress;
                    // The bar colour uses the spawned side field directly, not the effect-adjusted
                    // side.
                    getHealthController().updateHpProgressColor(mCharacterType);
                }
                getAnimationController().setCharacterStateController(this);
                mAttackController.setInfo(this, mCritAttackController);
                if (mSkillController != null)
                {
                    mSkillController.setCharacter(this);
                }
            }
        }

        /// <summary>
        /// Forms are compared by object name, so two info objects with the same name count as the
        /// same form. Any transform is refused while a skill is being cast.
        /// </summary>
        public bool canTransformTo(GameCharacterInfo pCharacterInfo)
        {
            return (getCharacterState().notState(CharacterState.CASTING_SKILL) && (mCharacterInfo == null || mCharacterInfo.name != pCharacterInfo.name));
        }

        /// <summary>
        /// Called at the end of onDeath, after bounty collection and the death event.
        /// </summary>
        protected abstract void onKilled(GameCharacterController pKiller);

        public Vector3 getAttackTriggerPoint()
        {
            return getAnimationController().getAttackTriggerPoint(this);
        }

        public bool isFaceToLeft()
        {
            return mFlipHorizontal;
        }

        public void setInitDirection(int pDirection)
        {
            mInitDirection = pDirection;
        }

        /// <summary>
        /// Both army lookups use the possibly swapped side from getCharacterType, so a side-swapped
        /// character counts the other army as its own.
        /// </summary>
        public List<GameCharacterController> getMySideArmy()
        {
            return (getCharacterType() == GameCharacterType.ENEMY) ? getGameManager().getAliveEnemies() : getGameManager().getAliveTroops();
        }

        public List<GameCharacterController> getOpponentArmy()
        {
            return (getCharacterType() == GameCharacterType.ENEMY) ? getGameManager().getAliveTroops() : getGameManager().getAliveEnemies();
        }

        public GameCharacterController getMyTower()
        {
            return getGameManager().getMyTower(getCharacterType());
        }

        public GameCharacterController getOpponentTower()
        {
            return getGameManager().getOpponentTower(getCharacterType());
        }

        public GameCharacterController setTinkerBell(A13TinkerBell pTinkerBell, bool pHolding)
        {
            mTinkerBell = pTinkerBell;
            mHoldingForTinkerBell = pHolding;
            return this;
        }

        /// <summary>
        /// Clears only the reference. The holding flag set by setTinkerBell keeps its value.
        /// </summary>
        public GameCharacterController releaseTinker()
        {
            mTinkerBell = null;
            return this;
        }

        public bool hasTinkerBell()
        {
            return mTinkerBell != null;
        }

        public ZOrderController getZOrderController()
        {
            return mZOrderController;
        }

        public GameCharacterController setInvincible(bool pEnable)
        {
            mInvincible = pEnable;
            return this;
        }

        /// <summary>
        /// Returns Vector3.zero when there is no tower. When this character is at or behind its
        /// slot, regroup waiting ends and mMoveBuff may speed it up. For example, a tower speed of
        /// 4 × 1.5 = 6 against an own speed of 3 while the tower is moving gives a buff of 2. A
        /// regrouping character already ahead of its slot targets its own position and holds.
        /// Otherwise the target is the slot plus 10 on x, capped at the tower's x plus its looking
        /// sight.
        /// </summary>
        private Vector3 updateNonKingStandingPoint()
        {
            var targetPosition = Vector3.zero;
            GameCharacterController kingTower = getMyTower();
            if (kingTower != null)
            {
                var myPosition = transform.position;
                var kingPosition = kingTower.transform.position + mLinkStandingPoint;
                // Assumes the army advances toward +x, so being at or left of the slot means
                // lagging behind.
                if (kingPosition.x >= myPosition.x)
                {
                    mWaitingForRegroup = false;
                    var kingMoveSpeed = kingTower.getData().getMoveSpeed() * 1.5f;
                    var myMoveSpeed = getData().getMoveSpeed();
                    mMoveBuff = 1f;
                    //when the King accelerates --> non-king characters can accelerate too ( < King's MaxSpeed)
                    if (kingMoveSpeed >= myMoveSpeed && kingTower.getCharacterState().isState(CharacterState.MOVING))
                    {
                        mMoveBuff = kingMoveSpeed / myMoveSpeed;
                    }
                }
                if (mWaitingForRegroup)
                {
                    if (kingPosition.x < myPosition.x)
                    {
                        targetPosition = myPosition;
                    }
                    else
                    {
                        targetPosition = kingPosition;
                    }
                }
                else
                {
                    // The extra 10 units keep a non-regrouping follower walking ahead. The
                    // looking-sight cap below stops it from outrunning the tower's view. For
                    // example, a slot at 18 targets 28, which is capped to 25 for a tower at 20
                    // with sight 5.
                    targetPosition = kingPosition + new Vector3(10, 0);
                }
                var kingX = kingTower.transform.position.x + kingTower.getData().getLookingSight();
                if (targetPosition.x > kingX)
                {
                    targetPosition = new Vector3(kingX, targetPosition.y, targetPosition.z);
                }
            }
            return targetPosition;
        }

        #region Game Handling

        /// <summary>
        /// Uses the game-time delta from GameProperties, so every character advances by the same
        /// game-controlled step rather than raw frame time.
        /// </summary>
        void Update()
        {
            onManagedUpdate(GameProperties.getInstance().getGameTimeDelta());
        }

        /// <summary>
        /// The dummy pig is freed for the current form before switching back to the default form,
        /// so a transformed form is not left allocated. resetCharacter then clears the per-battle
        /// state.
        /// </summary>
        public virtual void onItemObtain()
        {
            gameObject.SetActive(true);
            transform.localRotation = Quaternion.identity;
            getGameManager().getPoolsManager().freeDummyPig(mCharacterInfo);
            setCharacterInfo(mDefaultCharacterInfo);
            resetCharacter();
        }

        /// <summary>
        /// Effects, attack state and movement are cleared before the object is deactivated. The
        /// DEINIT state and the not-ready flag keep canBeTarget and onManagedUpdate from acting on
        /// it.
        /// </summary>
        public virtual void onItemFree()
        {
            clearAllFx();
            getAttackController().resetGame();
            getMovementController().stopMoving();
            setCharacterReady(false);
            mCharacterState.setCurrentState(CharacterState.DEINIT);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds the same components as onCreate but without a game manager, effect manager or
        /// rects. Because of the null checks, the two methods can run in either order without
        /// duplicating components.
        /// </summary>
        public void preCreate(GameCharacterInfo pInfo)
        {
            if (mCharacterState == null)
            {
                mCharacterState = gameObject.AddComponent<CharacterStateController>();
            }
            if (mHealthController == null)
            {
                mHealthController = gameObject.AddComponent<HealthController>().init(this);
            }
            if (mMovementController == null)
            {
                mMovementController = gameObject.AddComponent<MovementController>();
            }
            if (mCritAttackController == null)
            {
                mCritAttackController = gameObject.AddComponent<CritAttackController>();
            }
            if (mZOrderController == null)
            {
                mZOrderController = gameObject.AddComponent<ZOrderController>();
                mZOrderController.init(this);
            }
            mDefaultCharacterInfo = pInfo;
        }

        /// <summary>
        /// This is the full setup. It records the game manager, resets the facing multiplier to 1
        /// and creates a new DurationEffectManager, which drops any earlier effect state. Most
        /// other methods need the manager and effect manager, so this must run before the character
        /// is used.
        /// </summary>
        public virtual GameCharacterController onCreate(GameManager pGameManager, GameCharacterInfo pCharacterInfo)
        {
            mGameManager = pGameManager;
            mInitDirection = 1;
            var characterObject = gameObject;
            if (mCharacterState == null)
            {
                mCharacterState = characterObject.AddComponent<CharacterStateController>();
            }
            if (mHealthController == null)
            {
                mHealthController = characterObject.AddComponent<HealthController>().init(this);
            }
            if (mMovementController == null)
            {
                mMovementController = characterObject.AddComponent<MovementController>();
            }
            if (mCritAttackController == null)
            {
                mCritAttackController = characterObject.AddComponent<CritAttackController>();
            }
            if (mZOrderController == null)
            {
                mZOrderController = characterObject.AddComponent<ZOrderController>();
                mZOrderController.init(this);
            }
            mDefaultCharacterInfo = pCharacterInfo;
            mDurationEffectManager = new DurationEffectManager(this);
            mCollisionRect = new Rect();
            mVisibleRect = new Rect();
            mTouchRect = new Rect();
            return this;
        }

        /// <summary>
        /// Order matters. The form is switched first, which resets the old controllers, then the
        /// new attack controller is reset. Data is applied without an HP reset, and the health
        /// display is refreshed for the new HP bar. Going idle re-faces the character before
        /// z-order is forced to update.
        /// </summary>
        public void transformTo(GameCharacterInfo pCharacterInfo, CharacterData pCharacterData)
        {
            setCharacterInfo(pCharacterInfo);
            getAttackController().resetGame();
            setData(pCharacterData, false);
            mHealthController.refresh();
            setToIdle();
            mZOrderController.updateZ(true);
        }

        /// <summary>
        /// Frees the dummy pig for the current form and returns to the default form while keeping
        /// the current data.
        /// </summary>
        public void transformAgain()
        {
            getGameManager().getPoolsManager().freeDummyPig(mCharacterInfo);
            transformTo(mDefaultCharacterInfo, getData());
        }

        /// <summary>
        /// Resets the skill controller only for KING data. Regroup waiting is turned back on, so
        /// followers hold position until they fall behind the tower again. Renderer state comes
        /// from the default form's renderers manager when it has one.
        /// </summary>
        protected virtual GameCharacterController resetCharacter()
        {
            getAnimationController().resetGame();
            getAttackController().resetGame();
            var pCharacterData = getData();
            if (pCharacterData != null && pCharacterData.getHeroData().getHeroType() == HeroType.KING)
            {
                var skillController = getSkillController();
                if (skillController)
                {
                    skillController.resetGame();
                }
            }
            mTinkerBell = null;
            mInsideGameView = false;
            mSecondsDelayToFree = 0;
            mSecondsBlocked = 0;
            setSecondsDelayToFinishAnimation(0);
            mStandingPointChange = false;
            mWaitingForRegroup = true;
            var lRenderersManager = getDefaultCharacterInfo().renderersManager;
            if (lRenderersManager)
            {
                lRenderersManager.resetCharacter();
            }
            clearAllFx();
            return this;
        }

        /// <summary>
        /// The sign of the x scale sets the facing, and the magnitude is kept with abs. For
        /// example, pLeft true with mInitDirection 1 gives -1, a negative scale and mFlipHorizontal
        /// true. With mInitDirection -1 the same call faces right.
        /// </summary>
        public virtual void turnFaceTo(bool pLeft)
        {
            var newClockWise = (float)(pLeft ? -1 : 1) * mInitDirection;
            var lScale = mCharacterInfo.characterView.transform.localScale;
            mCharacterInfo.characterView.transform.localScale = new Vector3(lScale.x.abs() * newClockWise, lScale.y, lScale.z);
            mFlipHorizontal = newClockWise < 0;
        }

        public void turnFaceToTarget(GameCharacterController pTarget)
        {
            turnFaceTo(pTarget.transform.position.x < transform.position.x);
        }

        /// <summary>
        /// A character that is not ready does nothing, including the death countdown. The order is
        /// sub-controllers, then base info, then battle logic, and battle logic runs only while the
        /// game runs, the character is in view and it is alive.
        /// </summary>
        protected virtual void onManagedUpdate(float pSecondsElapsed)
        {
			if (isCharacterReady())
            {
                getAnimationController().onManagedUpdate(pSecondsElapsed);
                getHealthController().onManagedUpdate(pSecondsElapsed);
                getMovementController().onManagedUpdate(pSecondsElapsed);
                updateBaseInfo(pSecondsElapsed);
                if (getGameManager().isGameRunning() && isInsideGameView() && getCharacterState().isAlive())
                {
                    updateBattleLogic(pSecondsElapsed);
                }
            }
        }

        /// <summary>
        /// Visibility is checked on the horizontal axis only, using half the visible rect's width
        /// around the transform x. For example, a camera at x 0 that is 10 wide shows -5..5. A
        /// character at x 6 with half width 1.5 reaches 4.5, so it counts as inside.
        /// </summary>
        private void updateBaseInfo(float pSecondsElapsed)
        {
            if (!mInsideGameView)
            {
                var myX = transform.position.x;
                var mainCamera = getGameManager().cameraFollower.viewCamera;
                var cameraSize = UIHelper.getCameraSize(mainCamera);
                var visibleRect = getVisibleRect();
                var myVisibleWidth = visibleRect.width * 0.5f;
                mInsideGameView = ((myX + myVisibleWidth) >= (mainCamera.transform.position.x - cameraSize.x * 0.5f)) && ((myX - myVisibleWidth) <= (mainCamera.transform.position.x + cameraSize.x * 0.5f));
            }
            if (mSecondsToFinishAnimation > 0)
            {
                mSecondsToFinishAnimation -= pSecondsElapsed;
            }
            // Whenever the tower stands idle, every follower is sent back into regroup waiting.
            GameCharacterController lKingTower = getMyTower();
            if (lKingTower != null && lKingTower.getCharacterState().isState(CharacterState.IDLE))
            {
                mWaitingForRegroup = true;
            }
            var currentState = (int)getCharacterState().getCurrentState();
            switch (currentState)
            {
                case (int)CharacterState.IDLE:
                    {
                        followKing(pSecondsElapsed);
                    }
                    break;
                case (int)CharacterState.MOVING:
                case (int)CharacterState.RETREAT:
                    {
                        var movingController = getMovementController();
                        var velocityX = movingController.getVelocity().x;
                        // Facing follows the sign of the x velocity, and a zero velocity keeps the
                        // current facing.
                        var flipH = mFlipHorizontal;
                        if (velocityX > 0)
                        {
                            flipH = false;
                        }
                        else if (velocityX < 0)
                        {
                            flipH = true;
                        }
                        if (flipH != mFlipHorizontal)
                        {
                            turnFaceTo(flipH);
                        }
                        // A character outside the view that has stopped is sent on again, so
                        // characters spawned off-screen keep walking in.
                        if (!mInsideGameView && !movingController.isMoving())
                        {
                            if (mStandingPointChange)
                            {
                                mStandPosition = mNewStandingPosition;
                                mStandingPointChange = false;
                            }
                            continueMoving();
                        }
                        // Only the MOVING state follows the tower and drops to idle when movement
                        // ends. Retreating characters keep their state.
                        if (currentState == (int)CharacterState.MOVING)
                        {
                            followKing(pSecondsElapsed);
                            if (!movingController.isMoving())
                            {
                                setToIdle();
                            }
                        }
                    }
                    break;
                case (int)CharacterState.DEATH:
                    {
                        // onDeath sets this to at least 0.001, so the character is always freed
                        // after its death animation time.
                        if (mSecondsDelayToFree > 0)
                        {
                            mSecondsDelayToFree -= pSecondsElapsed;
                            if (mSecondsDelayToFree <= 0)
                            {
                                freeCharacter();
                            }
                        }
                    }
                    break;
            }

            // Runs every frame for ready characters, whatever their state.
            if (mZOrderController != null)
            {
                mZOrderController.updateZ();
            }
        }

        //Nhom Hanh quan se di theo Buoc chan Ong Vua
        private void followKing(float pSecondsElapsed)
        {
            if (getMyTower() != null)
            {
                tFollowKingSecondsElapsed += pSecondsElapsed;
                var maxUpdateRate = 0.05f;
                if (tFollowKingSecondsElapsed >= maxUpdateRate)
                {
                    tFollowKingSecondsElapsed -= maxUpdateRate;
                    mMoveBuff = 1;
                    followKingHelper(pSecondsElapsed);
                }
            }
        }

        /// <summary>
        /// Does nothing while an enemy is engaged. The tower itself stops and idles when an
        /// opponent is in sight. Otherwise it advances its standing point, capped at 3 units past
        /// the camera's right edge. A follower takes its target from updateNonKingStandingPoint and
        /// only moves when that target is at or ahead of its own x.
        /// </summary>
        private void followKingHelper(float pSecondsElapsed)
        {
            GameCharacterController lKingTower = getMyTower();
            if (lKingTower != null && getAttackController().getCurrentEnemy() == null)
            {
                if (this == lKingTower)//Neu cho nay la Vua
                {
                    if (isInsideGameView())
                    {
                        // Kiem tra xem co quan dich trong tam mat khong (tranh TH vua bi hao kiem so ngo)
                        bool lFindEnemyInSight = false;
                        var opponentGroup = getOpponentArmy();
                        var opponentCount = opponentGroup.Count;
                        if (opponentCount > 0)
                        {
                            var towerPosition = lKingTower.transform.position;
                            var myEllipse = LogicGeneral.getEllipseRange(lKingTower.getData().getLookingSight());
                            for (var i = 0; i < opponentCount; i++)
                            {
                                var enemy = opponentGroup[i];
                                if (enemy.isInsideGameView() && enemy.canBeTarget(getCharacterType()))
                                {
                                    var enemyCollider = enemy.getCollisionRect(); //get enemy rect
                                    // An opponent counts as seen if it is at or behind the tower's
                                    // x, or if a 0.01-sized rect at its collision rect's corner
                                    // falls inside the sight ellipse.
                                    lFindEnemyInSight = enemy.transform.position.x <= towerPosition.x ||
                                        (MathUtils.rectInsideEllipse(towerPosition, myEllipse.x, myEllipse.y, new Rect(enemyCollider.x, enemyCollider.y, 0.01f, 0.01f))); //check with my rect
                                    if (lFindEnemyInSight)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        if (lFindEnemyInSight)
                        {
                            setStandingPosition(lKingTower.transform.position);
                            setToIdle();
                            return;
                        }
                        // Starting from -1, the timer is raised to 0 and then decremented. It is
                        // therefore at or below zero on this same call, and the advance runs in
                        // the same step.
                        if (tFollowKingDelayUnionSeconds < 0)
                        {
                            tFollowKingDelayUnionSeconds = 0;
                        }
                        tFollowKingDelayUnionSeconds -= pSecondsElapsed;
                        if (tFollowKingDelayUnionSeconds <= 0)
                        {
                            tFollowKingDelayUnionSeconds = -1;
                            // The tower's next stand point is its own standing position plus the
                            // link offset.
                            var standPoint = lKingTower.getStandingPosition() + mLinkStandingPoint;
                            var maxX = getGameManager().cameraFollower.getRightEdgeX() + 3;
                            if (standPoint.x > maxX)
                            {
                                standPoint.Set(maxX, standPoint.y, standPoint.z);
                            }
                            setStandingPosition(standPoint);
                            continueMoving();
                            return;
                        }
                    }
                }
                else//Neu la quan/ky su follow vua
                {
                    var targetPosition = updateNonKingStandingPoint();
                    if (targetPosition.x - transform.position.x >= 0)
                    {
                        setStandingPosition(targetPosition);
                        moveToTarget(targetPosition);
                    }
                }
            }
        }

        /// <summary>
        /// A blocked character counts down its block time and goes idle when it reaches zero.
        /// Effects update every call. Skills, and auto-attack for everyone except the own tower,
        /// run only while alive.
        /// </summary>
        protected virtual void updateBattleLogic(float pSecondsElapsed)
        {
            int currentState = getCharacterState().getCurrentState();
            if (currentState == CharacterState.BLOCKED)
            {
                if (mSecondsBlocked > 0)
                {
                    mSecondsBlocked -= pSecondsElapsed;
                }
                if (mSecondsBlocked <= 0)
                {
                    setToIdle();
                }
            }
            mDurationEffectManager.onManagedUpdate(pSecondsElapsed);
            if (getCharacterState().isAlive())
            {
                if (mSkillController != null)
                {
                    mSkillController.onManagedUpdate(pSecondsElapsed);
                }
                if (this != getMyTower())
                {
                    getAttackController().onManagedUpdate(pSecondsElapsed);
                }
            }
        }

        /// <summary>
        /// A random start offset of 0 to 1.8 seconds desynchronises the animations of characters
        /// started together. continueMoving then sends the character toward its standing point.
        /// </summary>
        public GameCharacterController startGame()
        {
            setCharacterReady(true);
            getAnimationController().setAnimationStartTime(MathUtils.random(0,1.8f));
            continueMoving();
            return this;
        }

        /// <summary>
        /// Direct HP loss skips the evasion roll but still goes through block, absorb, armor and
        /// the death handling in getHit.
        /// </summary>
        public void lostHp(GameCharacterController pKiller, BigNumberAlpha pHp)
        {
            var attackInfo = new AttackInfo() { killer = pKiller, damage = pHp };
            getHit(attackInfo, true);
        }

        /// <summary>
        /// Damage is accepted only while the game runs and the character is ready, in view and not
        /// invincible. It must also not be dead, casting, retreating or in victory. Allies also
        /// ignore damage while the global shield flag is on.
        /// </summary>
        public bool canReceiveDamage()
        {
            if (getGameManager().isGameRunning())
            {
                if (mInvincible || !isCharacterReady() || !isInsideGameView())
                {
                    return false;
                }
                if (getCharacterType() == GameCharacterType.ALLIES && GameProperties.getInstance().isShield())
                {
                    return false;
                }
                CharacterStateController charaterState = getCharacterState();
                return !(charaterState.isState(CharacterState.DEATH) || charaterState.isState(CharacterState.CASTING_SKILL) || charaterState.isState(CharacterState.RETREAT) || charaterState.isState(CharacterState.VICTORY));
            }
            return false;
        }

        public virtual void getHit(AttackInfo pInfo, bool pIgnoreEvasion = false)
        {
            // A rejected hit still notifies the skill controller, with the blocked flag false.
            if (!canReceiveDamage())
            {
                if (mSkillController != null)
                {
                    mSkillController.onGetHit(pInfo, false);
                }
                return;
            }
            // The attacker becomes the high-priority target before any roll, so even a missed hit
            // retargets this character.
            getAttackController().setHighPiorityTarget(pInfo.killer);
            BigNumberAlpha lDamageReceived = pInfo.damage;
            // Skill damage against the enemy side is scaled by the game mode's SKILL_POWER
            // artifact value, if it is nonzero.
            if (pInfo.fromSkill && getCharacterType() == GameCharacterType.ENEMY)
            {
                var buffEnemySkillPower = GameData.getInstance().CurrentGameMode().getArtifactValue(ArtifactValueType.SKILL_POWER);
                if (buffEnemySkillPower != 0)
                {
                    lDamageReceived = LogicGeneral.calcBuffValue(lDamageReceived, buffEnemySkillPower);
                }
            }
            // Reflect uses the damage before evasion, block, absorb and armor. It is sent back
            // even when this hit is then missed or blocked. The reflected hit goes through the
            // attacker's own getHit with evasion enabled.
            var reflectDamage = calcReflectDamage(lDamageReceived);
            if (reflectDamage != null && pInfo.killer != null)
            {
                pInfo.killer.getHit(new AttackInfo() { killer = this, damage = reflectDamage }, false);
            }
            //Force evasion
            if (!pIgnoreEvasion)
            {
                // The effect-12 value and attribute 206 are rolled independently, and either
                // success turns the hit into a miss.
                if (MathUtils.randomChance(getDurationEffectManager().getEffectValue(12))
                    || MathUtils.randomChance(getData().GetAttributeValue(206)))
                {
                    showDamageText("MISS", calcDmgTextPosition());
                    if (mSkillController != null)
                    {
                        mSkillController.onGetHit(pInfo, true);
                    }
                    return;
                }
            }
            //Check to Block
            bool lIsBlock = false;
            // The effect-13 value and attribute 201 are rolled independently to trigger a block.
            // An effect-0 value of 100 or more then cancels the hit entirely. Otherwise the damage
            // is cut by that value through calcBuffValue.
            if (MathUtils.randomChance(getDurationEffectManager().getEffectValue(13))
                || MathUtils.randomChance(getData().GetAttributeValue(201)))
            {
                var lShieldBuff = 0f;
                lShieldBuff += mDurationEffectManager.getEffectValue(0);
                if (lShieldBuff >= 100f)
                {
                    showDamageText("BLOCK", calcDmgTextPosition());
                    if (mSkillController != null)
                    {
                        mSkillController.onGetHit(pInfo, true);
                    }
                    return;
                }
                else
                {
                    lDamageReceived = LogicGeneral.calcBuffValue(lDamageReceived, -lShieldBuff);
                    lIsBlock = true;
                }
            }
            //Check Shield Damage
            calcAbsorbDamage(ref lDamageReceived);
            //Sub HP
            if (lDamageReceived > BigNumberAlpha.Zero)
            {
                // Attacker-less hits count as melee. A TYPE_BOTH attacker is handled separately
                // below.
                var lastHit = pInfo.killer != null ? pInfo.killer.getData().getAttackType() : AttackType.TYPE_MELEE;
                float lPhysical = 1, lMagic = 1;
                // The attacker's ARMOR and RESISTANCE attributes, and this character's
                // DEFEND_FROST, lower the defence values before they are used.
                var phyReducePercent = getArmor() - pInfo.GetAttribuleValue(AttributeType.ARMOR) - getData().GetAttributeValue(AttributeType.DEFEND_FROST);
                var magicReducePercent = getResistance() - pInfo.GetAttribuleValue(AttributeType.RESISTANCE);
                if (lastHit == AttackType.TYPE_BOTH)
                {
                    // Against a mixed attacker only the weaker defence counts, and only when it is
                    // negative, so such hits can be amplified but never reduced. For example,
                    // values of 4 and -6 give a divisor of 1 - 0.3 = 0.7, which is about 1.43
                    // times the damage.
                    var lStrongerSide = MathUtils.min(phyReducePercent, magicReducePercent);
                    if (lStrongerSide < 0)
                    {
                        lPhysical += lStrongerSide * 0.05f;
                    }
                }
                else
                {
                    // The divisor is 1 + 0.05 × defence. For example, 10 armor gives 1.5, so about
                    // 0.67 times the damage. A value of -30 gives -0.5, which is clamped to 0.01
                    // below, so 100 times the damage.
                    lPhysical += (lastHit == AttackType.TYPE_MELEE ? phyReducePercent : magicReducePercent) * 0.05f;
                }
                if (lPhysical <= 0)
                {
                    lPhysical = 0.01f;
                }
                lDamageReceived /= lPhysical;
                if (lDamageReceived <= BigNumberAlpha.Zero)
                {
                    lDamageReceived = new BigNumberAlpha(0);
                }
            }
            //Show Damage Text
            if (pInfo.crit)
            {
                // Crits by allied attackers also raise a crit-hit event with the attacker's id.
                showCritDamageText(lDamageReceived, calcDmgTextPosition());
                if (pInfo.killer.getCharacterType() == GameCharacterType.ALLIES)
                {
                    RGame.raiseEvent(new DoCritHitEvent(pInfo.killer.getData().getId()));
                }
            }
            else
            {
                showDamageText(lDamageReceived, calcDmgTextPosition());
            }
            // The boolean returned here decides below whether an idle or moving character plays a
            // hit reaction that staggers it.
            bool lShielding = mHealthController.subtractHp(lDamageReceived);
            if (mSkillController != null)
            {
                mSkillController.onGetHit(pInfo, lIsBlock);
            }
            bool lOutOfHp = mHealthController.isOutOfHp();
            if (lOutOfHp)
            {
                // When the allied side's own tower runs out of HP, the game ends through
                // onTowerDestroy instead of onDeath. An enemy tower goes through onDeath like any
                // other character.
                if (this == getMyTower() && getCharacterType() == GameCharacterType.ALLIES)
                {
                    clearAllFx();
                    if (mSkillController != null)
                    {
                        mSkillController.onDeath();
                    }
                    getAttackController().resetGame();
                    getMovementController().stopMoving();
                    getGameManager().onTowerDestroy(GameCharacterType.ALLIES);
                }
                else
                {
                    onDeath(pInfo.killer);
                }
            }
            else
            {
                // The stun chance is the attacker's effect-23 value plus the hit's STUN attribute.
                // The stun lasts for the hit's STUN_DURATION.
                if (MathUtils.randomChance(((pInfo.killer != null ? pInfo.killer.getDurationEffectManager().getEffectValue(23) : 0) + pInfo.GetAttribuleValue(AttributeType.STUN))))
                {
                    addEffect(this, EffectType.STUN, pInfo.GetAttribuleValue(AttributeType.STUN_DURATION), 1f);
                }
                if (pInfo.hitTargetAction != null)
                {
                    pInfo.hitTargetAction(this);
                }
                //Animate
                if (getCharacterState().isState(CharacterState.IDLE)
                    || getCharacterState().isState(CharacterState.MOVING))
                {
                    // The animation controller's hit reaction time becomes a block through
                    // onBlocked, but only when it is positive.
                    if (lShielding)
                    {
                        var lBlockDuration = getAnimationController().onGetHit();
                        if (lBlockDuration > 0)
                        {
                            blinkRed();
                            onBlocked(lBlockDuration);
                        }
                    }
                    else
                    {
                        blinkRed();
                    }
                }
                else
                {
                    blinkRed();
                }
            }
            // The get-hit event fires only for survivors, so a killing blow raises only the death
            // event.
            if (!lOutOfHp && getCharacterState().isAlive())
            {
                RGame.raiseEvent(new GameCharacterGetHit(this));
            }
        }

        /// <summary>
        /// The pig death effect plays only when the character dies in a form other than its
        /// default. The free delay is the death animation length, raised to at least 0.001 so the
        /// DEATH countdown in updateBaseInfo still triggers freeCharacter. Bounty is collected here
        /// unless the form asks for manual collection. The subclass hook onKilled runs after the
        /// death event.
        /// </summary>
        public void onDeath(GameCharacterController pKiller)
        {
            if (getGameCharacterInfo() != getDefaultCharacterInfo())
            {
                var fxDie = InGameFxManager.getInstance().obtainFx<FxPigDie>();
                if (fxDie != null)
                {
                    fxDie.startFx(transform.position, getCurrentZOrder() + 10, 0.5f);
                }
            }
            clearAllFx();
            if (mSkillController != null)
            {
                mSkillController.onDeath();
            }
            getAttackController().resetGame();
            getMovementController().stopMoving();
            mCharacterState.setCurrentState(CharacterState.DEATH);
            mSecondsDelayToFree = getAnimationController().getAnimationSecondDuration((int)CharacterAnimationType.DEATH);
            if (mSecondsDelayToFree <= 0)
            {
                mSecondsDelayToFree = 0.001f;
            }
            blinkRed();
            if (!getGameCharacterInfo().manualCollectBounty)
            {
                collectBounty();
            }
            RGame.getInstance().getEventDispatcher().raise(new GameCharacterDeath(this));
            onKilled(pKiller);
            SoundManager.instance.PlaySFX((int)SFXSound.PIG_DIE_5,true);
        }

        /// <summary>
        /// Gold bounty for the current wave is multiplied by the gold boost only when the boost is
        /// above 1, then thrown from the touch rect's centre. Bosses also roll for a random gift
        /// with a base chance of 1, adjusted by the BOUNTY_GIFT artifact value.
        /// </summary>
        protected void collectBounty()
        {
            GameData lGameData = GameData.getInstance();
            BigNumberAlpha lBounty = getData().getHeroData().getBounty(getGameManager().getCurrentEnemyWave());
            if (lBounty != null && lBounty > 0)
            {
                float lGoldBonus = GameProperties.getInstance().getBoostGoldDrop();
                if (lGoldBonus > 1)
                {
                    lBounty *= lGoldBonus;
                }
                var lQuantity = getData().getHeroData().getBountyCoinQuantity();
                GiftManager.instance.ThrowUp(new RewardInfo(RewardType.CURRENCY, lGameData.CurrentGameMode().getBaseCurrencyId(), lBounty), getTouchRect().center, lQuantity);
            }
            if (getData().isBoss())
            {
                float lBoss = 1;
                var artifactValue = lGameData.CurrentGameMode().getArtifactValue(ArtifactValueType.BOUNTY_GIFT);
                if (artifactValue != 0)
                {
                    lBoss = LogicGeneral.calcBuffValue(lBoss, artifactValue);
                }
                if (MathUtils.randomChance(lBoss))
                {
                    var lGift = lGameData.giftGroup.RandomizeBountyGift();
                    if (lGift != null)
                    {
                        var lBaseGift = lGift.baseData;
                        // Limits the number of thrown items to 15. The RewardInfo still carries
                        // the full reward amount.
                        var lQuantity = lBaseGift.rewardAmount < 15 ? lBaseGift.rewardAmount : 15;
                        GiftManager.instance.ThrowUp(new RewardInfo(lBaseGift.rewardType, lBaseGift.rewardId, lBaseGift.rewardAmount, lBaseGift.rewardRarity), getTouchRect().center, lQuantity);
                    }
                }
            }
        }

        /// <summary>
        /// Skipped for inactive objects and for forms with blinkRedOnGetHit turned off.
        /// </summary>
        protected virtual void blinkRed()
        {
            if (gameObject.activeSelf && getGameCharacterInfo().blinkRedOnGetHit)
            {
                getAnimationController().blink();
            }
        }

        /// <summary>
        /// Returns false and does nothing for invincible, dead or casting characters. A summon
        /// animation is replaced by a looping idle. Block seconds add up, so repeated blocks extend
        /// the stagger.
        /// </summary>
        public bool onBlocked(float pBlockSeconds)
        {
            CharacterStateController charaterState = getCharacterState();
            if (mInvincible || charaterState.isState(CharacterState.DEATH) || charaterState.isState(CharacterState.CASTING_SKILL))
            {
                return false;
            }
            if (getAnimationController().getCurrentAnimationName() == getAnimationController().getAnimConfig().get((int)CharacterAnimationType.SUMMON))
            {
                getAnimationController().playAnimation((int)CharacterAnimationType.IDLE, true, 1, -1);
            }
            mSecondsBlocked += pBlockSeconds;
            getMovementController().stopMoving();
            getCharacterState().setCurrentState(CharacterState.BLOCKED);
            getAttackController().onBlocked();
            return true;
        }

        /// <summary>
        /// Speed is the effect-adjusted move speed times mMoveBuff. If the movement controller
        /// reports no motion, for example because the character is already at the target, the
        /// character goes idle instead of MOVING.
        /// </summary>
        public float moveToTarget(Vector3 pPosition)
        {
            var distance = getMovementController().moveToTarget(pPosition, getMoveSpeed() * mMoveBuff);
			if (!getMovementController().isMoving())
            {
                setToIdle();
            }
            else
            {
                getCharacterState().setCurrentState(CharacterState.MOVING);
            }
            return distance;
        }

        /// <summary>
        /// Unlike moveToTarget, the RETREAT state is kept even if movement ends at once. The state
        /// excludes the character from targeting and damage.
        /// </summary>
        public void retreat(Vector3 pPosition)
        {
            clearAllFx();
            getMovementController().moveToTarget(pPosition, getMoveSpeed() * mMoveBuff);
            getCharacterState().setCurrentState(CharacterState.RETREAT);
        }

        /// <summary>
        /// A follower with no current enemy refreshes its standing point first, but only forward.
        /// The tower and engaged characters reuse their stored standing point.
        /// </summary>
        public void continueMoving()
        {
            GameCharacterController lCastle = getMyTower();
            if (lCastle != null && getAttackController().getCurrentEnemy() == null)
            {
                if (this != lCastle)
                {
                    var newStandPosition = updateNonKingStandingPoint();
                    if (newStandPosition.x - transform.position.x >= 0)
                    {
                        setStandingPosition(newStandPosition);
                    }
                }
            }
            moveToTarget(getStandingPosition());
        }

        /// <summary>
        /// Ignored when the game is not running, the character is dead or the duration is zero, and
        /// null is returned in that case. Allied heal and regen effects with non-negative power
        /// raise a heal event. onEffectChange refreshes any cached stat the effect touches.
        /// </summary>
        public DurationEffect addEffect(object pCastSource, int pId, float pDuration, float pPower = 0)
        {
            if (getGameManager().isGameRunning() && getCharacterState().isAlive() && pDuration != 0)
            {
                var process = mDurationEffectManager.startEffect(pCastSource, pId, pDuration, pPower);
                if (pPower >= 0 && getCharacterType() == GameCharacterType.ALLIES)
                {
                    if (pId == EffectType.HEAL || pId == EffectType.REGEN)
                    {
                        RGame.raiseEvent(new CharacterHealEvent());
                    }
                }
                FxUtils.showFxOfEffect(process, this);
                onEffectChange(pId);
                return process;
            }
            return null;
        }

        public void removeEffect(object pCastSource, int pId)
        {
            // Cached stats are recomputed only when an effect was actually removed.
            if (mDurationEffectManager.removeEffect(pCastSource, pId))
            {
                onEffectChange(pId);
            }
        }

        /// <summary>
        /// Only fury, strong and strong-solo feed cached values. Haste, armor and resistance are
        /// read live by their getters, so no refresh is needed for them.
        /// </summary>
        public void onEffectChange(int pId)
        {
            if (pId == EffectType.FURY)
            {
                refreshAtkSpeed(false);
            }
            else if (pId == EffectType.STRONG || pId == EffectType.STRONG_SOLO)
            {
                refreshDamage();
            }
        }

        /// <summary>
        /// Manual skills are refused while blocked, dead or deinitialized, and when the character
        /// is not yet in view.
        /// </summary>
        public bool doSkillManual(int pSkillIndex)
        {
            if (getGameManager().isGameRunning())
            {
                CharacterStateController charaterState = getCharacterState();
                if (charaterState.isState(CharacterState.BLOCKED) || charaterState.isState(CharacterState.DEATH) || charaterState.isState(CharacterState.DEINIT))
                {
                    return false;
                }
                if (mSkillController != null && isInsideGameView())
                {
                    return mSkillController.doSkillManual(pSkillIndex);
                }
            }
            return false;
        }

        public void resetSkillCoolDown(bool pActiveOnly)
        {
            SkillController lSkillController = getSkillController();
            if (lSkillController != null)
            {
                lSkillController.resetSkillCooldown(pActiveOnly);
            }
        }

        public void freeCharacter()
        {
            if (mPool != null)
            {
                mPool.free(this);
            }
        }

        /// <summary>
        /// The text is placed above the character at the touch rect's height plus 0.1 to 0.2, with
        /// -0.2 to 0.2 of random horizontal jitter.
        /// </summary>
        public virtual Vector3 calcDmgTextPosition()
        {
            return transform.position + new Vector3(MathUtils.random(-0.2f, 0.2f), getTouchRect().height + MathUtils.random(0.1f, 0.2f), 0);
        }

        public virtual float calcDmgTextScale()
        {
            return 1;
        }

        public void showPassiveBuffFx(string pSkinName)
        {
            var skillAura = getGameCharacterInfo().activeSkillAura(getCharacterType());
            if (skillAura)
            {
                skillAura.onPassiveBuff(pSkinName);
            }
        }

        /// <summary>
        /// Clearing the effect manager drops every active duration effect.
        /// </summary>
        public void clearAllFx()
        {
            mDurationEffectManager.reset();
        }

        protected void refreshHp()
        {
            mMaxHp = getData().getHp();
        }

        /// <summary>
        /// Melee damage gets the STRONG effect, the allied global bonus and STRONG_SOLO. Ranged
        /// damage gets only the first two. Crit damage also gets the artifact, resistance-safety
        /// and game-rule bonuses. The main damage is the ranged value when a ranged attack exists.
        /// </summary>
        public void refreshDamage(bool pRefreshCore = false)
        {
            float buffStrong = getDurationEffectManager().getEffectValue(EffectType.STRONG) + (getCharacterType() == GameCharacterType.ALLIES ? GameProperties.getInstance().getBonusDamage() : 0);
            float buffScope = getData().getHeroData().getArtifactBonus().getAttribute(new int[]{ AttributeType.ARTIFACT_RANGE_DAMAGE_AUTO, AttributeType.ARTIFACT_MELEE_DAMAGE_BOSS })
                + getData().getHeroData().GetAttributeValue(AttributeType.RESISTANCE_SAFETY, true) + GameData.getInstance().CurrentGameMode().getRuleValue((int)Rule.BONUS_DAMAGE_FROM_UW);
            refreshDamage(getData().getMeleeAttack(), pRefreshCore, ref mMeleeDamage, ref mMeleeDamageCrit, buffStrong + getDurationEffectManager().getEffectValue(EffectType.STRONG_SOLO), buffScope);
            refreshDamage(getData().getRangeAttack(), pRefreshCore, ref mRangeDamage, ref mRangeDamageCrit, buffStrong, buffScope);
            mMainDamage = mRangeDamage != null ? mRangeDamage : mMeleeDamage;
        }

        public void refreshAttackRange()
        {
            var atkData = getData().getMeleeAttack();
            if (atkData != null)
            {
                atkData.refreshAttackRange();
            }
            atkData = getData().getRangeAttack();
            if (atkData != null)
            {
                atkData.refreshAttackRange();
            }
        }

        /// <summary>
        /// A missing attack leaves both outputs untouched. The base damage is copied, buffed and
        /// clamped at zero. Crit damage is the buffed damage raised by the STAB and ONE_HIT_QUICK
        /// attributes, then by the crit buff.
        /// </summary>
        private void refreshDamage(AttackData pAtkData, bool pRefreshCore, ref BigNumberAlpha pNormalDamage, ref BigNumberAlpha pCritDamage, float pBuffDamage, float pBuffCritDamage)
        {
            if (pAtkData != null)
            {
                if (pRefreshCore || pAtkData.isNeedRefresh())
                {
                    pAtkData.refreshDamage();
                }
                pNormalDamage = new BigNumberAlpha(pAtkData.getDamage());
                if (pBuffDamage != 0)
                {
                    pNormalDamage = LogicGeneral.calcBuffValue(pNormalDamage, pBuffDamage);
                    if (pNormalDamage <= BigNumberAlpha.Zero)
                    {
                        pNormalDamage = new BigNumberAlpha(0);
                    }
                }
                pCritDamage = LogicGeneral.calcBuffValue(pNormalDamage, getData().GetAttributeValue(AttributeType.STAB) + getData().GetAttributeValue(AttributeType.ONE_HIT_QUICK));
                if (pBuffCritDamage != 0)
                {
                    pCritDamage = LogicGeneral.calcBuffValue(pCritDamage, pBuffCritDamage);
                }
            }
        }

        /// <summary>
        /// Speeds are cached. pRefreshCore makes the attack data recompute its own base speed
        /// first.
        /// </summary>
        public void refreshAtkSpeed(bool pRefreshCore)
        {
            float lAtkSpdBuff = getDurationEffectManager().getEffectValue(EffectType.FURY);
            mMeleeAtkSpeed = calcAtkSpeed(getData().getMeleeAttack(), lAtkSpdBuff, pRefreshCore);
            mRangeAtkSpeed = calcAtkSpeed(getData().getRangeAttack(), lAtkSpdBuff, pRefreshCore);
        }

        /// <summary>
        /// A missing attack gives a speed of 0, and a negative buffed speed is clamped to 0.
        /// </summary>
        private float calcAtkSpeed(AttackData pData, float pBuff, bool pRefreshCore)
        {
            float lAtkSpeed = 0;
            if (pData != null)
            {
                if (pRefreshCore)
                {
                    pData.refreshAttackSpeed();
                }
                lAtkSpeed = LogicGeneral.calcBuffValue(pData.getAttackSpeed(), pBuff);
                if (lAtkSpeed < 0)
                {
                    lAtkSpeed = 0;
                }
            }
            return lAtkSpeed;
        }

        public BigNumberAlpha getMaxHp()
        {
            return mMaxHp;
        }

        public BigNumberAlpha getDamage(bool pMelee, bool pCrit)
        {
            return pCrit ? (pMelee ? mMeleeDamageCrit : mRangeDamageCrit) : (pMelee ? mMeleeDamage : mRangeDamage);
        }

        public BigNumberAlpha getMainDamage()
        {
            return mMainDamage;
        }

        public float getAtkSpeed(bool pMelee)
        {
            return pMelee ? mMeleeAtkSpeed : mRangeAtkSpeed;
        }

        /// <summary>
        /// Computed on each call from the haste effect and clamped at zero, so it never needs a
        /// cache refresh.
        /// </summary>
        public float getMoveSpeed()
        {
            var buffMoveSpeed = getDurationEffectManager().getEffectValue(EffectType.HASTE);
            var lMoveSpeed = LogicGeneral.calcBuffValue(getData().getMoveSpeed(), buffMoveSpeed);
            if (lMoveSpeed <= 0)
            {
                lMoveSpeed = 0;
            }
            return lMoveSpeed;
        }

        /// <summary>
        /// Armor and resistance each combine an attribute with a live effect value, and feed the
        /// damage divisor in getHit.
        /// </summary>
        public float getArmor()
        {
            return getData().GetAttributeValue(AttributeType.DEFEND_FATE) + getDurationEffectManager().getEffectValue(EffectType.ARMOR);
        }

        public float getResistance()
        {
            return getData().GetAttributeValue(AttributeType.RESIST_FATE) + getDurationEffectManager().getEffectValue(EffectType.RESISTANCE);
        }

        #endregion
        #region Effect

        /// <summary>
        /// Returns null when nothing is reflected. Otherwise it sums up to three parts. A passing
        /// randomChance(0, 100) roll contributes the whole received damage. The REFLECT effect
        /// contributes its percentage of the damage. Each active reflect-damage quantity effect
        /// contributes its own amount.
        /// </summary>
        private BigNumberAlpha calcReflectDamage(BigNumberAlpha pReceivedDamage)
        {
            BigNumberAlpha lReflectDamage = null;
            if (MathUtils.randomChance(0, 100))
            {
                lReflectDamage = pReceivedDamage;
            }
            var buffReflect = getDurationEffectManager().getEffectValue(EffectType.REFLECT);
            if (buffReflect > 0)
            {
                var lDamageFromBuff = LogicGeneral.calcPercentage(pReceivedDamage, buffReflect);
                if (lReflectDamage == null)
                {
                    lReflectDamage = lDamageFromBuff;
                }
                else
                {
                    lReflectDamage += lDamageFromBuff;
                }
            }
            List<DurationEffect> lReflectEffects = getDurationEffectManager().getActiveEffects(EffectType.REFLECT_DAMAGE);
            for (var i = 0; i < lReflectEffects.Count; i++)
            {
                if (lReflectEffects[i] is EffectReflectDamageQuantity lTrapSoulEffect)
                {
                    var lTrapSoulDamage = lTrapSoulEffect.getReflectDamage();
                    if (lReflectDamage == null)
                    {
                        lReflectDamage = lTrapSoulDamage;
                    }
                    else
                    {
                        lReflectDamage += lTrapSoulDamage;
                    }
                }
            }
            return lReflectDamage;
        }

        /// <summary>
        /// The two passes keep the order of getHit's absorb step. Increases from negative
        /// receive-damage values apply before any reduction or shield absorbs damage.
        /// </summary>
        private void calcAbsorbDamage(ref BigNumberAlpha pDamage)
        {
            pDamage = calcAbsorbDamage(pDamage, true);
            pDamage = calcAbsorbDamage(pDamage, false);
        }

        /// <summary>
        /// The more-damage pass uses negative values and the reduction pass uses positive ones,
        /// both through calcBuffValue with the sign flipped. Shield quantities then absorb in list
        /// order and stop once the damage reaches zero, so later shields keep their capacity.
        /// </summary>
        private BigNumberAlpha calcAbsorbDamage(BigNumberAlpha pDamage, bool pMoreDamage)
        {
            var finalDamage = pDamage;
            List<DurationEffect> lReceiveDamageEffects = getDurationEffectManager().getActiveEffects(EffectType.RECEIVE_DAMAGE);
            for (var i = 0; i < lReceiveDamageEffects.Count; i++)
            {
                var lBuff = lReceiveDamageEffects[i].getEffectValue();
                if (pMoreDamage)
                {
                    if (lBuff < 0)
                    {
                        finalDamage = LogicGeneral.calcBuffValue(finalDamage, -lBuff);
                    }
                }
                else if (lBuff > 0)
                {
                    finalDamage = LogicGeneral.calcBuffValue(finalDamage, -lBuff);
                }
            }
            if (!pMoreDamage)
            {
                List<DurationEffect> lShieldEffects = getDurationEffectManager().getActiveEffects(EffectType.SHIELD);
                for (var i = 0; i < lShieldEffects.Count; i++)
                {
                    if (lShieldEffects[i] is EffectShieldQuantity lShieldEffect)
                    {
                        finalDamage = lShieldEffect.absorbDamage(finalDamage);
                    }
                    if (finalDamage <= BigNumberAlpha.Zero)
                    {
                        break;
                    }
                }
            }
            return finalDamage;
        }

        #endregion
        #region Effect

        public void showCritDamageText(BigNumberAlpha pDamage, Vector3 pPosition)
        {
            FxUtils.showFxText<FxTextCritDamage>(pDamage, pPosition);
        }

        public void showDamageText(BigNumberAlpha pDamage, Vector3 pPosition)
        {
            showDamageText(pDamage.GetKKKString(), pPosition);
        }

        public void showDamageText(string pMessage, Vector3 pPosition)
        {
            FxUtils.showFxText<FxTextNormalDamage>(pMessage, pPosition);
        }

        public void showGoldText(BigNumberAlpha pDamage, Vector3 pPosition)
        {
            showGoldText(pDamage.GetKKKString(), pPosition);
        }

        public void showGoldText(string pMessage, Vector3 pPosition)
        {
            FxUtils.showFxText<FxTextGold>(pMessage, pPosition + new Vector3(0.1f, 0f, 0f));
        }

        public void showHpText(BigNumberAlpha pDamage, Vector3 pPosition)
        {
            showHpText(pDamage.GetKKKString(), pPosition);
        }

        public void showHpText(string pMessage, Vector3 pPosition)
        {
            FxUtils.showFxText<FxTextHp>(pMessage, pPosition);
        }
        #endregion

        /// <summary>
        /// This flag is cleared when a follower falls behind its slot and set again when the tower
        /// idles or the character resets. While it is set, a follower ahead of its slot holds its
        /// position.
        /// </summary>
        private bool mWaitingForRegroup = true;

        /// <summary>
        /// Multiplies move speed in moveToTarget and retreat. It is reset to 1 on each follow step
        /// and set above 1 only while catching up to a moving tower.
        /// </summary>
        private float mMoveBuff = 1;

        /// <summary>
        /// These are cached values written by refreshHp and refreshDamage and returned by the
        /// getters. They are stale until setData or onEffectChange refreshes them.
        /// </summary>
        private BigNumberAlpha mMaxHp, mMeleeDamage, mMeleeDamageCrit, mRangeDamage, mRangeDamageCrit, mMainDamage;

        private float mMeleeAtkSpeed, mRangeAtkSpeed;

        public delegate void onGetHitDelegate(AttackInfo pAttackInfo);
    }
}
