/*
 * A popup that shows one pet's details and lets the player feed, equip, unequip or unlock it.
 * Init(PetData) sets the pet, and the parameterless Init marks the panel ready; OnEnable refreshes
 * only after both have run. While enabled, the panel listens for currency changes so the feed
 * button and amount stay current. Refresh lists the pet's attributes with their unlock ranks. It
 * then shows either rank progress and feeding for an unlocked pet, or shard progress and the
 * unlock button for a locked one, and finally updates the Spine model.
 */
using ralderix;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Pattern.UI;

namespace BraleVex.UI
{
    public enum PetDetailSystemMessageType
    {
        POPUP,
        ANNOUNCE
    }

    public class PetPopUp : BraleVexBasePanel
    {
        /// <summary>
        /// The most food one feed press spends; the amount is also capped by the food held and by
        /// the food still needed for the next rank.
        /// </summary>
        private const int DEFAULT_FEEDING = 100;

        [SerializeField]
        private CurrencyShow mFoodShow = null;
        [SerializeField]
        private TextMeshProUGUI mPetName = null;
        [SerializeField]
        private ProgressBar2 mRankProgessBar = null;
        [SerializeField]
        private ProgressBar2 mUnlockProgressBar = null;
        [SerializeField]
        private ExtButton mButtonUse = null;
        [SerializeField]
        private BuyButtonTMP mButtonFeed = null;
        [SerializeField]
        private ScrollRect mAttributesScrollView = null;
        [SerializeField]
        private Image mImgRequirement = null;
        [SerializeField]
        private TextMeshProUGUI mTxtRequirement = null;
        [SerializeField]
        private SkeletonGraphic mModel = null;
        [SerializeField, SpineAnimation]
        private string[] mIdleAnimations = null;
        [SerializeField, Header("*Buildin-Prefab")]
        private PetProperty mPetPropertyPrefab = null;
        [SerializeField, Header("Cheat")]
        private ExtButton mBtnCheat = null;

        /// <summary>
        /// The pet being shown; it is set by Init(PetData) and read by Refresh, RefreshAnimation
        /// and every handler.
        /// </summary>
        private PetData mPetData;

        public GameData gameData
        {
            get
            {
                return GameData.getInstance();
            }
        }

        public void Start()
        {
            mFoodShow.Init(CurrencyId.FOOD);
            mButtonUse.onClick.AddListener(OnBtnUse_Pressed);
            mButtonFeed.onClick.AddListener(OnBtnFeed_Pressed);
        }

        private void OnEnable()
        {
            // The listener is added before the early return, so it is always paired with the
            // removal in OnDisable, even when nothing is shown yet.
            RGame.addListener<CurrencyChangeEvent>(OnFoodChanged);
            // Refresh needs both the parameterless Init, which sets the feed icon, and a pet; the
            // cheat button is only updated past this check.
            if (!mInitialized || mPetData == null)
            {
                return;
            }

            Refresh();

            mBtnCheat.SetActive(DevSetting.CheatPets);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RGame.removeListener<CurrencyChangeEvent>(OnFoodChanged);
        }

        private CustomPool<PetProperty> mPetPropertiesPool = null;

        /// <summary>
        /// Food the next feed press will spend, recomputed by Refresh and OnFoodChanged.
        /// </summary>
        private int mFeedingValue;
        private bool mInitialized;

        internal override void Init()
        {
            mInitialized = true;
            mButtonFeed.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(CurrencyId.FOOD);
        }

        public void Init(PetData pPet)
        {
            mPetData = pPet;
        }

