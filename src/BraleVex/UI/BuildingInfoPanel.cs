/*
 * Shows the selected building's name, rank-based stats and upgrade controls, and sends button
 * presses to that building's data. SetBuilding binds a BuildingView, subscribes to its data's
 * upgrade-completed callback and calls Refresh. Refresh chooses the idle, max-rank or upgrading
 * layout and builds stat rows through a routine picked by building id. While the panel is enabled,
 * a coroutine re-reads the upgrade countdown, the instant-finish price and the button states every
 * half second. A currency-change listener updates the same buttons between those ticks. Upgrade
 * and cancel presses redraw both the view and the panel, and the ad speed-up acts only after a
 * rewarded ad succeeds.
 */
using ralderix;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class BuildingInfoPanel : BraleVexBasePanel
    {
        [SerializeField] private TextMeshProUGUI mTxtName;
        [SerializeField] private CurrencyShow mBrickShow;
        [SerializeField] private CurrencyShow mGemShow;

        [Separator("Stats Board")]
        [SerializeField] private List<BuildingStatDisplay> mStatsDisplay;
        /// <summary>
        /// The same rule applies here: requirement rows are parented under the first entry's
        /// parent, so the list must hold an entry when requirements are listed.
        /// </summary>
        [SerializeField] private List<BuildingRequirementDisplay> mRequirementsDisplay;

        [Separator("Upgrade Requirements")]
        [SerializeField] private RectTransform mUpgradeRequirements;
        [SerializeField] private BuyButtonTMP mBtnUpgrade;
        [SerializeField] private TextMeshProUGUI mTxtUpgrade;
        [SerializeField] private TextMeshProUGUI mTxtUpgradeTime;
        [SerializeField] private TextMeshProUGUI mTxtMessage;
        [SerializeField] private TextMeshProUGUI mTxtRequirement;

        [Separator("Upgrade Progress")]
        [SerializeField] private RectTransform mUpgradeProcess;
        [SerializeField] private BuyButtonTMP mBtnInstant;
        [SerializeField] private BuyButtonTMP mBtnSpeedUp;
        [SerializeField] private TextMeshProUGUI mTxtUpgradeStatus;
        [SerializeField] private BuyButtonTMP mBtnCancel;

        public BuildingView BuildingView { get; private set; }
        /// <summary>
        /// Fetches the singleton on every access instead of caching it in a field.
        /// </summary>
        public GameData GameData { get { return GameData.getInstance(); } }

        public ExtButton BtnUprade { get { return this.mBtnUpgrade; } }
        public ExtButton BtnInstant { get { return this.mBtnInstant; } }

        /// <summary>
        /// Button listeners are added once here rather than in OnEnable, so enabling the panel
        /// again does not stack duplicate handlers.
        /// </summary>
        private void Start()
        {
            this.mBtnInstant.onClick.AddListener(this.OnBtnInstant_Pressed);
            this.mBtnUpgrade.onClick.AddListener(this.OnBtnUpgrade_Pressed);
            this.mBtnCancel.onClick.AddListener(this.OnBtnCancel_Pressed);
            this.mBtnSpeedUp.onClick.AddListener(this.OnBtnSpeedUp_Pressed);
        }

        /// <summary>
        /// Each enable starts a new polling loop and subscribes to currency changes, and OnDisable
        /// removes the subscription.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(IECustomUpdate());
            RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        /// <summary>
        /// Polls every half second and touches only the in-progress controls, so the countdown, the
        /// instant price and the button states keep updating while the rest of the panel stays as
        /// Refresh left it.
        /// </summary>
        private IEnumerator IECustomUpdate()
        {
            // One WaitForSeconds is created and reused for every yield instead of a new one being
            // allocated each iteration.
            WaitForSeconds updateDelay = new WaitForSeconds(0.5f);
            while (true)
            {

                // Skips work until SetBuilding has assigned a view, because the loop already
                // starts on enable.
                if (BuildingView != null)
                {
                    BuildingData data = BuildingView.data;
                    if (data.isUpgrading)
                    {
                        mTxtUpgradeStatus.text = TimeHelper.FormatDayHHMMss(data.GetUpgradeRemainSeconds());
                        mBtnInstant.txtPrice.text = data.GetInstantFinishCost().ToString();
                        // Speed-up is enabled only when the data allows it, a rewarded ad is ready
                        // and server time is synced, and any of these can change between ticks.
                        mBtnSpeedUp.enabledExt = data.CanSpeedUpByAds() && AdsHelper.IsRewardedAdReady() && ServerManager.SyncedTime;
                        mBtnInstant.enabledExt = GameData.currencyGroup.canPayGem(data.GetInstantFinishCost());
                    }
                }
                yield return updateDelay;
            }
        }

        /// <summary>
        /// Pairs currency id 5 with the brick display and the upgrade button icon, and id 1 with
        /// the gem display and the instant-finish icon. OnCurrencyChanged reacts to the same two
        /// ids.
        /// </summary>
        internal override void Init()
        {
            this.mBrickShow.Init(5);
            this.mGemShow.Init(1);
            this.mBtnInstant.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(1);
            this.mBtnUpgrade.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(5);
        }

        /// <summary>
        /// pBuildingView must not be null, because its data is dereferenced at once. The handler is
        /// removed from the previous building first, so a completion on a building that is no
        /// longer shown does not reach this panel.
        /// </summary>
        public void SetBuilding(BuildingView pBuildingView)
        {
            if(this.BuildingView != null)
            {
                this.BuildingView.data.onUpgradeCompleted -= OnUpgradeCompleted;
            }
            this.BuildingView = pBuildingView;
            this.BuildingView.data.onUpgradeCompleted += OnUpgradeCompleted;
            Refresh();
        }

        private void Refresh()
        {
            mTxtMessage.SetActive(false);
            BuildingData data = BuildingView.data;
            BuildingGroup group = GameData.buildingGroup;
            if (data.rank > 0)
            {
                if (!data.IsMaxRank())
                {
                    // At rank 3 below max this reads the name, the localized label and 3, then a
                    // character in the SomeSymbols_SDF font, then 4 in green as a preview of the
                    // next rank.
                    mTxtName.text = string.Format("{0} " + Localization.Get(191) + " {1} <font=\"SomeSymbols_SDF\">{2}</font> <color=#37D526FF><font=\"TCB_SDF\">{3}</font></color>",
                       data.GetName().ToUpper(), data.rank, "\u0081",
                       (data.rank + 1)
                       );
                }
                else
                {
                    // At max rank there is no next rank to preview, so only the current rank is
                    // shown.
                    mTxtName.text = string.Format("{0} " + Localization.Get(191) + " {1}",
                        data.GetName().ToUpper(), data.rank);
                }
            }
            else
            {
                // ToUpper runs after formatting, so a building named Mine shows as MINE (LOCKED).
                mTxtName.text = string.Format("{0} (Locked)", data.GetName()).ToUpper();
            }

            // Each building id selects a stat routine that casts data to its own subtype, so the
            // id and the data's runtime type must agree. Any other id leaves the stat rows as they
            // were.
            int id = data.getId();
            switch (id)
            {
                case 3:
                    ShowBlacksmithStat();
                    break;
                case 1:
                    ShowCastleStat();
                    break;
                case 5:
                    ShowMineStat();
                    break;
                case 4:
                    ShowMagicLabStat();
                    break;
                case 2:
                    ShowTavernStat();
                    break;
                default:
                    break;
            }

            // The idle layout shows either the upgrade requirements or a message, and the
            // upgrading branch below shows the progress controls instead.
            if (!data.isUpgrading)
            {
                mUpgradeProcess.SetActive(false);
                mTxtRequirement.SetActive(false);
                // Requirement rows are freed before the loop below obtains new ones for this
                // building.
                this.mRequirementsDisplay.Free();
                if (!data.IsMaxRank())
                {
                    mTxtUpgrade.text = data.IsUnlocked() ? "UPGRADE" : "UNLOCK";
                    this.mUpgradeRequirements.SetActive(true);
                    mTxtMessage.SetActive(false);
                    // This second call sets the final state. The cost block stays visible only for
                    // a building that is already unlocked or can be paid to unlock, and otherwise
                    // the milestone message below may take its place.
                    mUpgradeRequirements.SetActive(data.CanPayToUnlock() || data.IsUnlocked());
                    this.mBtnUpgrade.txtPrice.text = data.GetUpgradeCost().ToString();
                    // CanUpgrade sets the button's enabled state here, and OnCurrencyChanged
                    // checks it again when currency 5 changes.
                    this.mBtnUpgrade.enabledExt = data.CanUpgrade();
                    this.mTxtUpgradeTime.text = TimeHelper.FormatDayHHMMss(data.GetUpgradeTime());
                    //show requirement
                    BuildingData.BuildingRequirement requirement = data.GetNextUpgradeRequirement();
                    // buildingId and levelRequired are parallel arrays read at the same index, so
                    // levelRequired must be at least as long as buildingId.
                    for (int i = 0; i < requirement.buildingId.Length; i++)
                    {
                        BuildingData bData = group.GetBuildingById(requirement.buildingId[i]);
                        // Ids with no building in the group are skipped, and the requirement
                        // header appears only once at least one row has been added.
                        if (bData != null)
                        {
                            int bId = requirement.buildingId[i];
                            int levelRequire = requirement.levelRequired[i];
                            string name = bData.GetName();
                            Sprite bImg = GeneralSetting.instance.GetBuildingThumb(bId);
                            BuildingRequirementDisplay display = this.mRequirementsDisplay.Obtain(this.mRequirementsDisplay[0].transform.parent);
                            // A row turns red while that building's rank is below the required
                            // level. If Lv.3 is needed, a rank of 2 gives red and a rank of 3
                            // gives white.
                            Color color = bData.rank < levelRequire ? UnityEngine.Color.red : UnityEngine.Color.white;
                            display.Init(bImg, string.Format("{0} Lv.{1}", name, levelRequire), color);
                            display.SetActive(true);
                            this.mTxtRequirement.SetActive(true);
                        }
                    }

                    // For a locked building that cannot be bought, this looks for a milestone from
                    // GetMilestones(20) whose reward is this building and shows its stage. The
                    // first match ends Refresh, and with no match the message stays hidden.
                    if (!data.CanPayToUnlock() && !data.IsUnlocked())
                    {
                        BraleVex.GameData gD = BraleVex.GameData.getInstance();
                        List<MilestoneData> milestones = gD.challengeGroup.GetMilestones(20);
                        for (int i = 0; i < milestones.Count; i++)
                        {
                            MilestoneData m = milestones[i];
                            if (m.baseData.rewardId == data.getId())
                            {
                                mTxtMessage.SetActive(true);
                                mTxtMessage.text = string.Format(Localization.Get(61), m.baseData.stage);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // At max rank the cost block is hidden and the message line reads MAX LEVEL.
                    this.mUpgradeRequirements.SetActive(false);
                    mTxtMessage.SetActive(true);
                    mTxtMessage.text = "MAX LEVEL";
                }
            }
            else
            {
                // The upgrading layout fills the same values the coroutine updates, so they are
                // correct at once instead of after the next half-second tick.
                this.mUpgradeRequirements.SetActive(false);
                mUpgradeProcess.SetActive(true);
                mTxtUpgradeStatus.text = TimeHelper.FormatDayHHMMss(data.GetUpgradeRemainSeconds());
                mBtnInstant.txtPrice.text = data.GetInstantFinishCost().ToString();
                mBtnSpeedUp.enabledExt = data.CanSpeedUpByAds() && AdsHelper.IsRewardedAdReady() && ServerManager.SyncedTime;
                mBtnInstant.enabledExt = GameData.currencyGroup.canPayGem(data.GetInstantFinishCost());
            }
        }

        private void OnBtnUpgrade_Pressed()
        {
            // Upgrade reports whether it went through, and only then are the building view and
            // this panel redrawn, the view first.
            if (this.BuildingView.data.Upgrade())
            {
                this.BuildingView.ForceRefresh();
                Refresh();
            }
        }

        private void OnBtnInstant_Pressed()
        {
            BuildingData data = BuildingView.data;

            // Instant finish acts only on an upgrade in progress, and this handler does not redraw
            // the panel itself.
            if (data.isUpgrading)
            {
                data.InstantFinish();
            }
        }

        private void OnBtnCancel_Pressed()
        {
            // There is no upgrading check here, and the view and the panel are redrawn after the
            // cancel in every case.
            BuildingView.data.CancelUpgrading();
            this.BuildingView.ForceRefresh();
            Refresh();
        }

        /// <summary>
        /// Each stat compares the value at the current rank with the value at the next rank. An
        /// equal value shows plain, a larger one shows the gain in green, and a smaller next value
        /// adds no row. For example, 2 miners now and 3 at the next rank reads 2 (+1).
        /// </summary>
        private void ShowMineStat()
        {
            BuildingMineData data = (BuildingMineData)BuildingView.data;
            this.mStatsDisplay.Free();
            int rank = data.rank;
            int numberMineColAtCurRank = data.GetAvailableNumberMinerAtRank(data.rank);
            int numberMineColAtNextRank = data.GetAvailableNumberMinerAtRank(rank + 1);
            if (numberMineColAtCurRank == numberMineColAtNextRank)
            {
                GetStatLine().Init(Localization.Get(152), numberMineColAtCurRank.ToString(), null);
            }
            else if (numberMineColAtNextRank > numberMineColAtCurRank)
            {
                GetStatLine().Init(Localization.Get(152),
                    string.Format("{0} <#37D526FF>(+{1})</color>",
                    numberMineColAtCurRank,
                    numberMineColAtNextRank - numberMineColAtCurRank), null);
            }

            // Each mine type gives a rate row if its miner is unlocked now, or a fully green
            // preview row with the next-rank rate if it unlocks at the next rank, and no row
            // otherwise.
            for (int i = 0; i < BuildingMineData.MINE_TYPES.Length; i++)
            {
                int mType = BuildingMineData.MINE_TYPES[i];
                if (data.IsMinerUnlocked(mType))
                {
                    string name = GeneralSetting.instance.GetCurrencyName(mType);
                    Sprite icon = GeneralSetting.instance.GetCurrencyIcon(mType, true);
                    int curValue = data.GetMiningRateAtRank(mType, rank);
                    int nextValue = data.GetMiningRateAtRank(mType, rank + 1);
                    if (curValue == nextValue)
                    {
                        GetStatLine().Init(string.Format(Localization.Get(153), name), curValue.ToString(), icon);
                    }
                    else if (nextValue > curValue)
                    {
                        GetStatLine().Init(string.Format(Localization.Get(153), name),
                            string.Format("{0} <#37D526FF>(+{1})</color>",
                            curValue,
                             nextValue - curValue), icon);
                    }
                }
                else if (data.IsMinerUnlocked(mType, rank + 1))
                {
                    string name = GeneralSetting.instance.GetCurrencyName(mType);
                    Sprite icon = GeneralSetting.instance.GetCurrencyIcon(mType, true);
                    int value = data.GetMiningRateAtRank(mType, rank + 1);
                    GetStatLine().Init(string.Format("<#37D526FF>" + Localization.Get(153) + "</color>", name), string.Format("<#37D526FF>{0}</color>", value), icon);
                }
            }
        }

        /// <summary>
        /// Every call adds and activates one row under the first template's parent, so rows appear
        /// in the order the stat routines call this method.
        /// </summary>
        private BuildingStatDisplay GetStatLine()
        {
            BuildingStatDisplay display = this.mStatsDisplay.Obtain(this.mStatsDisplay[0].transform.parent);
            display.SetActive(true);
            return display;
        }

        /// <summary>
        /// Shows the normal slot count, using the same current-versus-next-rank comparison as the
        /// mine stats.
        /// </summary>
        private void ShowMagicLabStat()
        {
            BuildingMagicLabData data = (BuildingMagicLabData)BuildingView.data;
            this.mStatsDisplay.Free();
            int rank = data.rank;
            int curSlot = data.GetMaxNormalSlotAtRank(rank);
            int nextSlot = data.GetMaxNormalSlotAtRank(rank + 1);
            if (curSlot == nextSlot)
            {
                GetStatLine().Init(Localization.Get(154), string.Format("{0}", curSlot), null);
            }
            else if (curSlot < nextSlot)
            {
                GetStatLine().Init(Localization.Get(154), string.Format("{0} <#37D526FF>(+{1})</color>", curSlot,
                    nextSlot - curSlot), null);
            }
        }

        /// <summary>
        /// Here the rank itself is the stat, shown with a fixed +1 until max rank.
        /// </summary>
        private void ShowTavernStat()
        {
            BuildingTavernData data = (BuildingTavernData)BuildingView.data;
            this.mStatsDisplay.Free();
            int rank = data.rank;
            if (!data.IsMaxRank())
            {
                GetStatLine().Init(Localization.Get(151), string.Format("{0} <#37D526FF>(+{1})</color>", rank,
                   1), null);
            }
            else
            {
                GetStatLine().Init(Localization.Get(151), string.Format("{0}", rank), null);
            }
        }

        /// <summary>
        /// Shows the rank as the castle stat, followed by the maximum offline time. Offline time is
        /// split only into equal or different. For example, 3600 seconds now and 7200 at the next
        /// rank shows the formatted 3600 followed by the formatted difference of 3600.
        /// </summary>
        private void ShowCastleStat()
        {
            BuildingCastleData data = (BuildingCastleData)BuildingView.data;
            this.mStatsDisplay.Free();
            int rank = data.rank;
            if (!data.IsMaxRank())
            {
                GetStatLine().Init(Localization.Get(155), string.Format("{0} <#37D526FF>(+{1})</color>", rank,
                  1), null);
            }
            else
            {
                GetStatLine().Init(Localization.Get(155), string.Format("{0}", rank), null);
            }
            int maxOfflineTime = data.GetMaxOfflineSeconds();
            int nextLevelOfflineTime = data.GetMaxOfflineSeconds(rank + 1);
            if (maxOfflineTime == nextLevelOfflineTime)
            {
                GetStatLine().Init(Localization.Get(156), TimeHelper.FormatDHMs(maxOfflineTime), null);
            }
            else
            {
                GetStatLine().Init(Localization.Get(156), string.Format("{0} <#37D526FF>(+{1})</color>",
                    TimeHelper.FormatDHMs(maxOfflineTime),
                    TimeHelper.FormatDHMs(nextLevelOfflineTime - maxOfflineTime), 1), null);
            }
        }

        /// <summary>
        /// Break slots and craft slots are compared separately, and each gives one row or none, so
        /// the blacksmith shows at most two rows.
        /// </summary>
        private void ShowBlacksmithStat()
        {
            BuildingBlacksmithData data = (BuildingBlacksmithData)BuildingView.data;
            this.mStatsDisplay.Free();
            int rank = data.rank;
            int curBreakSlot = data.GetBreakSlotAtRank(rank);
            int nextBreakSlot = data.GetBreakSlotAtRank(rank + 1);
            int curCraftSlot = data.GetCraftSlotAtRank(rank);
            int nextCraftSlot = data.GetCraftSlotAtRank(rank + 1);
            if (curBreakSlot == nextBreakSlot)
            {
                GetStatLine().Init(Localization.Get(157), string.Format("{0}", curBreakSlot), null);
            }
            else if (curBreakSlot < nextBreakSlot)
            {
                GetStatLine().Init(Localization.Get(157), string.Format("{0} <#37D526FF>(+{1})</color>",
                    curBreakSlot,
                    nextBreakSlot - curBreakSlot), null);
            }
            if (curCraftSlot == nextCraftSlot)
            {
                GetStatLine().Init(Localization.Get(158), string.Format("{0}", curCraftSlot), null);
            }
            else if (curCraftSlot < nextCraftSlot)
            {
                GetStatLine().Init(Localization.Get(158), string.Format("{0} <#37D526FF>(+{1})</color>",
                    curCraftSlot,
                    nextCraftSlot - curCraftSlot), null);
            }
        }

        /// <summary>
        /// Ad readiness and server time sync are checked again when the button is pressed, since
        /// the button state may be up to half a second old.
        /// </summary>
        private void OnBtnSpeedUp_Pressed()
        {
            if (AdsHelper.IsRewardedAdReady() && ServerManager.SyncedTime)
            {
                AdsHelper.ShowAdRewarded(result =>
            {
                // Only a completed rewarded ad counts, and when it fails nothing changes.
                if (result)
                {
                    BuildingData data = BuildingView.data;
                    // This reads Value of the server time, so the path depends on a server time
                    // being present when the ad ends.
                    data.lastTimeWatchAd = ServerManager.GetCurrentTime().Value;
                    // The watch time is stored on the data before the speed-up. The panel is then
                    // redrawn and an analytics event is logged.
                    data.SpeedUpgrade(true);
                    Refresh();
                    FirebaseManager.LogEvent("ads_watched_from_building_info");
                }
            });
            }
        }

        /// <summary>
        /// Called through the building data's completion callback. It redraws only when IsLock
        /// returns true and calls Back in every case.
        /// </summary>
        private void OnUpgradeCompleted()
        {
            if (IsLock())
            {
                Refresh();
            }
            Back();
        }

        /// <summary>
        /// Updates only the buttons that depend on currency 1 or 5 between coroutine ticks, and
        /// other ids are ignored. BuildingView is expected to be set by SetBuilding before events
        /// arrive, because it is read without a null check.
        /// </summary>
        private void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            if (e.currencyId == 1)
            {
                //update buildingData upgrade if not completed
                BuildingData data = BuildingView.data;
                if (data.isUpgrading)
                {
                    mBtnInstant.txtPrice.text = data.GetInstantFinishCost().ToString();
                    mBtnSpeedUp.enabledExt = data.CanSpeedUpByAds() && AdsHelper.IsRewardedAdReady() && ServerManager.SyncedTime;
                    mBtnInstant.enabledExt = GameData.currencyGroup.canPayGem(data.GetInstantFinishCost());
                }
            }
            else if (e.currencyId == 5)
            {
                BuildingData data = BuildingView.data;
                // The upgrade button is checked again only in the idle, below-max state, where
                // Refresh sets it.
                if (!data.isUpgrading && !data.IsMaxRank())
                {
                    mBtnUpgrade.enabledExt = data.CanUpgrade();
                }
            }
        }
    }
}
