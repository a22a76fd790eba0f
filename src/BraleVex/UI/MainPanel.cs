/*
 * Root UI controller for a scene: it keeps one live instance in a static field, turns panel
 * prefabs into child instances on first use, and routes every panel it shows through the stack it
 * inherits. Each Show method follows the same path: CreatePanel or CreateUseOncePanel turns the
 * prefab into a live child, the caller configures it, and PushPanelToTop places it on the stack.
 * The base stack then calls OnAnyChildShow or OnAnyChildHide, which recompute canvas orders and
 * the dimming back layer, and in home mode put the building panel back when the stack empties. The
 * mode value (home or battle) decides which panels survive PopAllPanel, whether the background
 * shows and which music plays. Init must run once before game events arrive, because it subscribes
 * the new-day and milestone handlers that OnDestroy later removes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.Common;
using Common = Utilities.Common;
using Utilities.Pattern.UI;

using ralderix;

namespace BraleVex.UI
{
    public class MainPanel : BraleVexBasePanel
    {
        #region Constants
        private const bool LOAD_BATTLE_FIRST = true;

        /// <summary>
        /// Values stored in mUIMode; because mUIMode starts at -1, the first setUIMode call with
        /// either value always takes effect.
        /// </summary>
        public const int MODE_HOME = 0;
        public const int MODE_BATTLE = 1;
        #endregion

        #region Static methods
        /// <summary>
        /// Raised by setUIMode with the new mode, and only when the mode actually changes.
        /// </summary>
        public static Action<int> onUIModeChanged;

        /// <summary>
        /// Set by the first Awake that finds it empty; any later MainPanel destroys its own
        /// GameObject instead.
        /// </summary>
        public static MainPanel mInstance;
        #endregion

        #region Delegate
        /// <summary>
        /// Raised after RefreshOrders inside OnAnyChildShow and OnAnyChildHide, so listeners see
        /// the updated sorting orders.
        /// </summary>
        public Action onAnyChildShow;
        public Action onAnyChildHide;
        #endregion

        #region Public properties
        public static MainPanel instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Reading this property alone instantiates the prefab on first access, leaving a hidden,
        /// initialized instance even if it is never pushed; the lazy getters below all work the
        /// same way.
        /// </summary>
        public LeaderPanel LeaderPanel
        {
            get
            {
                CreatePanel(ref mKingsPanel);
                return mKingsPanel;
            }
        }

        public TavernPanel TavernPanel
        {
            get
            {
                CreatePanel(ref mHeroesPanel);
                return mHeroesPanel;
            }
        }

        public BlacksmithPanel BlackSmithPanel
        {
            get
            {
                CreatePanel(ref mBlackSmithPanel);
                return mBlackSmithPanel;
            }
        }

        public ArtifactPanel ArtifactPanel
        {
            get
            {
                CreatePanel(ref mArtifactPanel);
                return mArtifactPanel;
            }
        }
        public CasinoPanel CasinoPanel
        {
            get
            {
                CreatePanel(ref mCasinoPanel);
                return mCasinoPanel;
            }
        }
        public ChallengePanel ChallengePanel
        {
            get
            {
                CreatePanel(ref mChallengePanel);
                return mChallengePanel;
            }
        }
        public DailyCheckinPanel DailyCheckinPanel
        {
            get
            {
                CreatePanel(ref mDailyCheckinPanel);
                return mDailyCheckinPanel;
            }
        }
        public SettingPanel SettingPanel
        {
            get
            {
                CreatePanel(ref mSettingPanel);
                return mSettingPanel;
            }
        }
        public ShopPanel ShopPanel
        {
            get
            {
                CreatePanel(ref mShopPanel);
                return mShopPanel;
            }
        }
        public RewardsPopup RewardsPopup
        {
            get
            {
                CreatePanel(ref mRewardsPopup);
                return mRewardsPopup;
            }
        }
        public BuildingInfoPanel BuildingInfoPopup
        {
            get
            {
                CreatePanel(ref mBuildingInfoPopup);
                return mBuildingInfoPopup;
            }
        }
        public MilestonePopup MileStonePopup
        {
            get
            {
                CreatePanel(ref mMileStonePopup);
                return mMileStonePopup;
            }
        }

        public OfflinePopup OfflinePopup
        {
            get
            {
                CreatePanel(ref mOfflinePopup);
                return mOfflinePopup;
            }
        }

        public UpgradeSkillPanel UpgradeSkillPanel
        {
            get
            {
                CreatePanel(ref mUpgradeSkillPanel);
                return mUpgradeSkillPanel;
            }
        }

        public PurchasePowerUpPanel PurchasePowerUpPanel
        {
            get
            {
                CreatePanel(ref mPurchasePowerUpPanel);
                return mPurchasePowerUpPanel;
            }
        }

        public GoHomePanel GoHomePanel
        {
            get
            {
                CreatePanel(ref mGoHomePanel);
                return mGoHomePanel;
            }
        }

        public UpgradeSkillDetailPanel UpgradeSkillDetailPanel
        {
            get
            {
                CreatePanel(ref mUpgradeSkillDetailPanel);
                return mUpgradeSkillDetailPanel;
            }
        }

        public WatchAdPopup WatchAdPopup
        {
            get
            {
                CreatePanel(ref mWatchAdPopup);
                return mWatchAdPopup;
            }
        }

        public EventMarketPanel EventMarketPanel
        {
            get
            {
                CreatePanel(ref mEventMarketPanel);
                return mEventMarketPanel;
            }
        }

        public BattleGatePanel BattleGatePanel
        {
            get
            {
                CreatePanel(ref mBattleGatePanel);
                return mBattleGatePanel;
            }
        }

        public BattleTicketPopup BattlTicketPopup 
        {
            get
            {
                CreatePanel(ref mBattlTicketPopup);
                return mBattlTicketPopup;
            }
        }

        public BattleResultPopup BattleResultPopup
        {
            get
            {
                CreatePanel(ref mBattleResultPopup);
                return mBattleResultPopup;
            }
        }

        /// <summary>
        /// Returns the field as it stands, which is still the prefab asset until ShowHint has
        /// created the instance.
        /// </summary>
        public HintWidget HintWidget
        {
            get
            {
                return mHintWidget;
            }
        }

        /// <summary>
        /// Like HintWidget, this is the prefab asset until ShowPowerUpWidget first runs.
        /// </summary>
        public PowerUpWidget PowerUpWidget
        {
            get
            {
                return mPowerUpWidget;
            }
        }

        /// <summary>
        /// True whenever the inherited stack has a top panel.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return topPanel != null;
            }
        }

        public bool InHome
        {
            get
            {
                // False before the first setUIMode call, since mUIMode starts at -1, so neither
                // InHome nor InBattle holds at startup.
                return mUIMode == MODE_HOME;
            }
        }

        public bool InBattle
        {
            get
            {
                return mUIMode == MODE_BATTLE;
            }
        }
        #endregion

		#region MonoBehavior methods
		/// <summary>
		/// Removes the two listeners added in Init.
		/// </summary>
		private void OnDestroy()
        {
            RGame.removeListener<StartNewDayEvent>(OnStartNewDay);
            RGame.removeListener<MilestoneAchievedEvent>(OnBreakingMilestone);
        }
        protected override void Awake()
        {
            // Base setup runs before the singleton check, so even a duplicate that is about to be
            // destroyed runs it.
            base.Awake();

            // Emulate singleton from Inspector component
            if (mInstance == null)
            {
                mInstance = this;
            }
            else if (mInstance != this)
            {
                Destroy(gameObject);
            }
        }

		// Use this for initialization
		void Start ()
		{
            // Tapping the dim layer and pressing Escape in Update go through the same handler, so
            // the same non-dismissable exceptions apply to both.
            btnBlackLayer.onClick.AddListener(BtnBlackLayer_Pressed);

            // Starts a background fade through LeanFX as soon as the panel starts.
            LeanFX.instance.FadeOutBG(1.5f, 0f);
		}

        // Update is called once per frame
        void Update()
        {
            // Simulate back button on device
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is routed to the same handler as the dim layer, so the hardware back
                // button closes the top panel under the same rules.
                BtnBlackLayer_Pressed();
            }

            // Optimize the game performance
            if (Time.time < 60)
            {
                // Frame-rate sampling runs only during the first 60 seconds of play time and only
                // while in home mode; after that needOptimizeUI keeps its last value.
                if (InHome)
                {
                    mTimeEslap += Time.deltaTime;
                    mCountFrame++;

                    if (mTimeEslap >= 1)
                    {
                        // Average FPS over the elapsed window; for example 45 frames in 1.0 s
                        // gives 45, which is below 50 and sets needOptimizeUI, while 55 frames in
                        // 1.02 s gives about 53.9 and clears it.
                        float fps = mCountFrame / mTimeEslap;
        
						mTimeEslap = 0f;
                        mCountFrame = 0;

                        needOptimizeUI = fps < 50;
                    }
                }
                else
                {
                    // Resetting outside home mode keeps battle frames out of the next home sample.
                    mTimeEslap = 0f;
                    mCountFrame = 0;
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// True if any stacked panel reports a lock; an empty stack gives false.
        /// </summary>
        public bool IsBusy()
        {
            foreach (PanelController panel in panelStack)
            {
                if (panel.IsLock())
                {
                    return true;
                }
            }

            return false;
        }
		#endregion

		#region Panels public methods
        /// <summary>
        /// This is the base panel for home mode: OnAnyChildHide pushes it again whenever the home
        /// stack empties, and the dim layer and Escape never dismiss it while in home mode.
        /// </summary>
        public void ShowBuildingPanel()
        {
            CreatePanel(ref buildingPanel);
            PushPanel(buildingPanel, false, true, true);
        }

        public void ShowCastlePanel()
        {
            CreatePanel(ref mKingsPanel);
            PushPanelToTop(mKingsPanel);
        }

        public void ShowTavernPanel()
        {
            CreatePanel(ref mHeroesPanel);
            PushPanelToTop(mHeroesPanel);
        }

        public void ShowBlackSmithPanel()
        {
            CreatePanel(ref mBlackSmithPanel);
            PushPanelToTop(mBlackSmithPanel);
        }

        public void ShowMagicRoomPanel()
        {
            CreatePanel(ref mArtifactPanel);
            PushPanelToTop(mArtifactPanel);
        }

        /// <summary>
        /// Shows the same blacksmith instance as ShowBlackSmithPanel, with no extra setup.
        /// </summary>
        public void ShowBlackSmithBreakPanel()
        {
            CreatePanel(ref mBlackSmithPanel);
            PushPanelToTop(mBlackSmithPanel);
        }

        /// <summary>
        /// Returns without doing anything while the shop feature is locked; the tab is set before
        /// the push so the panel opens on it.
        /// </summary>
        public void ShowShopPanel(ShopPanel.ShopTab pTargetTab = ShopPanel.ShopTab.Bundle)
        {
            if (!GameData.getInstance().shopItemGroup.Unlocked)
                return;

            CreatePanel(ref mShopPanel);
            mShopPanel.SetInitialTab(pTargetTab);
            PushPanelToTop(mShopPanel);
        }

        public void ShowChallengePanel(ChallengeType pTargetTab = ChallengeType.Achievement)
        {
            CreatePanel(ref mChallengePanel);
            PushPanelToTop(mChallengePanel);
        }

        public void ShowSettingPanel()
        {
            CreatePanel(ref mSettingPanel);
            PushPanelToTop(mSettingPanel);
        }

        public void ShowCasinoPanel()
        {
            if (!GameData.getInstance().casinoGroup.Unlocked)
                return;

            CreatePanel(ref mCasinoPanel);
            PushPanelToTop(mCasinoPanel);
        }

        public void ShowDailyCheckinPanel()
        {
            CreatePanel(ref mDailyCheckinPanel);
            PushPanelToTop(mDailyCheckinPanel);
        }

        /// <summary>
        /// Each call builds a fresh popup from the prefab, so several messages can be stacked at
        /// once.
        /// </summary>
        public void ShowMessagePopup(MessagesPopup.Message pMessage)
        {
            MessagesPopup wPanel = CreateUseOncePanel<MessagesPopup>(mMessagePopup);

            wPanel.InitMessage(pMessage);
            PushPanelToTop(wPanel);
        }

        public void ShowRewardsPopup(RewardInfo pReward)
        {
            // Wraps the single reward in a one-element list so both overloads share one popup
            // path.
            ShowRewardsPopup(new List<RewardInfo> { pReward } );
        }

        public void ShowRewardsPopup(List<RewardInfo> pRewards)
        {
            CreatePanel(ref mRewardsPopup);

            mRewardsPopup.SetRewards(pRewards);
            PushPanelToTop(mRewardsPopup);
        }

        public void ShowEventNewsPopup()
        {
            // The current event id is read from ServerManager on every call, so the popup always
            // reflects the event that is live at that moment.
            int wEvenID = ServerManager.GetCurrentEvent();
            EventNewsPopup wPanel = CreateUseOncePanel<EventNewsPopup>(mEventNewsPopup);

            wPanel.Init(wEvenID);
            PushPanelToTop(wPanel);
        }

        public void ShowEventMarketPanel(EventMarketPanel.ShopTab pTab = EventMarketPanel.ShopTab.Special)
        {
            // The event id is read on every call, and Init runs before the tab is chosen, so a
            // reopened market always matches the current event.
            int wEvenID = ServerManager.GetCurrentEvent();

            CreatePanel(ref mEventMarketPanel);
            mEventMarketPanel.Init(wEvenID);
            mEventMarketPanel.SetInitialTab(pTab);
            PushPanelToTop(mEventMarketPanel);
        }

        public void ShowWatchAdPopup(RewardInfo pRewardInfo, Action<bool> pOnYes)
        {
            CreatePanel(ref mWatchAdPopup);
            // The popup keeps pOnYes; it is not called here.
            mWatchAdPopup.Init(pRewardInfo, pOnYes);
            PushPanelToTop(mWatchAdPopup);
        }

        public void ShowOfflinePopup(BigNumberAlpha pGold, int pStage)
        {
            // dont show small amount
            if (pGold.CompareTo(10f) <= 0) 
                return;

            if (TutorialsManager.Instance.IsShowing)
            {
                Debug.Log("Postpone offline popup");

                // While a tutorial is showing, the call is queued and runs again with the same
                // arguments once no tutorial is showing, so the gold and tutorial checks are made
                // again at that time; the wait id is taken from the milestone popup field.
                Common.WaitUtil.Start(new Common.WaitUtil.ConditionEvent
                {
                    id = mMileStonePopup.GetInstanceID(),
                    doSomething = () =>
                    {
                        ShowOfflinePopup(pGold, pStage);
                    },
                    triggerCondition = () =>
                    {
                        return !TutorialsManager.Instance.IsShowing;
                    }
                });

                return;
            }

            CreatePanel(ref mOfflinePopup);
            PushPanelToTop(mOfflinePopup);

            // Unlike most Show methods, Init runs after the push here, so the popup is already on
            // the stack when its data arrives.
            mOfflinePopup.Init(pGold, pStage);
        }
        #endregion

        #region Battle methos
        public void ShowBattleGatePanel()
        {
            CreatePanel(ref mBattleGatePanel);
            PushPanelToTop(mBattleGatePanel);
        }

        public void ShowBattleQuitPopup(int pMode, UnityEngine.Events.UnityAction pYes)
        {
            // Confirming runs pYes; cancelling calls this panel's Back, which closes the popup on
            // top.
            MessagesPopup.Message wPopupMessage = new MessagesPopup.Message(pYes, () =>
            { 
                Back();
            });

            // Literal backslash-n sequences in the localized text become real line breaks before
            // the text is uppercased.
            wPopupMessage.content = Localization.Get(207).Replace("\\n", "\n").ToUpper();
            wPopupMessage.repImage = GeneralSetting.instance.GetSpecialTicketIcon(pMode, true);
            wPopupMessage.lockPopup = true;

            // Uses its own prefab, separate from mMessagePopup, and a fresh instance on every
            // call.
            MessagesPopup wPanel = CreateUseOncePanel<MessagesPopup>(mBattleQuitPopup);
            wPanel.InitMessage(wPopupMessage);
            PushPanelToTop(wPanel);
        }

        public void ShowBattleTicketPopup(int pMode)
        {
            CreatePanel(ref mBattlTicketPopup);
            mBattlTicketPopup.Init(pMode);
            PushPanelToTop(mBattlTicketPopup);
        }

        public void ShowBattleResultPopup(int pMode, BattleData pLevelData, float pProgress, bool pFistTime)
        {
            CreatePanel(ref mBattleResultPopup);

            // Arguments pass straight through; the popup is configured before it is pushed.
            mBattleResultPopup.Init(pMode, pLevelData, pProgress, pFistTime);
            PushPanelToTop(mBattleResultPopup);
        }
        #endregion

        #region Building buttons
        public void ShowBuildingInfoPanel(BuildingView pBuildingView)
        {
            CreatePanel(ref mBuildingInfoPopup);
            mBuildingInfoPopup.SetBuilding(pBuildingView);

            PushPanelToTop(mBuildingInfoPopup);
        }
        #endregion

        #region Main UI methods
        /// <summary>
        /// The mInitialized guard means the event listeners are added only once, however many times
        /// Init runs.
        /// </summary>
        internal override void Init()
        {
            if (mInitialized)
                return;

            RGame.addListener<StartNewDayEvent>(OnStartNewDay);
            RGame.addListener<MilestoneAchievedEvent>(OnBreakingMilestone);

            InitPanels();

            mInitialized = true;
        }
        /// <summary>
        /// Runs InitPanels again without adding listeners, so the daily check-in and server-event
        /// checks are repeated too.
        /// </summary>
        public void ReInit()
        {
            InitPanels();
        }
        /// <summary>
        /// Looks only at direct children of this transform, skips this panel itself, and
        /// initializes the scene-placed children; prefab references are left for lazy creation.
        /// </summary>
        private void InitPanels()
        {
            List<PanelController> wAllPanels = new List<PanelController>();

            foreach (Transform obj in transform)
            {
                PanelController panel = obj.GetComponent<PanelController>();

                if (panel != null)
                {
                    wAllPanels.Add(panel);
                }
            }

            foreach (PanelController panel in wAllPanels)
            {
                if (panel != this)
                {
                    InitPanel(panel);
                }
            }

            // The check-in panel opens at startup only when the feature is unlocked and today's
            // reward is still unclaimed.
            if (!GameData.getInstance().checkinGroup.ClaimedRewardToday
                && GameData.getInstance().checkinGroup.Unlocked)
            {
                ShowDailyCheckinPanel();
            }

            // Either handles the server right away or waits for ServerManager to finish; the
            // handler then unsubscribes itself, so it runs once per subscription.
            if (ServerManager.Synced)
            {
                OnRServerInitialized();
            }
            else
            {
                ServerManager.onInitialized += OnRServerInitialized;
            }
        }

        public void Ready()
        {
             // Switching to battle first clears the whole panel stack before the normal game mode
             // starts.
             ShowBattleUI();
            GameBattleInit.instance.startGame(GameData.getInstance().gamePlayGroup.GameModeManager.NormalGame);

            // One-shot listener that removes itself when the battle reports it is initialized.
            RGame.addListener<BattleInitializedEvent>(OnBattleInitialized);
        }

        private void OnBattleInitialized(BattleInitializedEvent e)
        {
            RGame.removeListener<BattleInitializedEvent>(OnBattleInitialized);

            GameData gameData = GameData.getInstance();

            gameData.checkinGroup.StartDailyCheckinRoutine();
            // Check-in timing and milestone checks start only after the first battle is set up.
            gameData.challengeGroup.CheckMilestonePassed();

            // HUD controls are shown only with an empty stack or with the building panel on top;
            // RefreshOrders applies the same rule.
            UIControlHUD.instance.displayControls = topPanel == null || topPanel == buildingPanel;
        }

        public void setUIMode(int pMode)
        {
            // A repeated mode is ignored, so listeners are not raised twice and the music does not
            // restart.
            if (mUIMode == pMode)
                return;

            mUIMode = pMode;

            // Listeners are told about the new mode before the background, dim layer and audio
            // change.
            Common.ActionExtension.Raise(onUIModeChanged, mUIMode);

            if (mUIMode != MODE_HOME)
            {
                // Battle mode hides the background and the dim layer.
                mImgBackground.SetActive(false);
                btnBlackLayer.SetActive(false);
            }
            else
            {
                mImgBackground.SetActive(true);

                // Returning home turns the background back on, restarts the home music and stops
                // any battle sound effects.
                SoundManager.instance.PlayMusic(1, true);
                SoundManager.instance.StopAllBattleSFXs();
            }
        }

        public void ShowBattleUI()
        {
            // The mode is set before PopAllPanel so the override sees battle mode and clears the
            // whole stack instead of keeping one panel.
            setUIMode(MODE_BATTLE);
            PopAllPanel();
        }

        public void ShowHomeUI()
        {
            // The mode is set first so OnAnyChildHide treats the building panel as the home base
            // panel.
            setUIMode(MODE_HOME);
            ShowBuildingPanel();
        }

        public void showUpgradePanel()
        {
            CreatePanel(ref mUpgradeSkillPanel);
            // Both upgrade entry points share one panel instance and only differ in which tab
            // opens; this one passes no focus hero.
            mUpgradeSkillPanel.ChangeTab(UpgradeSkillPanel.UpgradeSkillTab.Upgrade, null);
            PushPanelToTop(mUpgradeSkillPanel);
        }

        public void showUpgradeSkillPanel(HeroData pFocusHero = null)
        {
            CreatePanel(ref mUpgradeSkillPanel);
            // pFocusHero may be null, which is passed on as-is to the skill tab.
            mUpgradeSkillPanel.ChangeTab(UpgradeSkillPanel.UpgradeSkillTab.Skill, pFocusHero);
            PushPanelToTop(mUpgradeSkillPanel);
        }

        public void showPurchasePowerUpPanel(UsePowerUpButton pButton)
        {
            CreatePanel(ref mPurchasePowerUpPanel);
            mPurchasePowerUpPanel.setData(pButton);
            PushPanelToTop(mPurchasePowerUpPanel);
        }

        public void showSelectHeroPanel()
        {
            showSelectCharacterPanel(1);
        }

        public void showSelectKingPanel()
        {
            showSelectCharacterPanel(0);
        }

        private void showSelectCharacterPanel(int pMode)
        {
            // A fresh instance for each call; showSelectHeroPanel passes 1 and showSelectKingPanel
            // passes 0.
            SelectCharacterPanel wPanel = CreateUseOncePanel<SelectCharacterPanel>(mSelectCharacterPanel);
            wPanel.setCurrentMode(pMode);
            PushPanelToTop(wPanel);
        }

        public void showGoHomePanel()
        {
            CreatePanel(ref mGoHomePanel);
            PushPanelToTop(mGoHomePanel);
        }

        public void showUpgradeSkillDetailPanel(UpgradeSkillButton pButton)
        {
            CreatePanel(ref mUpgradeSkillDetailPanel);
            mUpgradeSkillDetailPanel.setData(pButton);
            PushPanelToTop(mUpgradeSkillDetailPanel);
        }

        public void ShowPowerUpWidget(Vector3 pPosition)
        {
            // The widget is created from its prefab the first time, and the field then holds the
            // instance; it is never pushed onto the panel stack.
            if (mPowerUpWidget.gameObject.IsPrefab())
            {
                mPowerUpWidget = Instantiate(mPowerUpWidget, transform);
            }

            mPowerUpWidget.transform.position = pPosition;
            mPowerUpWidget.SetActive(true);

            mPowerUpWidget.transform.SetAsLastSibling();

            // Draws above the top panel; for example a top panel at canvasOrder 31 gives 41, and
            // with no panel open it uses 10.
            mPowerUpWidget.Canvas.sortingOrder = topPanel != null ? topPanel.canvasOrder + 10 : 10;
        }

        public void HidePowerUpWidget()
        {
            // Hiding the widget turns the HUD power-up button back on.
            UIControlHUD.instance.ActivePowerUpButton(true);
            mPowerUpWidget.SetActive(false);
        }

        public void ShowHint(string pMessage, RectTransform pTarget, Alignment pAlignToTarget, bool pBlockInput)
        {
            if (mHintWidget.gameObject.IsPrefab())
            {
                mHintWidget = Instantiate(mHintWidget, transform);
            }

            // The message and target are applied before the widget is activated and moved to the
            // last sibling; the sorting order uses the same rule as the power-up widget.
            mHintWidget.Show(pMessage, pTarget, pAlignToTarget, pBlockInput);
            mHintWidget.SetActive(true);
            mHintWidget.transform.SetAsLastSibling();
            mHintWidget.Canvas.sortingOrder = topPanel != null ? topPanel.canvasOrder + 10 : 10;
        }

        public void HideHint()
        {
            mHintWidget.SetActive(false);
        }

        internal override void PopAllPanel()
        {
            // Outside home mode the whole stack is cleared; in home mode PopTillOneLeft keeps the
            // bottom panel, normally the building panel.
            if (!InHome)
            {
                base.PopAllPanel();
                return;
            }

            PopTillOneLeft();
        }
        #endregion

        #region child stack
        protected override void OnAnyChildHide()
        {
            RefreshOrders();

            // In home mode an empty stack immediately gets the building panel again, so home
            // always has a base panel.
            if (mUIMode == MODE_HOME && stackCount == 0)
                ShowBuildingPanel();

            onAnyChildHide.Raise();
        }

        protected override void OnAnyChildShow()
        {
            RefreshOrders();

            onAnyChildShow.Raise();
        }

        private void RefreshOrders()
        {
            // Each stacked child shares this panel's canvas layer and is ordered by its
            // panelOrder; for example canvasOrder 0 and panelOrder 2 give 0 + 1 + 20 = 21.
            foreach (PanelController child in panelStack)
            {
                child.canvasLayer = canvasLayer;
                child.canvasOrder = canvasOrder + 1 + child.panelOrder * 10;
            }

            // The dim layer is visible only while at least one panel is stacked.
            btnBlackLayer.gameObject.SetActive(stackCount > 0);

            if (topPanel != null)
            {
                // The dim layer sits one sibling and one sorting order below the top panel, so it
                // covers everything beneath that panel and catches taps outside it.
                btnBlackLayer.transform.SetSiblingIndex(topPanel.transform.GetSiblingIndex() - 1);
                blackLayerCanvas.sortingOrder = topPanel.canvasOrder - 1;

                if (topPanel == mHintWidget)
                {
                    // With the hint widget on top the layer is transparent, so it still blocks
                    // taps without darkening the screen.
                    btnBlackLayer.image.color = Color.clear;
                }
                else
                {
                    Color wBlackLayerColor = Color.black;
                    wBlackLayerColor.a = 0.6f;
                    btnBlackLayer.image.color = wBlackLayerColor;
                }
            }

            UIControlHUD.instance.displayControls = topPanel == null || topPanel == buildingPanel;
        }

        private void BtnBlackLayer_Pressed()
        {
            if (topPanel != null)
            {
                // The exceptions apply only when the top panel has no nested stack of its own;
                // otherwise Back always goes to that panel.
                if (topPanel.stackCount == 0)
                {
                    //Exceptions
                    if (topPanel == mCasinoPanel)
                    {
                        return;
                    }
                    else if (topPanel == mOfflinePopup
                        || topPanel == mWatchAdPopup
                        || ((mUIMode == MODE_HOME && topPanel == buildingPanel) || topPanel == mBattleResultPopup))
                    {
                        return;
                    }
                }

                topPanel.Back();
            }
        }
        #endregion

        #region Event listeners

        private void OnStartNewDay(StartNewDayEvent e)
        {
            // A live, visible check-in panel is told that a new day started; if it is hidden or
            // still only a prefab, it is shown, and created first if needed.
            if (!mDailyCheckinPanel.gameObject.IsPrefab())
            {
                if (mDailyCheckinPanel.gameObject.activeSelf)
                {
                    mDailyCheckinPanel.StartNewDay();
                }
                else
                {
                    ShowDailyCheckinPanel();
                }
            }
            else
            {
                ShowDailyCheckinPanel();
            }
        }

        private void OnBreakingMilestone(MilestoneAchievedEvent e)
        {
            // While a tutorial is showing, handling is queued until no tutorial is showing; the
            // event argument is not read, so the retry passes null.
            if (TutorialsManager.Instance.IsShowing)
            {
                Debug.Log("Postpone milestone popup");

                Common.WaitUtil.Start(new Common.WaitUtil.ConditionEvent
                {
                    id = mMileStonePopup.GetInstanceID(),
                    doSomething = () =>
                    {
                        OnBreakingMilestone(null);
                    },
                    triggerCondition = () =>
                    {
                        return !TutorialsManager.Instance.IsShowing;
                    }
                });

                return;
            }

            // Milestones are fetched again at handling time, so postponed calls see the current
            // state, and an empty list shows nothing.
            List<MilestoneData> wAchieveMilestones = GameData.getInstance().challengeGroup.GetBreakableMilestones();

            if (wAchieveMilestones.Count > 0)
            {
                CreatePanel(ref mMileStonePopup);

                mMileStonePopup.Init(wAchieveMilestones);

                // If the popup is already open, it is refreshed with the new list instead of being
                // pushed a second time.
                if (!mMileStonePopup.gameObject.activeSelf)
                    PushPanelToTop(mMileStonePopup);
            }
        }

        #endregion

        #region Inspectors
        [SerializeField]
        private Image mImgBackground = null;

        [SerializeField]
        private TransitionFXController mTransitionController = null;

        /// <summary>
        /// A scene child that InitPanels sets up at startup, not a prefab.
        /// </summary>
        [Utilities.Inspector.Separator("Main Panels (preload)")]
        public BuildingPanel buildingPanel = null;

        /// <summary>
        /// These fields start as prefab references; CreatePanel replaces each one with its live
        /// child instance on first use.
        /// </summary>
        [Utilities.Inspector.Separator("Panel Prefab (postload)")]
        [SerializeField]
        private LeaderPanel mKingsPanel = null;
        [SerializeField]
        private TavernPanel mHeroesPanel = null;
        [SerializeField]
        private BlacksmithPanel mBlackSmithPanel = null;
        [SerializeField]
        private ArtifactPanel mArtifactPanel = null;
        [SerializeField]
        private CasinoPanel mCasinoPanel = null;
        [SerializeField]
        private ChallengePanel mChallengePanel = null;
        [SerializeField]
        private DailyCheckinPanel mDailyCheckinPanel = null;
        [SerializeField]
        private SettingPanel mSettingPanel = null;
        [SerializeField]
        private ShopPanel mShopPanel = null;
        [SerializeField]
        private RewardsPopup mRewardsPopup = null;
        [SerializeField]
        private BuildingInfoPanel mBuildingInfoPopup = null;
        [SerializeField]
        private MilestonePopup mMileStonePopup = null;
        [SerializeField]
        private OfflinePopup mOfflinePopup = null;
        [SerializeField]
        private UpgradeSkillPanel mUpgradeSkillPanel = null;
        [SerializeField]
        private PurchasePowerUpPanel mPurchasePowerUpPanel = null;
        [SerializeField]
        private GoHomePanel mGoHomePanel = null;
        [SerializeField]
        private UpgradeSkillDetailPanel mUpgradeSkillDetailPanel = null;
        [SerializeField]
        private WatchAdPopup mWatchAdPopup = null;
        [SerializeField]
        private EventMarketPanel mEventMarketPanel = null;
        [SerializeField]
        private BattleGatePanel mBattleGatePanel = null;
        [SerializeField]
        private BattleTicketPopup mBattlTicketPopup = null;
        [SerializeField]
        private BattleResultPopup mBattleResultPopup = null;

        /// <summary>
        /// These stay as prefab references; every show call clones them again.
        /// </summary>
        [Utilities.Inspector.Separator("Use Once Panel Prefab")]
        [SerializeField]
        private SelectCharacterPanel mSelectCharacterPanel = null;
        [SerializeField]
        private MessagesPopup mMessagePopup = null;
        [SerializeField]
        private MessagesPopup mBattleQuitPopup = null;
        [SerializeField]
        private EventNewsPopup mEventNewsPopup = null;

        [Utilities.Inspector.Separator("Widget Prefab")]
        [SerializeField]
        private PowerUpWidget mPowerUpWidget = null;
        [SerializeField]
        private HintWidget mHintWidget = null;

        /// <summary>
        /// Shown by RefreshOrders just below the top panel; its tap handler is hooked up in Start.
        /// </summary>
        [Utilities.Inspector.Separator("Back")]
        public Button btnBlackLayer = null;
        public Canvas blackLayerCanvas = null;
        #endregion

        #region Attributes
        private bool mInitialized;
        /// <summary>
        /// Time and frame counts for the current one-second sample in Update; reset after each
        /// sample and whenever the UI is not in home mode.
        /// </summary>
        private float mTimeEslap;
        private int mCountFrame;
        /// <summary>
        /// Result of the startup frame-rate sampling in Update; true when the last sampled second
        /// averaged under 50 FPS.
        /// </summary>
        public bool needOptimizeUI;

        /// <summary>
        /// -1 until the first setUIMode call, so the first call with either mode always takes
        /// effect.
        /// </summary>
        private int mUIMode = -1;
        #endregion

        #region Private methods
        /// <summary>
        /// The field must be assigned; when it still points at a prefab, the prefab is cloned under
        /// this transform, hidden, initialized, and written back through ref, so later calls see
        /// the instance and do nothing.
        /// </summary>
        private void CreatePanel<T>(ref T pPanel) where T : PanelController
        {
            if (pPanel.gameObject.IsPrefab())
            {
                pPanel = Instantiate(pPanel, transform);
                pPanel.SetActive(false);
                pPanel.Init();
            }
        }
        private T CreateUseOncePanel<T>(BraleVexBasePanel pPanelPrefab) where T : BraleVexBasePanel
        {
            // A scene object is not refused: it only logs a warning and is then cloned anyway.
            if (!pPanelPrefab.gameObject.IsPrefab())
            {
                Debug.LogWarning("One time use panel must be prefab!");
            }

            BraleVexBasePanel wPanel = Instantiate(pPanelPrefab, transform);
            // The clone is marked use-once, hidden and initialized before the caller configures
            // and pushes it; the cast returns null if T does not match the prefab's type.
            wPanel.useOnce = true;
            wPanel.SetActive(false);
            wPanel.Init();

            return wPanel as T;
        }

        private void InitPanel(PanelController pPanel)
        {
            // Only scene instances are hidden and initialized here; prefab fields are set up later
            // by CreatePanel.
            if (!pPanel.gameObject.IsPrefab())
            {
                pPanel.gameObject.SetActive(false);
                pPanel.Init();
            }
        }

        private void OnRServerInitialized()
        {
            // Unsubscribes first, which does nothing when it was called directly, so the handler
            // never runs twice for one subscription.
            ServerManager.onInitialized -= OnRServerInitialized;

            // A non-zero event id leads to the news popup, shown at once if the shop is unlocked,
            // or otherwise held back until a feature-unlock event arrives.
            if (ServerManager.GetCurrentEvent() != 0)
            {
                if (GameData.getInstance().shopItemGroup.Unlocked)
                    ShowEventNewsPopup();
                else
                    RGame.addListener<FeatureUnlockedEvent>(OnShopUnlocked);
            }
        }

        private void OnShopUnlocked(FeatureUnlockedEvent e)
        {
            // Ignores every feature value other than 0; the first matching event unsubscribes the
            // handler and then shows the news popup.
            if (e.feature != 0)
                return;

            RGame.removeListener<FeatureUnlockedEvent>(OnShopUnlocked);

            ShowEventNewsPopup();
        }
        #endregion
    }
}
