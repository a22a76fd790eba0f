/*
 * Drives the buildings screen. It binds each view in buildingViews to its data, follows the
 * snapping scroll view to pick the current building, and sets the action buttons and status text
 * for that building. Init must run first: it wires the snap callback, selects index 1 and sets
 * mInitialized, which lets the half-second IUpdate loop start refreshing upgrade prices, the
 * countdown, the mine status and the random gift asset. OnSnap, the button handlers, currency
 * events and the info popup closing all lead back to RefreshActiveBuilding. Construction and
 * completion effects are single shared objects moved onto whichever building needs them, and
 * canvas sorting orders are recomputed so the overlays sit above the current building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Spine.Unity;
using TMPro;

using ralderix;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class BuildingPanel : BraleVexBasePanel
    {
        #region REFERENCES
        [SerializeField] private ScrollRect mScrollRect;
        [SerializeField] private BuildingScrollViewSnap mScrollViewSnap;
        #endregion

        #region COMPONENTS

        [Separator("Actions")]
        [SerializeField] private ExtButton mBtnInfo;
        [SerializeField] private ExtButton mBtnCastle;
        [SerializeField] private ExtButton mBtnTavern;
        [SerializeField] private ExtButton mBtnMagicRoom;
        [SerializeField] private ExtButton mBtnBlacksmith;
        [SerializeField] private ExtButton mBtnUpgrade;
        [SerializeField] private ExtButton mBtnCancel;
        [SerializeField] private BuyButtonTMP mBtnSpeedUp;
        [SerializeField] private BuyButtonTMP mBtnSpeedUpByAds;
        [SerializeField] private BuyButtonTMP mBtnInstant;
        [SerializeField] private TextMeshProUGUI mTxtStatus;
        /// <summary>
        /// List order matters: the snap index given to OnSnap and the index found by
        /// FocusToBuilding are positions in this list, and Init expects each entry to be one of the
        /// six view types it checks for.
        /// </summary>
        public List<BuildingView> buildingViews;
        public SkeletonGraphic hiddenObjectNoti;

        [SerializeField] private SkeletonGraphic mUnderConstructionAnim;
        [SerializeField] private CustomParticleFX mUnderConstructionFX;
        [SerializeField] private SkeletonGraphic mUpgradeCompleteFX;
        /// <summary>
        /// Effects reused across completions through Free and Obtain; IEPlayCompleteFX frees them
        /// before taking one per highlighted part.
        /// </summary>
        [SerializeField] private List<SkeletonGraphic> mUpgradePartCompleteFXs;

        [Separator("Sorting Layout")]
        [SerializeField] private List<Canvas> mBuildingCanvases;
        [SerializeField] private Canvas mButtonsCanvas;
        [SerializeField] private Canvas mTextCanvas;
        [SerializeField] private Canvas mWallCanvas;

        #endregion

        #region INTERNAL COMPONENTS

        /// <summary>
        /// Typed references filled by Init from buildingViews; the current building's data id is
        /// compared against these views' data ids to decide which shortcut buttons appear.
        /// </summary>
        private RooftopView mRooftopView;
        private CastleView mCastleView;
        private TavernView mTavernView;
        private MagicLabView mMagicLabView;
        private BlacksmithView mBlacksmithView;
        private MineView mMineView;

        private BuildingView mCurrentBuilding;
        /// <summary>
        /// -1 means nothing is selected yet, so the first OnSnap call, including the one made by
        /// Init, never takes the same-index early return.
        /// </summary>
        private int mCurrentIndex = -1;
        /// <summary>
        /// Index of a building found upgrading during the last OnSnap, or -1; when several are
        /// upgrading, the last one in list order is kept.
        /// </summary>
        private int mUpgradingIndex = -1;

        /// <summary>
        /// Asset currently showing the gift; IUpdate clears it when the building group no longer
        /// has a gift and picks a new one while it is null.
        /// </summary>
        private BuildingStuffView mAssetHasGift;

        #endregion

        #region INTERNAL VARIABLES

        /// <summary>
        /// Set at the end of Init; until then IUpdate only waits, because mCurrentBuilding and the
        /// typed views are not yet assigned.
        /// </summary>
        private bool mInitialized;

        #endregion

        #region GETTERS
        /// <summary>
        /// Looks up the singleton on every access instead of caching it.
        /// </summary>
        public GameData GameData { get { return GameData.getInstance(); } }
        public ExtButton BtnTavern
        {
            get
            {
                return mBtnTavern;
            }
        }
        public BuildingView CurrentBuilding
        {
            get
            {
                return mCurrentBuilding;
            }
        }
        public ExtButton BtnInfo
        {
            get
            {
                return mBtnInfo;
            }
        }
        public ExtButton BtnMagicLab
        {
            get
            {
                return mBtnMagicRoom;
            }
        }
        public ExtButton BtnBlacksmith
        {
            get
            {
                return mBtnBlacksmith;
            }
        }

        #endregion

        #region EVENT FUNCTIONS

        /// <summary>
        /// Button listeners are added once for the component's lifetime, unlike the event
        /// subscriptions in OnEnable, which are paired with removals in OnDisable.
        /// </summary>
        private void Start()
        {
            // Add EventListeners
            mBtnInfo.onClick.AddListener(OnBtnInfo_Pressed);
            mBtnCastle.onClick.AddListener(OnBtnCastle_Pressed);
            mBtnTavern.onClick.AddListener(OnBtnTavern_Pressed);
            mBtnMagicRoom.onClick.AddListener(OnBtnMagicRoom_Pressed);
            mBtnBlacksmith.onClick.AddListener(OnBtnBlackSmith_Pressed);
            mBtnUpgrade.onClick.AddListener(OnBtnUpgrade_Pressed);
            mBtnSpeedUp.onClick.AddListener(OnBtnSpeedUp_Pressed);
            mBtnSpeedUpByAds.onClick.AddListener(OnBtnSpeedUpByAds_Pressed);
            mBtnInstant.onClick.AddListener(OnBtnInstant_Pressed);
            mBtnCancel.onClick.AddListener(OnBtnCancel_Pressed);

            // The completion effect starts hidden; IEPlayCompleteFX turns it on when a building
            // finishes, and its completion callback hides it again.
            mUpgradeCompleteFX.SetActive(false);
        }

        void OnEnable()
        {
            // The polling coroutine is started again each time the panel is enabled.
            StartCoroutine(IUpdate());
            RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
            var infoPanel = MainPanel.instance.BuildingInfoPopup;
            infoPanel.onDidHide += OnBuildingInfoPanelHide;

            // Sibling show and hide events decide whether the current building view stays visible,
            // depending on whether this panel is the top one.
            MainPanel.instance.onAnyChildShow += OnAnySiblingPanelShow;
            MainPanel.instance.onAnyChildHide += OnAnySiblingPanelHide;
        }

        protected override void OnDisable()
        {
            // Every subscription made in OnEnable is removed here, so repeated enable and disable
            // cycles don't stack duplicate handlers.
            base.OnDisable();
            RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
            var infoPanel = MainPanel.instance.BuildingInfoPopup;
            infoPanel.onDidHide -= OnBuildingInfoPanelHide;

            MainPanel.instance.onAnyChildShow -= OnAnySiblingPanelShow;
            MainPanel.instance.onAnyChildHide -= OnAnySiblingPanelHide;
        }

        /// <summary>
        /// Runs in half-second steps. Before Init it only waits. After Init it refreshes the
        /// instant and speed-up prices and the remaining-time status while the current building is
        /// active and upgrading, and updates the mine's status when the mine is current. After the
        /// wait it keeps at most one asset showing the gift while the building group has one.
        /// </summary>
        IEnumerator IUpdate()
        {
            WaitForSeconds waitTime = new WaitForSeconds(0.5f);
            while (true)
            {
                if (!mInitialized)
                {
                    yield return waitTime;
                }
                else
                {
                    BuildingData activeBuilding = mCurrentBuilding.data;
                    if (mCurrentBuilding.isActive && activeBuilding.isUpgrading)
                    {
                        // Update Button Texts
                        mBtnInstant.txtPrice.text = activeBuilding.GetInstantFinishCost().ToString();
                        mBtnSpeedUp.txtPrice.text = activeBuilding.GetSpeedUpradeCost().ToString();

                        // Update Status BG text
                        mTxtStatus.text = string.Format("Upgrading {0}",
                            TimeHelper.FormatDayHHMMss(activeBuilding.GetUpgradeRemainSeconds())).ToUpper();
                    }

                    // Mine status is refreshed on every tick while the mine is current, whether it
                    // is upgrading or not.
                    if (activeBuilding.getId() == mMineView.data.getId())
                    {
                        mMineView.UpdateStatus();
                    }

                    yield return waitTime;

                    // Dropping the reference when the group has no gift lets a later tick that
                    // sees a gift choose a new asset.
                    if (!GameData.buildingGroup.HasGift())
                    {
                        // dont have gift anymore
                        mAssetHasGift = null;
                    }

                    if (mAssetHasGift == null)
                    {
                        // not active gift
                        if (GameData.buildingGroup.HasGift())
                        {
                            // Candidates are assets of unlocked buildings that have at least one
                            // tap button. With none, no gift is shown and the search repeats next
                            // tick. Example: unlocked buildings with 3 and 2 such assets give 5
                            // candidates, each picked with chance 1/5, since the int overload of
                            // Random.Range excludes its upper bound.
                            List<BuildingStuffView> candidates = new List<BuildingStuffView>();
                            for (int i = 0; i < buildingViews.Count; i++)
                            {
                                if (buildingViews[i].data.IsUnlocked())
                                {
                                    var stuffs = buildingViews[i].GetBuildingAssets();
                                    for (int j = 0;j < stuffs.Length;j ++)
                                    {
                                        if(stuffs[j].btnTaps.Count > 0)
                                            candidates.Add(stuffs[j]);
                                    }
                                }
                            }

                            if (candidates.Count > 0)
                            {
                                mAssetHasGift = candidates[Random.Range(0, candidates.Count)];
                                mAssetHasGift.ActiveGift();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every action button and the status text from the current building's data. A
        /// null building, or one whose data id is 0, hides all buttons and clears the text.
        /// Otherwise the shortcut buttons appear only for the matching typed view when it is
        /// unlocked and not upgrading, Cancel and Instant appear only while upgrading, and gem
        /// affordability of the speed-up and instant buttons is checked again.
        /// </summary>
        private void RefreshActiveBuilding()
        {
            if (mCurrentBuilding == null || mCurrentBuilding.data.getId() == 0)
            {
                mBtnInfo.SetActive(false);
                mBtnCastle.SetActive(false);
                mBtnTavern.SetActive(false);
                mBtnMagicRoom.SetActive(false);
                mBtnBlacksmith.SetActive(false);
                mBtnCancel.SetActive(false);
                mBtnUpgrade.SetActive(false);
                mBtnSpeedUp.SetActive(false);
                mBtnSpeedUpByAds.SetActive(false);
                mBtnInstant.SetActive(false);
                mTxtStatus.text = "";
            }
            else
            {
                mBtnInfo.SetActive(true);

                BuildingData activeBuilding = mCurrentBuilding.data;

                bool isUnlocked = activeBuilding.IsUnlocked();
                bool canUpgrade = activeBuilding.CanUpgrade();
                bool isUpgrading = activeBuilding.isUpgrading;
                bool isMaxRank = activeBuilding.IsMaxRank();
                int upgradeCost = activeBuilding.GetUpgradeCost();
                int upgradeTime = activeBuilding.GetUpgradeTime();
                int id = activeBuilding.getId();

                mTxtStatus.text = "";

                if (isUnlocked)
                {
                    // One button serves both unlocking and upgrading: its label depends on whether
                    // the building is unlocked, and CanUpgrade decides in both cases whether it
                    // can be pressed.
                    mBtnUpgrade.enabledExt = canUpgrade;
                    mBtnUpgrade.labelTMP.text = "UPGRADE";
                    // Show Label
                    if (activeBuilding.isUpgrading)
                    {
                        // Update Button Texts
                        mBtnInstant.txtPrice.text = activeBuilding.GetInstantFinishCost().ToString();
                        mBtnSpeedUp.txtPrice.text = activeBuilding.GetSpeedUpradeCost().ToString();

                        // Update Status BG text
                        mTxtStatus.text = string.Format("Upgrading {0}",
                            TimeHelper.FormatDayHHMMss(activeBuilding.GetUpgradeRemainSeconds())).ToUpper();
                    }

                    if (id == mMineView.data.getId())
                    {
                        mMineView.UpdateStatus();
                    }
                }
                else
                {
                    mBtnUpgrade.enabledExt = canUpgrade;
                    mBtnUpgrade.labelTMP.text = "UNLOCK";
                }

                mBtnUpgrade.SetActive(!isUpgrading && !isMaxRank);

                // Each shortcut is matched by comparing ids with the typed views from Init.
                // Example: a current building whose id equals the tavern's data id, unlocked and
                // not upgrading, shows only the tavern shortcut.
                mBtnCastle.SetActive(id == mCastleView.data.getId() && isUnlocked && !isUpgrading);
                mBtnTavern.SetActive(id == mTavernView.data.getId() && isUnlocked && !isUpgrading);
                mBtnMagicRoom.SetActive(id == mMagicLabView.data.getId() && isUnlocked && !isUpgrading);
                mBtnBlacksmith.SetActive(id == mBlacksmithView.data.getId() && isUnlocked && !isUpgrading);

                mBtnCancel.SetActive(isUpgrading);
                mBtnSpeedUp.SetActive(false);
                // The ad option needs three things at once: the building allows it, a rewarded ad
                // is ready, and server time has been synced, since the press handler stamps the
                // watch time from server time.
                mBtnSpeedUpByAds.SetActive(activeBuilding.CanSpeedUpByAds() 
                    && AdsHelper.IsRewardedAdReady()
                    && ServerManager.SyncedTime);
                mBtnInstant.SetActive(isUpgrading);

                // other conditions
                if (isUpgrading)
                {
                    // Affordability is set here and again in OnGemChanged, so a change in the gem
                    // balance updates these buttons without a full refresh.
                    int speedUpCost = mCurrentBuilding.data.GetSpeedUpradeCost();
                    int instantCost = mCurrentBuilding.data.GetInstantFinishCost();
                    mBtnSpeedUp.enabledExt = GameData.currencyGroup.canPayGem(speedUpCost);
                    mBtnInstant.enabledExt = GameData.currencyGroup.canPayGem(instantCost);
                }

                mBtnUpgrade.SetActive(false);
            }
        }
        #endregion

        #region INTERNAL

        /// <summary>
        /// Stops with an error before binding anything if the scroll references are missing, which
        /// leaves mInitialized false so IUpdate keeps idling.
        /// </summary>
        internal override void Init()
        {
            if (mScrollRect == null || mScrollViewSnap == null)
            {
                Debug.LogError("Unassigned ScrollRect or ScrollRectSnap");
                return;
            }


            // Each view is matched by runtime type and given its own data from the building group
            // plus a reference to this panel; a view of any other type is logged and left without
            // data.
            for (int i = 0; i < buildingViews.Count; i++)
            {
                BuildingView building = buildingViews[i];
                if (building is RooftopView)
                {
                    mRooftopView = building as RooftopView;
                    mRooftopView.Init(GameData.buildingGroup.rooftop, this);
                }
                else if (building is CastleView)
                {
                    mCastleView = building as CastleView;
                    mCastleView.Init(GameData.buildingGroup.castleData, this);
                }
                else if (building is TavernView)
                {
                    mTavernView = building as TavernView;
                    mTavernView.Init(GameData.buildingGroup.tavernData, this);
                }
                else if (building is MagicLabView)
                {
                    mMagicLabView = building as MagicLabView;
                    mMagicLabView.Init(GameData.buildingGroup.magicLabData, this);
                }
                else if (building is BlacksmithView)
                {
                    mBlacksmithView = building as BlacksmithView;
                    mBlacksmithView.Init(GameData.buildingGroup.blacksmithData, this);
                }
                else if (building is MineView)
                {
                    mMineView = building as MineView;
                    mMineView.Init(GameData.buildingGroup.mineData, this);
                }
                else
                {
                    Debug.LogWarning("Unknown type of building view???");
                }
            }

            // Removing before adding keeps a single OnSnap subscription if Init runs more than
            // once.
            mScrollViewSnap.onSnap -= OnSnap;
            mScrollViewSnap.onSnap += OnSnap;

            // Selects index 1 as the starting building; this also assigns mCurrentBuilding before
            // mInitialized lets IUpdate read it.
            OnSnap(1);

            mInitialized = true;
        }

        /// <summary>
        /// Called by the snap view with the index it settled on, and once by Init. The same index
        /// returns at once. Otherwise it hides every other view and shows the new one. It moves the
        /// upgrade-completed subscription from the old current building's data to the new one, so
        /// only one handler stays attached, and it scans all buildings for one still upgrading. If
        /// none is upgrading, the shared construction animation and particles are stopped.
        /// </summary>
        public void OnSnap(int pIndex)
        {
            if (mCurrentIndex == pIndex) return;

            mUpgradingIndex = -1;

            mCurrentIndex = pIndex;
            for (int i = 0; i < buildingViews.Count; i++)
            {
                if (i != mCurrentIndex)
                    buildingViews[i].Hide();
                else
                {
                    if (mCurrentBuilding != null)
                    {
                        mCurrentBuilding.data.onUpgradeCompleted -= OnCurrentBuildingUpgradeCompleted;
                    }
                    mCurrentBuilding = buildingViews[i];
                    mCurrentBuilding.data.onUpgradeCompleted += OnCurrentBuildingUpgradeCompleted;
                    
                    buildingViews[i].Show();
                }

                if (buildingViews[i].data.isUpgrading)
                {
                    mUpgradingIndex = i;
                }
            }

            if (mUpgradingIndex == -1)
            {
                mUnderConstructionAnim.SetActive(false);
                mUnderConstructionFX.Stop();
            }

            RefreshActiveBuilding();
            RefreshSortingOrder(mCurrentBuilding);
        }

        /// <summary>
        /// Shows every view first and then hides all but the current one, so each view runs its
        /// show logic once even when it ends up hidden.
        /// </summary>
        internal void RefreshManually()
        {
            foreach (var building in buildingViews)
            {
                building.Show();
            }
            foreach(var building in buildingViews)
            {
                if (building != mCurrentBuilding)
                    building.Hide();
            }
        }

        /// <summary>
        /// The coroutine runs on MainPanel, so it keeps waiting even while this panel's object is
        /// inactive, which it may be until the building panel is back on top.
        /// </summary>
        public void PlayCompleteFX(BuildingView pBuilding, System.Action pOnEvent)
        {
            MainPanel.instance.StartCoroutine(IEPlayCompleteFX(pBuilding, pOnEvent));
        }

        /// <summary>
        /// Polls every 0.1 seconds until the building panel is the top panel and the building is
        /// active, so the effect only plays where it can be seen. A building with highlight parts
        /// for its new rank gets one effect per part, and the callback fires right away. Any other
        /// building gets the single completion effect, and the callback waits for an event inside
        /// its animation.
        /// </summary>
        IEnumerator IEPlayCompleteFX(BuildingView pBuilding, System.Action pOnEvent)
        {
            WaitForSeconds interval = new WaitForSeconds(0.1f);
            bool isShow = (MainPanel.instance.topPanel == MainPanel.instance.buildingPanel) && pBuilding.isActive;
            while (!isShow)
            {
                isShow = (MainPanel.instance.topPanel == MainPanel.instance.buildingPanel) && pBuilding.isActive;

                yield return interval;
            }

            var rank = pBuilding.data.rank;
            var highlights = pBuilding.GetHightlightStuffs(rank);
            if (highlights.Count > 0)
            {
                // Effects taken for a previous completion are released before new ones are
                // obtained.
                mUpgradePartCompleteFXs.Free();
                foreach (var highlight in highlights)
                {
                    // Background parts pass false as the second highlight argument; all other
                    // parts use the default.
                    if (highlight.IsBG())
                    {
                        highlight.stuff.Hightlight(2f, false);
                    }
                    else
                    {
                        highlight.stuff.Hightlight(2f);
                    }

                    // Each effect is parented to the building, placed at the part's anchored
                    // position, and switches itself off when its one-shot animation completes.
                    var finishFx = mUpgradePartCompleteFXs.Obtain(pBuilding.transform);
                    finishFx.SetActive(true);
                    finishFx.GetComponent<RectTransform>().anchoredPosition = highlight.position;
                    finishFx.PlayFromStart("animation", false, delegate (Spine.TrackEntry track) 
                    {
                        finishFx.SetActive(false);
                    });
                }
                StopConstructionFX(pBuilding);
                pOnEvent.Raise();
            }
            else
            {
                // Reparented and centred on the finishing building, because this one effect object
                // is shared by all buildings.
                mUpgradeCompleteFX.SetActive(true);
                mUpgradeCompleteFX.transform.SetParent(pBuilding.transform);
                mUpgradeCompleteFX.transform.localPosition = Vector3.zero;

                // The first delegate hides the effect when the animation completes. The second
                // runs on an animation event, which ends the construction effects and raises the
                // callback partway through the animation rather than at its end.
                mUpgradeCompleteFX.PlayFromStart("fx", false, delegate (Spine.TrackEntry track)
                {
                    mUpgradeCompleteFX.SetActive(false);
                },
                delegate (Spine.TrackEntry track, Spine.Event e)
                {
                    // shirt up on special event
                    StopConstructionFX(pBuilding);
                    pOnEvent.Raise();
                });
            }
        }

        /// <summary>
        /// Moves the shared under-construction particles, the looping animation and the completion
        /// effect onto the given building. Particles play only if that building is active. Their
        /// sorting order is one above the building's so they draw over it; for example, building
        /// order 12 gives 13.
        /// </summary>
        public void PlayConstructionFX(BuildingView pBuilding)
        {
            if (pBuilding.isActive)
            {
                mUnderConstructionFX.Play(false);
            }
            else
            {
                mUnderConstructionFX.Stop();
            }
            mUnderConstructionFX.transform.SetParent(pBuilding.transform);
            mUnderConstructionFX.SetSortingOrder(pBuilding.GetSortingOrder() + 1);
            mUnderConstructionFX.transform.localPosition = Vector3.zero;

            mUnderConstructionAnim.SetActive(true);
            mUnderConstructionAnim.SetParent(pBuilding.transform);
            mUnderConstructionAnim.transform.localPosition = Vector3.zero;
            mUnderConstructionAnim.Play("run", true);

            mUpgradeCompleteFX.SetParent(pBuilding.transform);
            mUpgradeCompleteFX.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Stops the shared effects whichever building is passed, because only one set exists.
        /// </summary>
        public void StopConstructionFX(BuildingView pBuilding)
        {
            mUnderConstructionAnim.SetActive(false);
            mUnderConstructionFX.Stop();
        }

        public CastleView GetCastleView()
        {
            return mCastleView;
        }

        public TavernView GetTavernView()
        {
            return mTavernView;
        }

        public MagicLabView GetMagicLabView()
        {
            return mMagicLabView;
        }

        public BlacksmithView GetBlacksmithView()
        {
            return mBlacksmithView;
        }

        public MineView GetMineView()
        {
            return mMineView;
        }

        /// <summary>
        /// Finds the first list index whose data id matches. If one is found, input on this panel
        /// and on the HUD is locked while the snap view scrolls, and both are unlocked around the
        /// callback that receives true; pImediately is passed on to the snap view. If no building
        /// has the id, the callback receives false at once and nothing is locked.
        /// </summary>
        public void FocusToBuilding(int pBuildingId, System.Action<bool> pReachedBuilding, bool pImediately)
        {
            int index = -1;
            for (int i = 0; i < buildingViews.Count; i++)
            {
                if (buildingViews[i].data.getId() == pBuildingId)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                canvasGroup.interactable = false;
                UIControlHUD.instance.LockAllButtons(true);
                mScrollViewSnap.MoveToBuilding(index, delegate ()
                {
                    UIControlHUD.instance.LockAllButtons(false);
                    pReachedBuilding.Raise(true);
                    canvasGroup.interactable = true;
                }, pImediately);
            }
            else
            {
                pReachedBuilding.Raise(false);
            }
        }

        #endregion
        #region OVERRIDE FUNCTIONS

        /// <summary>
        /// Puts every building canvas on this panel's sorting layer, with orders counting down
        /// along the list. Example: three canvases with canvasOrder 10 get 12, 11 and 10 for
        /// indices 0, 1 and 2. The overlay canvases then take their order from the current
        /// building.
        /// </summary>
        protected override void AfterShowing()
        {
            base.AfterShowing();
            for (int i = 0; i < mBuildingCanvases.Count; i++)
            {
                mBuildingCanvases[i].sortingLayerName = canvasLayer;
                mBuildingCanvases[i].sortingOrder = canvasOrder + mBuildingCanvases.Count - i-1;
            }

            mWallCanvas.sortingLayerName = canvasLayer;
            mTextCanvas.sortingLayerName = canvasLayer;
            mButtonsCanvas.sortingLayerName = canvasLayer;

            RefreshSortingOrder(mCurrentBuilding);
        }

        /// <summary>
        /// Hides the current building view when the panel hides, so it doesn't stay on screen.
        /// </summary>
        protected override void AfterHiding()
        {
            base.AfterHiding();
            if (mCurrentBuilding != null) mCurrentBuilding.Hide();
        }

        #endregion

        /// <summary>
        /// The wall, text and button canvases share one order just above the current building's,
        /// which keeps them drawn over it; a null building leaves them unchanged.
        /// </summary>
        private void RefreshSortingOrder(BuildingView pBuilding)
        {
            if (pBuilding == null)
            {
                return;
            }
            mWallCanvas.sortingOrder = pBuilding.GetSortingOrder() + 1;
            mTextCanvas.sortingOrder = pBuilding.GetSortingOrder() + 1;
            mButtonsCanvas.sortingOrder = pBuilding.GetSortingOrder() + 1;
        }

        /// <summary>
        /// OnSnap subscribes this only on the current building's data, so completions of other
        /// buildings don't touch the buttons.
        /// </summary>
        private void OnCurrentBuildingUpgradeCompleted()
        {
            RefreshActiveBuilding();
            mUnderConstructionAnim.SetActive(false);
            mUnderConstructionFX.Stop();
        }

        private void OnBtnCancel_Pressed()
        {
            if (mCurrentBuilding == null) return;
            mCurrentBuilding.CancelUpgrade();
            RefreshActiveBuilding();
        }

        private void OnBtnInfo_Pressed()
        {
            if (mCurrentBuilding == null)
            {
                return;
            }

            MainPanel.instance.ShowBuildingInfoPanel(mCurrentBuilding);
        }

        private void OnBtnCastle_Pressed()
        {
            MainPanel.instance.ShowCastlePanel();
        }

        private void OnBtnTavern_Pressed()
        {
            MainPanel.instance.ShowTavernPanel();
        }

        private void OnBtnMagicRoom_Pressed()
        {
            MainPanel.instance.ShowMagicRoomPanel();
        }

        private void OnBtnBlackSmith_Pressed()
        {
            MainPanel.instance.ShowBlackSmithPanel();
        }

        private void OnBtnCollect_Pressed()
        {
            if (mCurrentBuilding == null) return;
            mMineView.CollectAll();
            RefreshActiveBuilding();
        }

        /// <summary>
        /// Each action handler ignores presses when there is no current building and refreshes the
        /// buttons right after acting, so the state change shows at once.
        /// </summary>
        private void OnBtnUpgrade_Pressed()
        {
            if (mCurrentBuilding == null) return;
            mCurrentBuilding.Upgrade();
            RefreshActiveBuilding();
        }

        private void OnBtnSpeedUp_Pressed()
        {
            if (mCurrentBuilding == null) return;
            mCurrentBuilding.SpeedUp(false);
            RefreshActiveBuilding();
        }

        private void OnBtnInstant_Pressed()
        {
            if (mCurrentBuilding == null) return;
            mCurrentBuilding.InstantFinish();
            RefreshActiveBuilding();
        }

        /// <summary>
        /// Only gem and brick changes are handled: gems pay for speed-up and instant finish, and
        /// bricks can change whether the building can upgrade.
        /// </summary>
        private void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            if (e.currencyId == Currency.Gem)
            {
                OnGemChanged();
            }
            if (e.currencyId == Currency.Brick)
            {
                OnBrickChanged();
            }
        }

        private void OnGemChanged()
        {
            if (mCurrentBuilding == null) return;
            if (mCurrentBuilding.data.isUpgrading)
            {
                int speedUpCost = mCurrentBuilding.data.GetSpeedUpradeCost();
                int instantCost = mCurrentBuilding.data.GetInstantFinishCost();
                mBtnSpeedUp.enabledExt = GameData.currencyGroup.canPayGem(speedUpCost);
                mBtnInstant.enabledExt = GameData.currencyGroup.canPayGem(instantCost);
            }
        }

        /// <summary>
        /// The upgrade button state is only updated while the building is not upgrading.
        /// </summary>
        private void OnBrickChanged()
        {
            if (mCurrentBuilding == null) return;
            if (!mCurrentBuilding.data.isUpgrading)
            {
                mBtnUpgrade.enabledExt = mCurrentBuilding.data.CanUpgrade();
            }
        }

        void OnBuildingInfoPanelHide()
        {
            RefreshActiveBuilding();
        }

        /// <summary>
        /// Availability is checked again at press time, because the ad or the time sync may have
        /// changed since the last refresh. Only a successful ad result applies the speed-up: it
        /// stamps the building's last watch time from server time, speeds up with the ad flag,
        /// hides the ad button, refreshes and logs an analytics event.
        /// </summary>
        void OnBtnSpeedUpByAds_Pressed()
        {
            if (AdsHelper.IsRewardedAdReady() && ServerManager.SyncedTime)
            {
                AdsHelper.ShowAdRewarded((result) =>
                {
                    if (result)
                    {
                        mCurrentBuilding.data.lastTimeWatchAd = ServerManager.GetCurrentTime().Value;
                        mCurrentBuilding.SpeedUp(true);
                        mBtnSpeedUpByAds.SetActive(false);
                        RefreshActiveBuilding();

                        FirebaseManager.LogEvent("ads_watched_from_upgrade_building", false);
                    }
                });
            }
        }

        /// <summary>
        /// Whenever a sibling panel shows, the current building view stays visible only if this
        /// panel is the top one.
        /// </summary>
        void OnAnySiblingPanelShow()
        {
            if (MainPanel.instance.topPanel == this)
            {
                // current panel is at top
                mCurrentBuilding.Show();
            }
            else
            {
                // current panel is not stay at top
                mCurrentBuilding.Hide();
            }
        }

        /// <summary>
        /// Same rule as on show, so closing the panel above this one brings the current building
        /// back into view.
        /// </summary>
        void OnAnySiblingPanelHide()
        {
            if (MainPanel.instance.topPanel == this)
            {
                // current panel is at top
                mCurrentBuilding.Show();
            }
            else
            {
                // current panel is not stay at top
                mCurrentBuilding.Hide();
            }
        }
    }
}
