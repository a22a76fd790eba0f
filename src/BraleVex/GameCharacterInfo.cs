/*
 * Holds a character view's inspector setup (health bar, renderers, collision rectangles, attack
 * counts, effect anchor points) and, on its first init call, wires the runtime controllers on the
 * same GameObject. init adds an AnimationController, reuses any existing AttackController or adds
 * a BaseAttackController, and initialises a SkillController only if one is present. It then binds
 * the animation controller to the Spine skeleton on characterView and initialises the attack
 * controller with it. The getters only return what init stored, so they yield null before init
 * runs. setZOrder forwards one sorting value to the health bar and the character renderers.
 */
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class GameCharacterInfo : MonoBehaviour
    {
        [Header("* Config*")]
        public bool blinkRedOnGetHit = true;
        [Header("* Health Bar *")]
        public HpProgress hpProgress;
        [Header("* Character View *")]
        public MeshRenderer characterView;
        /// <summary>
        /// When set, setZOrder sorts through this controller and characterView's sortingOrder is
        /// left untouched.
        /// </summary>
        public GameCharacterRenderController renderersManager;
        [Header("* Collision Info *")]
        public Rect collisionRect;
        public Rect touchRect;
        public Rect visibleRect;
        [Header("* Animation Info *")]
        [SerializeField]
        private int mTotalMeleeAtkName;
        [SerializeField]
        private int mTotalRangeAtkName;
        [Header("* Fx Positions*")]
        public Vector3 goldPosition;
        public Vector3 stunPosition;
        public Vector3 poisonPosition;
        public Vector3 burnPosition;
        public bool manualCollectBounty;
        //runtime
        private AnimationController mAnimationController;
        private AttackController mAttackController;
        private SkillController mSkillController;
        /// <summary>
        /// Offset from the character origin to the centre of collisionRect, computed once in init.
        /// </summary>
        private Vector2 mCollisionDeviation;
        private bool isInit;
        private SkillAura mSkillAura;
        public AttackController getAttackController()
        {
            return mAttackController;
        }
        public SkillController getSkillController()
        {
            return mSkillController;
        }
        public Vector2 getCollisionDeviation()
        {
            return mCollisionDeviation;
        }
        public AnimationController getAnimationController()
        {
            return mAnimationController;
        }
        /// <summary>
        /// The assignment and setVisible call only run when the aura is null and the type is the
        /// player; in every other case the stored aura is returned unchanged.
        /// </summary>
        public SkillAura activeSkillAura(GameCharacterType pChacterType)
        {
            if (mSkillAura == null && pChacterType == GameCharacterType.TYPE_PLAYER)
            {
                //remove skill aura;
                mSkillAura = null;
                mSkillAura.setVisible(false);
            }
            return mSkillAura;
        }
        public SkillAura getSkillAura()
        {
            return mSkillAura;
        }
        /// <summary>
        /// The health bar is always sorted; the body uses the render controller when one is
        /// assigned, and otherwise sets the mesh renderer's order directly.
        /// </summary>
        public void setZOrder(int pZOrder)
        {
            if (hpProgress)
            {
                hpProgress.setZOrder(pZOrder);
            }
            if (renderersManager)
            {
                renderersManager.setZOrder(pZOrder);
            }
            else
            {
                characterView.sortingOrder = pZOrder;
            }

        }
        public void setAnimationInfo(int pTotalMelee, int pTotalRange)
        {
            this.mTotalMeleeAtkName = pTotalMelee;
            this.mTotalRangeAtkName = pTotalRange;
        }
        public int getTotalMeleeAtkName()
        {
            return this.mTotalMeleeAtkName;
        }
        public int getTotalRangeAtkName()
        {
            return this.mTotalRangeAtkName;
        }
        public void init(GameManager pGameManager)
        {
            // Guard so a repeated init does not add a second AnimationController or
            // BaseAttackController.
            if (isInit)
            {
                return;
            }
            isInit = true;
            // Created first because both the skill and attack controllers receive it during their
            // own init.
            mAnimationController = gameObject.AddComponent<AnimationController>();
            mAttackController = gameObject.GetComponent<AttackController>();
            if (!mAttackController)
            {
                mAttackController = gameObject.AddComponent<BaseAttackController>();
            }
            mSkillController = gameObject.GetComponent<SkillController>();

            if (mSkillController != null)
            {
                mSkillController.init(pGameManager, mAnimationController);
                mSkillController.setSkillAura(mSkillAura);
            }

            // Centre of the rectangle relative to its origin, e.g. x = -0.5 and width 1 give 0,
            // and y = 0 and height 2 give 1.
            mCollisionDeviation = new Vector2(collisionRect.width * 0.5f + collisionRect.x, collisionRect.height * 0.5f + collisionRect.y);
            // Binds the animation controller to the skeleton before the attack controller is
            // initialised with it.
            mAnimationController.init(characterView.GetComponent<Spine.Unity.SkeletonAnimation>());

            mAttackController.init(pGameManager, mAnimationController);

        }
    }
}
