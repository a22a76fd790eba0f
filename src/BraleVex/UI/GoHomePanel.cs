/*
 * Holds four UI components: a spine show-off for an equipment item, the fight-or-leave boss
 * button, the row of hero equipment slots, and the go-home panel that triggers prestige. The last
 * three subscribe to game events through RGame's event dispatcher in Init or Start, and
 * unsubscribe in OnDestroy. The boss button and the go-home panel both react to WaveChangeEvent,
 * and EquipHeroHub rebuilds its slots on equip-change and hero-unlock events. GoHomePanel computes
 * the holy drop reward from the current stage and multipliers and pays it out when the player
 * prestiges.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System;
using BraleVex;
using ralderix;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ShowOffNewItem:MonoBehaviour
    {
        [SerializeField]
        private Spine.Unity.SkeletonAnimation mFXAnim = null;
        [SerializeField]
        private SpriteRenderer mHeroIcon = null;
        [SerializeField]
        private SpriteRenderer mItemIcon = null;

        [SerializeField]
        private SpriteRenderer mHeroRarityBG = null;

        [SerializeField]
        private SpriteRenderer mItemRarityBG = null;

        [SerializeField]
        private TextMeshPro mTxtAmount = null;

        public void Init(EquipmentData pItem, int pAmount, int pRarity)
        {
            // With no owner, only the amount text is set, with a marker prefix, and the icons keep
            // whatever sprites they already had.
            if (pItem.GetOwner() == null)
            {
                mTxtAmount.text = "NULL " + pAmount.ToString();
                return;
            }

            mHeroIcon.sprite = pItem.GetOwner().GetIcon();
            mItemIcon.sprite = pItem.GetIcon(pRarity);
            mHeroRarityBG.sprite = GeneralSetting.instance.GetRarityBoxBg(pItem.GetOwner().rarity);
            mItemRarityBG.sprite = GeneralSetting.instance.GetRarityBoxBg(pRarity);
            mTxtAmount.text = "x" + pAmount.ToString();
        }

        public void Play(System.Action pOnFinished)
        {
            // Plays the show-off animation once from the start. When it ends, the object hides
            // itself and pOnFinished is raised.
            mFXAnim.PlayFromStart("itemShowOff", false, _ =>
            {
                this.gameObject.SetActive(false);
                pOnFinished.Raise();
            });
        }
    }

    /// <summary>
    /// A single button that switches between fighting the boss and leaving the boss fight. It is
    /// held non-interactive after each refresh or click.
    /// </summary>
    public class ButtonBossFightController : MonoBehaviour
    {
        public enum STATE
        {
            NONE, FIGHT, LEAVE
        }

        public ExtButton btnFightOrLeave;
        public TextMeshProUGUI btnFightOrLeaveCaptain;
        public Image btnFightOrLeaveImage;

        public Sprite fightBossBtnSprite;
        public Sprite leaveBossBtnSprite;

        private STATE mCurrentState;
        private bool mIsBossWave;
        private void Start()
        {
            btnFightOrLeave.onClick.AddListener(onBtnFightOrLeaveClick);
        }

        private void OnDestroy()
        {
            RGame.getInstance().getEventDispatcher().removeListener<WaveChangeEvent>(onWaveChange);
        }

        public void Init()
        {
            RGame.getInstance().getEventDispatcher().addListener<WaveChangeEvent>(onWaveChange); 
        }

        private void onWaveChange(WaveChangeEvent pEvent)
        {
            // Both conditions must hold: the event reports a boss, and the wave number counts as a
            // boss wave.
            mIsBossWave = pEvent.hasBoss && LogicGeneral.isBossWave(pEvent.wave);
            Refresh();
        }

        internal void Refresh()
        {
            var gameMode = GameData.getInstance().CurrentGameMode();
            // The button is visible during a boss wave, or while the game mode reports the boss as
            // not passed or left. During a boss wave it offers LEAVE, otherwise FIGHT.
            var isVisible = mIsBossWave || gameMode.isBossNotPassed() || gameMode.isBossLeave();
            this.setVisible(isVisible);
            // Stops a lock coroutine still running from an earlier refresh or click before a new
            // one is started.
            StopAllCoroutines();

            if (isVisible)
            {
                if (mIsBossWave)
                {
                    setCurrentState(STATE.LEAVE);
                }
                else
                {
                    setCurrentState(STATE.FIGHT);
                }
                StartCoroutine(ieDelayButtonClick());
            }
        }

        private void onBtnFightOrLeaveClick()
        {
            var gm = GameManager.instance;
            if (gm.isGameRunning())
            {
                if (mCurrentState == STATE.FIGHT)
                {
                    gm.startFightBossNow();
                }
                else
                {
                    gm.leaveBossFight();
                }

                // Setting NONE bypasses setCurrentState, so the sprite and caption stay as they
                // were, and the lock coroutine ends after its first second.
                mCurrentState = STATE.NONE;
                StopAllCoroutines();
                StartCoroutine(ieDelayButtonClick());
            }
        }

        private WaitForSeconds waitForOne = new WaitForSeconds(1f);
        /// <summary>
        /// Locks the button and then checks once per second. Outside the FIGHT state it unlocks
        /// after the first second. In FIGHT it stays locked until the ally tower exists, its
        /// character is ready and it is inside the game view. Example: if Refresh sets FIGHT while
        /// the tower is still entering, the button unlocks at the first one-second check where all
        /// three conditions hold.
        /// </summary>
        private System.Collections.IEnumerator ieDelayButtonClick()
        {
            btnFightOrLeave.interactable = false;
            while (true)
            {
                yield return waitForOne;

                if (mCurrentState != STATE.FIGHT)
                    break;

                var allyTower = GameManager.instance.getMyTower(GameCharacterType.ALLIES);
                if (allyTower && allyTower.isCharacterReady() && allyTower.isInsideGameView())
                    break;
            }
            btnFightOrLeave.interactable = true;
        }

        public void setCurrentState(STATE pState)
        {
            mCurrentState = pState;
            // Any state other than FIGHT shows the leave sprite and caption.
            btnFightOrLeaveImage.setSprite(mCurrentState == STATE.FIGHT ? fightBossBtnSprite : leaveBossBtnSprite);
            btnFightOrLeaveCaptain.setText(mCurrentState == STATE.FIGHT ? "FIGHT\nBOSS" : "LEAVE\nBOSS");
        }
    }

    /// <summary>
    /// Keeps a growing list of HeroEquipSlot views, using firstHeroEquipSlot both as the first slot
    /// and as the template for the rest. Slot data and visibility are rebuilt whenever equipment
    /// changes or a hero is unlocked. Init only subscribes, so slots are filled on the first such
    /// event.
    /// </summary>
    public class EquipHeroHub : MonoBehaviour
    {
        [Header("Prefabs")]
        public HeroEquipSlot firstHeroEquipSlot;

        List<HeroEquipSlot> mSlots = new List<HeroEquipSlot>();

        internal void Init()
        {
            var ed = RGame.getInstance().getEventDispatcher();
            ed.addListener<HeroEquipChangeEvent>(onHeroEquipChange);
            ed.addListener<CharacterUnlockedEvent>(onHeroUnlocked);
        }

        void OnDestroy()
        {
            var ed = RGame.getInstance().getEventDispatcher();
            ed.removeListener<HeroEquipChangeEvent>(onHeroEquipChange);
            ed.removeListener<CharacterUnlockedEvent>(onHeroUnlocked);
        }

        private void onHeroEquipChange(HeroEquipChangeEvent pEvent)
        {
            updateSlotsQuantity();
        }

        private void onHeroUnlocked(CharacterUnlockedEvent pEvent)
        {
            updateSlotsQuantity();
        }

        private void updateSlotsQuantity()
        {
            var heroCanEquip = GameData.getInstance().CurrentGameMode().getTotalHeroCanEquip();
            updateSlotsQuantity(heroCanEquip);
        }

        private void updateSlotsQuantity(int pQuantity)
        {
            var equippedCount = GameData.getInstance().CurrentGameMode().getTotalEquippedHeroes();
            // The slot count is the larger of the allowed count and the equipped count, so
            // equipped heroes keep a slot even if the allowance is lower. Example: 3 allowed and 4
            // equipped gives 4 slots.
            var finalQuantity = Math.Max(equippedCount, pQuantity);

            if (mSlots.Count <= 0)
            {
                mSlots.Add(firstHeroEquipSlot);
            }

            // Only adds views. Existing slot views are not destroyed when the count drops.
            for (int i = mSlots.Count; i < finalQuantity; i++)
            {
                var newSlot = firstHeroEquipSlot.instantiate(transform);
                mSlots.Add(newSlot);
            }

            var equipManager = GameManager.instance.getAlliesEquipManager();
            for (int i = 0; i < finalQuantity; i++)
            {
                // The first equippedCount views get the equip manager's slots, and the remaining
                // views up to finalQuantity are cleared with null.
                if (i < equippedCount)
                {
                    // The equip manager's slots are read from index 1, one above the view index.
                    mSlots[i].setData(equipManager.getSlotByIndex(i + 1));
                }
                else
                {
                    mSlots[i].setData(null);
                }
            }

            updateSlotsVisiblity();
        }

        private void updateSlotsVisiblity()
        {
            var slotsCount = mSlots.Count;

            var gameData = GameData.getInstance();
            var unlockedHeroes = gameData.heroesGroup.getUnlockedHeroes();
            var unlockedHeroCount = unlockedHeroes.Count;

            // True when at least one unlocked hero is not yet equipped, so an empty slot could be
            // filled.
            bool hasAnyOption = false;
            if (slotsCount > 0)
            {
                var gameMode = gameData.CurrentGameMode();
                for (int i = 0; i < unlockedHeroCount; i++)
                {
                    if (!gameMode.isHeroEquipped(unlockedHeroes[i].getId()))
                    {
                        hasAnyOption = true;
                        break;
                    }
                }
            }

            bool previousEquipped = false;
            for (int i = 0; i < slotsCount; i++)
            {
                var slot = mSlots[i];

                var slotEquipped = slot.isEquipped();
                // A slot is shown if it is equipped, or if some hero could be equipped and it is
                // either the first slot or directly follows an equipped one. Example: 4 slots
                // (equipped, empty, empty, empty) with a free hero gives shown, shown, hidden,
                // hidden. With no free hero, only the equipped first slot is shown.
                var isVisible = slotEquipped || (previousEquipped || i == 0) && hasAnyOption;
                slot.setVisible(isVisible);

                previousEquipped = slotEquipped;
            }
        }
    }

    /// <summary>
    /// Shows play time, stages passed and the holy drop reward for prestiging, and performs the
    /// prestige with either the normal reward or a gem-doubled one.
    /// </summary>
    public class GoHomePanel : BraleVexBasePanel
    {
        public CurrencyShow hollyDropShow;
        public Utilities.Components.OptimizedVerticalScrollView milestoneScrollView;
        public TextMeshProUGUI tPlayTime;
        public TextMeshProUGUI tStagePassed;
        public TextMeshProUGUI tHollyDropCollected;
        public BuyButtonTMP btnGoHome;
        public BuyButtonTMP btnDoubleReward;
        public TextMeshProUGUI tDoubleRewardPrice;
        public TextMeshProUGUI tNormalHollyDropReward;
        public TextMeshProUGUI tDoubleHollyDropReward;
        public GoHomeMilestone goHomeMilestone;

        /// <summary>
        /// Computed by refresh and paid out by onBtnGoHomeClick. It holds the value from the last
        /// refresh, which runs after showing and on stage jumps.
        /// </summary>
        private BigNumberAlpha mRewardHolyDrop;
        /// <summary>
        /// The stage from which prestige is allowed, read in Init. Refresh compares the current
        /// stage against it to enable both buttons.
        /// </summary>
        private int mPrestigeStage = 0;
        private GameData GameData => GameData.getInstance();
        void Start()
        {
            hollyDropShow.Init((int)CurrencyId.HOLLY_DROP);
            btnGoHome.onClick.AddListener(onBtnGoHomeClick);
            btnDoubleReward.onClick.AddListener(onBtnDoubleRewardClick);
            RGame.getInstance().getEventDispatcher().addListener<WaveChangeEvent>(onWaveChange);
            // This coroutine refreshes the play-time text once per second.
            StartCoroutine(updateTimer());
        }

        private void OnDestroy()
        {
            RGame.getInstance().getEventDispatcher().removeListener<WaveChangeEvent>(onWaveChange);
        }

        private void onBtnGoHomeClick()
        {
            // Closes the panel, runs the prestige, then drops the stored holy drop reward through
            // GiftManager.
            BtnBack_Pressed();
            GameManager.instance.prestige();
            GiftManager.instance.Drop(new RewardInfo((int)RewardType.CURRENCY, (int)CurrencyId.HOLLY_DROP, mRewardHolyDrop, 0f), 20);
        }

        private void onBtnDoubleRewardClick()
        {
            // Pays 100 gems first. Only when payment succeeds is the stored reward doubled before
            // the normal go-home path runs, so a failed payment changes nothing.
            if (GameData.currencyGroup.payGem(100))
            {
                mRewardHolyDrop *= 2f;
                onBtnGoHomeClick();
            }
        }

        protected override void AfterShowing()
        {
            base.AfterShowing();
            refresh();
        }

        internal override void Init()
        {
            mPrestigeStage = GameData.challengeGroup.GetLockFeature((int)FeatureType.PRESTIGE).baseData.stage;
        }

        private void refresh()
        {
            // Reinitializes the milestone list only when the milestone count changed. Otherwise
            // only its visible rows are redrawn.
            var milestonesCount = GameData.challengeGroup.GetResetMultiplierMilestones().Length;
            if(milestoneScrollView.total != milestonesCount)
            {
                milestoneScrollView.Initialize(milestonesCount, false);
            }
            else
            {
                milestoneScrollView.RefreshVisible();
            }
            
            var gameMode = GameData.CurrentGameMode();
            updateTimerUI();

            tDoubleRewardPrice.setText((100).ToString());
            // Stages passed is shown as currentStage - 1, for example x4 while on stage 5.
            tStagePassed.setText(Utils.formatString("x{0}", gameMode.currentStage - 1));
            // The base reward is the stage's reset holy drop times the reset multiplier. A nonzero
            // holy drop artifact value then buffs it through calcBuffValue.
            var finalReward = BigNumberAlpha.Create(LogicGeneral.calcResetHolyDrop(gameMode.currentStage));
            finalReward *= GameData.challengeGroup.GetResetMultiplier();
            var tdpMultiplier = gameMode.getArtifactValue((int)ArtifactCardFunction.HOLLY_DROP);

            mRewardHolyDrop = finalReward;
            if (tdpMultiplier != 0f)
            {
                mRewardHolyDrop = LogicGeneral.calcBuffValue(finalReward, tdpMultiplier);
            }

            // When the buff raised the reward, the text splits it into base plus bonus; for
            // example, a base of 100 buffed to 150 shows 100 + 50. Otherwise the text shows
            // +total.
            if (mRewardHolyDrop.CompareTo(finalReward) > 0)
            {
                tHollyDropCollected.setText(Utils.formatString("{0} + {1}", finalReward, mRewardHolyDrop - finalReward));
            }
            else
            {
                tHollyDropCollected.setText(Utils.formatString("+{0}", mRewardHolyDrop));
            }
            tNormalHollyDropReward.setText(mRewardHolyDrop.GetKKKString());
            tDoubleHollyDropReward.setText((mRewardHolyDrop * 2f).GetKKKString());
            // Both buttons need game mode id 0 and the prestige stage reached. The double button
            // also needs 100 affordable gems, the same amount shown as the price and charged on
            // click.
            btnGoHome.enabledExt = gameMode.getId() == 0 && gameMode.currentStage >= mPrestigeStage;
            btnDoubleReward.enabledExt = gameMode.getId() == 0 && GameData.currencyGroup.canPayGem(100) && gameMode.currentStage >= mPrestigeStage;
        }

        private void onWaveChange(WaveChangeEvent pEvent)
        {
            // Only stage jumps recompute the reward, and ordinary wave changes leave the last
            // value in place.
            if (pEvent.jumpStage)
            {
                refresh();
            }
        }

        private System.Collections.IEnumerator updateTimer()
        {
            var interval = new WaitForSeconds(1);
            while (true)
            {
                updateTimerUI();
                yield return interval;
            }
        }

        private void updateTimerUI()
        {
            var gameMode = GameData.CurrentGameMode();
            tPlayTime.setText(Utilities.Common.TimeHelper.FormatDHMs(gameMode.getPlaySeconds()));
        }
    }
}