        protected void Refresh()
        {
            if (mPetData == null)
            {
                return;
            }

            if (mPetPropertiesPool == null)
            {
                mPetPropertiesPool = new CustomPool<PetProperty>(mPetPropertyPrefab, 3, mAttributesScrollView.content);
            }
            // Returns the previous pet's attribute rows to the pool before one row is spawned per
            // attribute.
            mPetPropertiesPool.ReleaseAll();

            mPetName.text = mPetData.GetName();
            mRankProgessBar.rank = mPetData.rank;

            var attributes = mPetData.getAttributes();

            for (int i = 0; i < attributes.Count; ++i)
            {
                Attribute attribute = attributes[i];
                PetProperty pp = mPetPropertiesPool.Spawn();
                // An attribute counts as active once the pet's rank reaches its unlock value;
                // unlock 3 is active at rank 3 or higher.
                bool isUnlocked = attribute.unlock <= mPetData.rank;
                pp.Show(attribute.GetLocalizedBonusDesc(1), isUnlocked, attribute.unlock);
            }

            if (mPetData.IsUnlocked())
            {
                mUnlockProgressBar.SetActive(false);
                mRankProgessBar.SetActive(true);

                mRankProgessBar.total = mPetData.GetNextRequiredFood();
                mRankProgessBar.value = mPetData.totalFeedingValue;
                mRankProgessBar.imgBackground.sprite = GeneralSetting.instance.GetRarityBar(mPetData.rarity);

                mRankProgessBar.imgProgressValue.color = GeneralSetting.instance.GetRarityColor(mPetData.rarity);

                mButtonUse.labelTMP.text = mPetData.equiped ? Localization.Get(Localization.UNEQUIP).ToUpper() : Localization.Get(Localization.EQUIP).ToUpper();
                mButtonUse.enabledExt = true;

                mButtonFeed.SetActive(true);
                // Feeding is enabled when at least 1 food can be paid, though the amount actually
                // spent is mFeedingValue.
                mButtonFeed.enabledExt = gameData.currencyGroup.canPayFood(1);
                mImgRequirement.gameObject.SetActive(false);

                // The feed amount is the smallest of DEFAULT_FEEDING, the food held and the food
                // still needed. Needing 40 with 250 food held gives min(100, 40) = 40, and needing
                // 500 with 60 held gives 60.
                int temp = mPetData.GetNextRequiredFood() - mPetData.totalFeedingValue;
                if (DEFAULT_FEEDING > gameData.currencyGroup.food)
                {
                    mFeedingValue = gameData.currencyGroup.food;
                }
                else
                {
                    mFeedingValue = DEFAULT_FEEDING;
                }
                if (temp < mFeedingValue)
                {
                    mFeedingValue = temp;
                }

                mButtonFeed.txtPrice.text = mFeedingValue.ToString();

            }
            else
            {
                mRankProgessBar.SetActive(false);
                mUnlockProgressBar.SetActive(true);

                mUnlockProgressBar.total = mPetData.baseData.totalPieces;
                mUnlockProgressBar.value = mPetData.totalCollectedCard;


                mButtonFeed.SetActive(false);
                // A locked pet reuses the use button as an unlock button, enabled only when
                // CanUnlock is true; the requirement image shows while it is false.
                mButtonUse.SetActive(true);
                mButtonUse.labelTMP.text = Localization.Get(Localization.UNLOCK);
                mButtonUse.enabledExt = mPetData.CanUnlock();

                mImgRequirement.SetActive(!mPetData.CanUnlock());
                // Shards still missing: a value of 1 or less takes the singular message, and
                // anything larger takes the plural one.
                int carry = mPetData.baseData.totalPieces - mPetData.totalCollectedCard;
                if (carry <= 1)
                {
                    mTxtRequirement.text = Localization.Get(Localization.REQUIREMENT) + "\n" + string.Format(Localization.Get(Localization.REQUIREMENT_NEED_MORE_HERO_SHARD), carry);
                }
                else
                {
                    mTxtRequirement.text = Localization.Get(Localization.REQUIREMENT) + "\n" + string.Format(Localization.Get(Localization.REQUIREMENT_NEED_MORE_HERO_SHARDS), carry);
                }
            }

            RefreshAnimation();
        }

        private void RefreshAnimation(SkinData pSkinData = null)
        {
            // With no animation asset for the pet, the model's asset is cleared and the model is
            // hidden.
            SkeletonDataAsset anim = GeneralSetting.instance.GetPetAnimationAsset(mPetData.getId());
            if (anim != null)
            {
                mModel.SetActive(true);
                // The model re-initializes only when the asset differs, so reopening the same pet
                // keeps the existing skeleton.
                if (mModel.skeletonDataAsset != anim)
                {
                    mModel.skeletonDataAsset = anim;
                    mModel.Initialize(true);
                }

                SkinData skinData = mPetData.GetEquipedSkin();
                if (skinData != null)
                {
                    // If no skeleton exists yet, the model initializes first, because SetSkin is
                    // called on the skeleton.
                    if (mModel.Skeleton == null)
                    {
                        mModel.Initialize(true);
                    }
                    mModel.Skeleton.SetSkin(skinData.baseData.skinId);
                }
                
                // The model loops the animation named "idle1".
                mModel.Play("idle1", true);
            }
            else
            {
                mModel.skeletonDataAsset = null;
                mModel.SetActive(false);
            }
        }

        private void OnBtnFeed_Pressed()
        {
            // Refresh runs only when Feed reports success, which redraws progress, rank and the
            // next feed amount.
            if (mPetData.Feed(mFeedingValue))
            {
                Refresh();
            }
        }

        private void OnBtnUse_Pressed()
        {
            if (mPetData.IsUnlocked())
            {
                // An unlocked pet toggles its equip state through its leader: its own id equips
                // it, and -1 is passed when it is already equipped.
                if (!mPetData.equiped)
                {
                    mPetData.leaderData.EquipPet(mPetData.getId());
                }
                else
                {
                    mPetData.leaderData.EquipPet(-1);
                }
                // Only the label is updated here, from equiped as read after EquipPet.
                mButtonUse.labelTMP.text = mPetData.equiped ? Localization.Get(Localization.UNEQUIP).ToUpper() : Localization.Get(Localization.EQUIP).ToUpper();
            }
            else
            {
                mPetData.Unlock();
                // The full Refresh redraws the panel from the pet's state after Unlock, switching
                // to the unlocked layout when IsUnlocked now holds.
                Refresh();
            }
        }

        private void OnFoodChanged(CurrencyChangeEvent e)
        {
            // Other currencies are ignored; for food, the button state and the Refresh feed-amount
            // rule are reapplied, so the shown price follows the current food total.
            if (e.currencyId == CurrencyId.FOOD)
            {
                mButtonFeed.enabledExt = gameData.currencyGroup.canPayFood(1);

                if (mPetData.IsUnlocked())
                {
                    int temp = mPetData.GetNextRequiredFood() - mPetData.totalFeedingValue;
                    if (DEFAULT_FEEDING > gameData.currencyGroup.food)
                    {
                        mFeedingValue = gameData.currencyGroup.food;
                    }
                    else
                    {
                        mFeedingValue = DEFAULT_FEEDING;
                    }
                    if (temp < mFeedingValue)
                    {
                        mFeedingValue = temp;
                    }

                    mButtonFeed.txtPrice.text = mFeedingValue.ToString();
                }
            }
        }
    }
}
