/*
 * Shows one team member's card on the upgrade list. It shows HP, attack, the rank bar, skill-point
 * badge and level-up cost, and performs level-ups paid in the game mode's base currency. A press
 * levels up once at once. Holding repeats upgrades at a shrinking interval, and after three
 * seconds each frame buys as many levels as the currency allows. The upgrade button is enabled
 * only while the next level can be afforded. It is rechecked on base-currency change events, which
 * are subscribed only while the item is enabled. For non-leader heroes, rank, rarity and equipment
 * change events trigger a full refresh.
 */
using UnityEngine;
using TMPro;
using ralderix;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class UpgradeHeroItem : MonoBehaviour
    {
        /// <summary>
        /// Repeat interval while held is 0.75 s minus 2 s per second held, so it hits the 0.1 s
        /// floor after 0.325 s. ALL_IN_SECONDS is the hold time after which each repeat buys every
        /// affordable level.
        /// </summary>
        const float HOLD_INTERVAL_START = 0.75f;
        const float HOLD_INTERVAL_ACCEL = 2.0f;
        const float HOLD_INTERVAL_MIN = 0.1f;
        const float ALL_IN_SECONDS = 3f;

        public Image frame;
        public Button btnAvatar;
        public ExtButton btnUpgrade;

        public Image iconAvatar;
        public ProgressBar rankBar;
        public TextMeshProUGUI txtHp;
        public TextMeshProUGUI txtAtk;

        public Image currencyIcon;

        public Transform kingFlag;

        public Transform skillPointNotification;
        public TextMeshProUGUI skillPointValue;

        public TextMeshProUGUI txtLevelUpCaptain;
        public TextMeshProUGUI txtLevelUpCost;

        public Animator upgradeAnimator;
        public Animator avatarAnimator;

        CharacterData mData;
        bool mIsLeader;

        bool mUpgradeFree;


        /// <summary>
        /// Hold state for Update. mTouchSecondsElapsed counts toward the next repeat, and
        /// mTotalHoldSeconds is the time since the press.
        /// </summary>
        bool mTouchDown;
        float mTouchSecondsElapsed;
        float mTotalHoldSeconds;

        /// <summary>
        /// Guards the hero event subscriptions so repeated setData calls do not add the same
        /// handlers twice.
        /// </summary>
        bool mRegisteredEvent = false;

        GameData GameData
        {
            get
            {
                return GameData.getInstance();
            }
        }

        public void Start()
        {
            btnAvatar.onClick.AddListener(onBtnAvatarClick);
        }

        private void OnEnable()
        {
            RGame.getInstance().getEventDispatcher().addListener<CurrencyChangeEvent>(onCurrencyChange);

            avatarAnimator.Play("AvatarUpgradeIdle");
            upgradeAnimator.Play("HeroCardStand");
        }

        private void OnDisable()
        {
            RGame.getInstance().getEventDispatcher().removeListener<CurrencyChangeEvent>(onCurrencyChange);
        }

        private void OnDestroy()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Unscaled time keeps hold repeats working when the game's time scale is changed or zero.
        /// </summary>
        private void Update()
        {
            float deltaTime = Time.unscaledDeltaTime;
            if (mTouchDown)
            {
                mTotalHoldSeconds += deltaTime;
                // Example: after 0.2 s held the interval is 0.75 - 0.4 = 0.35 s. From 0.325 s on
                // it stays at 0.1 s.
                float interval = HOLD_INTERVAL_START - HOLD_INTERVAL_ACCEL * mTotalHoldSeconds;
                if (interval < HOLD_INTERVAL_MIN)
                {
                    interval = HOLD_INTERVAL_MIN;
                }
                mTouchSecondsElapsed += deltaTime;
                bool isAllIn = mTotalHoldSeconds >= ALL_IN_SECONDS;
                if (mTouchSecondsElapsed > interval || isAllIn)
                {
                    // Subtracting the interval, rather than zeroing, carries leftover time into
                    // the next repeat.
                    mTouchSecondsElapsed -= interval;
                    upgrade(isAllIn);
                }
            }
        }

        public void setData(CharacterData pData, bool pKing)
        {
            this.mData = pData;
            this.mIsLeader = pKing;

            refreshUI();
            RegisterEvents();
        }

        /// <summary>
        /// Only non-leader characters subscribe; getHeroData is cast to HeroData, whose change
        /// events trigger refreshUI.
        /// </summary>
        private void RegisterEvents()
        {
            if (!mRegisteredEvent && !mIsLeader && mData != null)
            {
                mRegisteredEvent = true;

                var heroData = mData.getHeroData() as HeroData;

                heroData.onRankChanged += onRankChanged;
                heroData.onRarityChanged += onRarityChanged;
                heroData.onEquipmentChanged += onEquipmentChanged;
            }
        }

        public void UnregisterEvents()
        {
            if (mRegisteredEvent && !mIsLeader && mData != null)
            {
                mRegisteredEvent = false;
                var heroData = mData.getHeroData() as HeroData;

                heroData.onRankChanged -= onRankChanged;
                heroData.onRarityChanged -= onRarityChanged;
                heroData.onEquipmentChanged -= onEquipmentChanged;
            }
        }

        void onRankChanged()
        {
            refreshUI();
        }

        void onEquipmentChanged()
        {
            refreshUI();
        }

        void onRarityChanged()
        {
            refreshUI();
        }

        void onBtnAvatarClick()
        {
            if (mData != null && !mIsLeader)
            {
                MainPanel.instance.showUpgradeSkillPanel(mData.getHeroData() as HeroData);
            }
        }

        /// <summary>
        /// The first level-up happens on press, before the hold timers reset, so a quick tap still
        /// upgrades once.
        /// </summary>
        public void onPointerDown()
        {
            mTouchDown = true;
            upgrade(false);
            mTouchSecondsElapsed = 0;
            mTotalHoldSeconds = 0;
            btnUpgrade.onClick.Invoke();
        }

        public void onPointerUp()
        {
            mTouchDown = false;
        }

        /// <summary>
        /// With pCalcFreeChance, rolls the free-upgrade artifact chance and returns zero cost if it
        /// succeeds. When pLevel+1 is a multiple of 10, such as 9 or 19, there is no roll and the
        /// normal cost applies. Any call also sets mUpgradeFree to the outcome.
        /// </summary>
        BigNumberAlpha calcUpgradeCost(int pLevel, bool pCalcFreeChance)
        {
            float upgradeFreeChance = GameData.CurrentGameMode().getArtifactValue(ArtifactData.ARTIFACT_ID_FREE_UPGRADE_CHANCE);
            if (pCalcFreeChance && (pLevel + 1) % 10 != 0 && MathUtils.randomChance(upgradeFreeChance, 100f))
            {
                mUpgradeFree = true;
                return BigNumberAlpha.Create(0);
            }
            mUpgradeFree = false;
            return mData.getHeroData().getLevelUpCost(pLevel);
        }

        void upgrade(bool pAllIn)
        {
            if (mData != null)
            {
                int level = mData.getHeroData().getLevel();
                BigNumberAlpha goldCost = calcUpgradeCost(level, false);
                int targetLevel = level + 1;
                int priceType = GameData.CurrentGameMode().getBaseCurrencyId();
                var gold = GameData.currencyGroup;
                // Keeps adding the next level's cost while the running total is payable, then
                // removes the last addition. Example: 100 gold, costs 30, 40, 50. Totals go 30,
                // 70, 120; 120 fails, so 70 is paid for two levels.
                if (pAllIn)
                {
                    BigNumberAlpha oldUpgradeCost = null;
                    while (gold.CanPay(priceType, goldCost))
                    {
                        oldUpgradeCost = calcUpgradeCost(targetLevel, true);
                        goldCost += oldUpgradeCost;
                        targetLevel++;
                    }
                    if (oldUpgradeCost != null)
                    {
                        goldCost -= oldUpgradeCost;
                        targetLevel--;
                    }
                }

                if (gold.Pay(priceType, goldCost))
                {
                    mData.getHeroData().levelUpTo(targetLevel);
                    refreshUI();
                    bool isRankUp = false;
                    // Reports a rank-up if any level gained is 11, 21 and so on, where
                    // (newLevel-1) % 10 is 0.
                    for (int newLevel = level + 1; newLevel <= targetLevel; newLevel++)
                    {
                        isRankUp = (newLevel - 1) % 10 == 0;
                        if (isRankUp)
                        {
                            break;
                        }
                    }

                    if (isRankUp)
                    {
                        upgradeAnimator.Play("HeroCardRankUp");
                    }
                    else
                    {
                        upgradeAnimator.Play("HeroCardLevelUp");
                    }
                }
            }
        }

        void refreshUI()
        {
            updateBtnBuyState();
            IHeroData heroData = mData.getHeroData();
            UIHelper.setText(txtHp, Utils.formatString("HP {0}", heroData.getHP().GetKKKString()));
            UIHelper.setText(txtAtk, Utils.formatString("ATK {0}", mData.getMainAttackData().getDamage().GetKKKString()));
            UIHelper.setSprite(iconAvatar, heroData.GetIcon());
            UIHelper.setVisible(kingFlag, mIsLeader);
            UIHelper.setSprite(frame, GeneralSetting.instance.GetRarityBoxBg(heroData.getRarity()));

            // The bar shows the level inside its block of ten: level 10 shows 10/10 and level 11
            // shows 1/10.
            rankBar.rank = heroData.getBigLevel(heroData.getLevel());
            rankBar.value = (heroData.getLevel() - 1) % 10 + 1;
            rankBar.total = 10;
            // Leaders never show the skill-point badge; other heroes show it only with at least
            // one point.
            if (!mIsLeader)
            {
                int skillPoint = heroData.skillPoint;
                UIHelper.setVisible(skillPointNotification, skillPoint > 0);
                if (skillPoint > 0)
                {
                    UIHelper.setText(skillPointValue, skillPoint.ToString());
                }
            }
            else
            {
                UIHelper.setVisible(skillPointNotification, false);
            }

            UIHelper.setText(txtLevelUpCaptain, LogicGeneral.isReachLevelMilestone(heroData) ? "LEVEL UP" : "UPGRADE");
            UIHelper.setText(txtLevelUpCost, mUpgradeFree? "FREE" : heroData.getLevelUpCost(heroData.getLevel()).GetKKKString());
            UIHelper.setSprite(currencyIcon, GeneralSetting.instance.GetCurrencyIcon(GameData.CurrentGameMode().getBaseCurrencyId(), false));
        }

        void updateUpgradeButtonState(bool pCanUpgrade)
        {
            btnUpgrade.enabledExt = pCanUpgrade;
        }

        void onCurrencyChange(CurrencyChangeEvent pEvent)
        {
            if (pEvent.currencyId == GameData.CurrentGameMode().getBaseCurrencyId())
            {
                updateBtnBuyState();
            }
        }

        /// <summary>
        /// Enables the upgrade button only when the current level's normal cost can be paid in the
        /// base currency.
        /// </summary>
        void updateBtnBuyState()
        {
            BigNumberAlpha goldCost = calcUpgradeCost(mData.getHeroData().getLevel(), false);
            updateUpgradeButtonState(GameData.currencyGroup.CanPay(GameData.CurrentGameMode().getBaseCurrencyId(), goldCost));
        }
    }
}
