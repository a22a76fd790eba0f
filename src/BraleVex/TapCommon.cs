/*
 * TapCommon is the TapMechanic base that Tap4 builds on. TapMechanicController is the Unity
 * component that drives a TapMechanic. It forwards frame updates and presses only while the game
 * is running and an allied tower exists. It refreshes the mechanic's settings whenever a character
 * of hero type KING spawns, and it plays the tower's attack animations.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{

    abstract class TapCommon : TapMechanic
    {
        protected void dealAttack(GameCharacterController pEnemy, BigNumberAlpha pDamage)
        {

        }
    }

    public abstract class TapMechanicController : MonoBehaviour
    {
        protected GameManager mGameManager;
        protected TapMechanic mTapMechanic;

        /// <summary>
        /// The subclass init runs first so it can create mTapMechanic. The mechanic then gets the
        /// manager and starts with zero energy.
        /// </summary>
        public void init(GameManager pGameManager)
        {
            mGameManager = pGameManager;
            init();
            if (mTapMechanic != null)
            {
                mTapMechanic.setGameManager(mGameManager);
                mTapMechanic.setEnergy(0);
            }
        }

        protected abstract void init();

        protected void Update()
        {
            if (checkRunningCondition())
            {
                float gameTimeDelta = GameProperties.getInstance().getGameTimeDelta();
                if (mTapMechanic != null)
                {
                    mTapMechanic.onManagedUpdate(gameTimeDelta);
                }
            }
        }

        /// <summary>
        /// The event data is not read, because handlePointerDown reads presses straight from touch
        /// input.
        /// </summary>
        public void onPointerDown(UnityEngine.EventSystems.BaseEventData pData)
        {
            if (checkRunningCondition())
            {
                if (mTapMechanic != null)
                {
                    mTapMechanic.handlePointerDown();
                }
            }
        }

        public void resetTap()
        {
            if (mTapMechanic != null)
            {
                mTapMechanic.reset();
            }
        }

        protected void Awake()
        {
            // Paired with the removal in OnDestroy.
            RGame.getInstance().getEventDispatcher().addListener<GameCharacterSpawn>(onCharacterSpawn);
        }

        protected void OnDestroy()
        {
            RGame.getInstance().getEventDispatcher().removeListener<GameCharacterSpawn>(onCharacterSpawn);
        }

        private void onCharacterSpawn(GameCharacterSpawn pEvent)
        {
            GameCharacterController controller = pEvent.character;
            if (controller != null)
            {
                if (controller.getData().getHeroData().getHeroType() == HeroType.KING)
                {
                    if (mTapMechanic != null)
                    {
                        mTapMechanic.updateData(controller);
                    }
                }
            }
        }

        private bool checkRunningCondition()
        {
            // The implicit bool check on mGameManager also treats a destroyed Unity object as
            // missing.
            return mGameManager && mGameManager.isGameState(GameManager.GAME_STATE_RUNNING)
                            && mGameManager.getMyTower(GameCharacterType.ALLIES) != null;
        }

        protected void playAttackAnimation()
        {
            GameCharacterController allyTower = mGameManager.getMyTower(GameCharacterType.ALLIES);
            if (allyTower)
            {
                AnimationController animController = allyTower.getAnimationController();
                string currentAnimName = animController.getAnimation().AnimationName;
                // Outside character state 0 it plays mixAttack. In state 0 it plays a random melee
                // attack that returns to idle1. An attack already playing is not restarted.
                if (!allyTower.getCharacterState().isState(0))
                {
                    if ("mixAttack" != currentAnimName)
                    {
                        animController.playAnimation("mixAttack", false, 1, null, 0, null, 1);
                    }
                }
                else
                {
                    if ("attackmelee1" != currentAnimName && "attackmelee2" != currentAnimName)
                    {
                        animController.playAnimation(MathUtils.randomBoolean() ? "attackmelee1" : "attackmelee2", false, 1, "idle1", 0, null, 0);
                    }
                }
            }
        }

        protected Transform getEffectParent()
        {
            return transform;
        }

    }

}
