/*
 * Runs the artifact screen. Three tabs switch between a scrolling grid of normal or mythical
 * artifact slots and a statistics view, and the grid is rebuilt from the shared artifact group on
 * every refresh. Rows come from two pools, one per slot kind, each created the first time its tab
 * is shown. A rebuild fills rows in order: owned artifacts first, then empty placeholders up to
 * the magic lab's slot cap, then one empty normal slot marked as buyable. Slot widgets call back
 * here to show details, buy a slot or start a roll. A roll plays an effect panel, then opens the
 * roll popup; when that popup closes, the panel re-checks the first locked slot and refreshes rows
 * if it moved.
 */
using ralderix;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;
using Utilities.Pattern;
using Utilities.Pattern.UI;

namespace BraleVex.UI
{
    public class ArtifactPanel: BraleVexBasePanel
    {
        /// <summary>
        /// Normal and Mythical show the slot grid; Total hides the grid and shows the statistics
        /// view.
        /// </summary>
        public enum ArtifactTab
        {
            Normal,
            Mythical,
            Total,
        }

        [SerializeField, Separator("Left")] private TextMeshProUGUI mTxtTotalQP;
        [SerializeField] private TextMeshProUGUI mTxtMaxQPArtifact;

        [SerializeField, Separator("Common")] private TextMeshProUGUI mTxtPanelTitle;
        [SerializeField] private Button mBtnBlackLayer;
        [SerializeField] private CurrencyShow mCurrencyShow;
        [SerializeField] private Tab mBtnTabNormal;
        [SerializeField] private Tab mBtnTabMythical;
        [SerializeField] private Tab mBtnTabTotal;

        [SerializeField] private SkeletonGraphic mWizardModel;

        [SerializeField] private PanelController mCreateArtifactFXTempPanel;
        [SerializeField] private SkeletonGraphicMultiObject mCreatingArtifactAnim;
        /// <summary>
        /// Animation names the wizard picks from at random in IE_ChangeWizardIdle.
        /// </summary>
        private string[] mWizardAnims = new string[] { "idle1", "idle2", "idle3" };

        [SerializeField, Separator("Normal / Mythical")] private ScrollRect mArtifactsScrollView;
        [SerializeField] private ArtifactInfoBoard mArtifactInfoBoard;
        [SerializeField] private VerticalLayoutGroup mLayoutGroup;

        [SerializeField, Separator("Statistic")] private ArtifactsStatistics mArtifactStatistics;
        [SerializeField] private ScrollRect mStaticsSrollView;

        /// <summary>
        /// Row prefabs are hidden in Start, so only the copies spawned by the pools are shown.
        /// </summary>
        [SerializeField, Separator("Prefab"), Tooltip("Buildin")] private ArtifactRow mArtifactRowPrefab;
        [SerializeField, Tooltip("Buildin")] private ArtifactRow mMythArtifactRowPrefab;
        /// <summary>
        /// These may start out pointing at prefab assets. ShowRollPopup and ShowRerollPopup replace
        /// them with a scene instance on first use.
        /// </summary>
        [SerializeField] private RollArtifactPopup mBuyArtifactPopup;
        [SerializeField] private RerollArtifactPopup mRerollArtifactPopup;

        public RollArtifactPopup BuyArtifactPopup => mBuyArtifactPopup;
        public RerollArtifactPopup RerollArtifactPopup => mRerollArtifactPopup;
        public ArtifactInfoBoard InfoBoard => mArtifactInfoBoard;

        /// <summary>
        /// Id of the first locked slot of the current kind, or -1 when there is none.
        /// ArtifactSlotDisplay.Refresh compares each slot's id with this value to decide which slot
        /// gets the roll button, so it must be updated before rows refresh.
        /// </summary>
        public int firstLockSlotId { get; private set; }

        /// <summary>
        /// Starts at Normal, the first enum value, so the first enable after Init shows the normal
        /// grid.
        /// </summary>
        private ArtifactTab mCurrentTab;
        /// <summary>
        /// Slot currently scaled up with the info board open beside it. Refresh clears it because
        /// the rebuilt grid may reuse that object for other data.
        /// </summary>
        private ArtifactSlotDisplay mSelectedAtfSlot;

        /// <summary>
        /// Both stay null until AddAvailableSlots first runs for their tab. Code that touches a
        /// pool before then must allow for null.
        /// </summary>
        private CustomPool<ArtifactRow> mArtifactRowsPool;
        private CustomPool<ArtifactRow> mMythArtifactRowsPool;

        private GameData mGameData => GameData.getInstance();
        private ArtifactGroup mArtifactGroup => mGameData.artifactGroup;

        /// <summary>
        /// Set by Init. Until then OnEnable does nothing, so neither the refresh nor the wizard
        /// loop runs before the panel is set up.
        /// </summary>
        private bool mInitialized = false;
        /// <summary>
        /// Set when the roll popup opens and consumed in OnAnyChildHide to re-check the first
        /// locked slot once the popup closes.
        /// </summary>
        private bool mIsRolling = false;
        private bool mIsRerolling = false;

        #region INIT

        void Start()
        {
            // The listeners are attached before isOn is set below, so turning on the normal tab
            // can reach BtnTabNormal_Pressed.
            mBtnTabNormal.onValueChanged.AddListener(BtnTabNormal_Pressed);
            mBtnTabMythical.onValueChanged.AddListener(BtnTabMythical_Pressed);
            mBtnTabTotal.onValueChanged.AddListener(BtnTabTotal_Pressed);

            mBtnTabNormal.isOn = true;
            mBtnBlackLayer.onClick.AddListener(BtnBlackLayer_Pressed);
            mArtifactRowPrefab.SetActive(false);
            mMythArtifactRowPrefab.SetActive(false);
        }

        private void OnEnable()
        {
            if (!mInitialized)
            {
                return;
            }
            // Passing true forces a rebuild even when the tab is unchanged, so data that changed
            // while the panel was hidden is shown.
            SwitchTab(mCurrentTab, true);
            // The loop never ends on its own. Unity stops coroutines when the object is
            // deactivated, so each enable starts one fresh loop.
            StartCoroutine(IE_ChangeWizardIdle());
        }

        IEnumerator IE_ChangeWizardIdle()
        {
            while (true)
            {
                // The int overload of Random.Range excludes the upper bound, so the index is 0 to
                // 2. The float overload below includes both ends, giving a 5 to 13 second wait.
                mWizardModel.Play(mWizardAnims[Random.Range(0, mWizardAnims.Length)]);
                yield return new WaitForSeconds(Random.Range(5f, 13f));
            }
        }

        /// <summary>
        /// Hides the info board and the roll effect panel, then sets the flag that lets later
        /// OnEnable calls refresh.
        /// </summary>
        internal override void Init()
        {
            mCurrencyShow.Init(2);
            mArtifactInfoBoard.SetActive(false);
            mCreateArtifactFXTempPanel.SetActive(false);
            mInitialized = true;
        }

        #endregion

        /// <summary>
        /// Toggles the info board for a slot. Pressing the selected slot again closes the board and
        /// restores its scale. Pressing another slot moves the 1.1x highlight to it, fills the
        /// board and then scrolls so the board stays inside the viewport.
        /// </summary>
        public void ShowInfo(ArtifactSlotDisplay pArtifactSlot, ArtifactRow pRow)
        {
            if (pArtifactSlot == null)
            {
                return;
            }
            if (mSelectedAtfSlot == pArtifactSlot)
            {
                mArtifactInfoBoard.SetActive(false);
                mSelectedAtfSlot.transform.localScale = Vector3.one;
                mSelectedAtfSlot = null;
                return;
            }
            if (mSelectedAtfSlot != null)
            {
                mSelectedAtfSlot.transform.localScale = Vector3.one;
            }
            mSelectedAtfSlot = pArtifactSlot;
            mSelectedAtfSlot.transform.localScale = Vector3.one * 1.1f;
            mArtifactInfoBoard.Init(pArtifactSlot);

            var siblingIndex = pRow.transform.GetSiblingIndex();
            var row = pRow;

            mArtifactInfoBoard.SetActive(true);

            // Runs after a 0.05 s delay, so the row and board are measured after the board has
            // been activated.
            WaitUtil.Start(0.05f, (a) =>
            {
                var rectTarget = row.GetComponent<RectTransform>();
                float viewportHeight = mArtifactsScrollView.viewport.rect.height;
                // Content y grows as the list scrolls down, so this is the content-space depth of
                // the viewport's lower edge. For example, content y 200 with viewport height 600
                // gives 800.
                float viewBottom = mArtifactsScrollView.content.anchoredPosition.y + viewportHeight;
                // The row's y is negative below the content top, so negating it gives its depth.
                // Adding half the row height and the board height gives the depth the board needs.
                // For example, row y -700, height 100 and board 250 give 700 + 50 + 250 = 1000,
                // which is past 800, so the content tweens 200 further to y 400.
                float targetBottom = -rectTarget.anchoredPosition.y + rectTarget.rect.height / 2 + mArtifactInfoBoard.Height;
                if (targetBottom > viewBottom)
                {
                    float moveDis = targetBottom - viewBottom;
                    float newY = mArtifactsScrollView.content.anchoredPosition.y + moveDis;
                    // Cancels scroll inertia so it does not fight the tween.
                    mArtifactsScrollView.StopMovement();
                    LeanTween.value(mArtifactsScrollView.content.anchoredPosition.y, newY, 0.1f).setOnUpdate((float val) =>
                    {
                        mArtifactsScrollView.content.SetY(val);
                    });
                }
            });
        }

        /// <summary>
        /// Pushes the effect panel and plays "run" once from the start; on completion the panel is
        /// popped. The roll popup opens from onDidHide, so it appears only after the effect panel
        /// has hidden. onDidHide is assigned, not added, so each call replaces the earlier handler
        /// instead of stacking handlers.
        /// </summary>
        internal void StartRolling(ArtifactSlotDisplay artifactSlotDisplay)
        {
            PushPanel(mCreateArtifactFXTempPanel, false, true);
            mCreatingArtifactAnim.timeScale = 1f;
            mCreatingArtifactAnim.transform.localPosition = Vector3.zero;
            mCreatingArtifactAnim.PlayFromStart("run", false, (track) =>
            {
                PopTillNoPanel(mCreateArtifactFXTempPanel);
            });
            mCreateArtifactFXTempPanel.onDidHide = () =>
            {
                ShowRollPopup(artifactSlotDisplay);
            };
        }

        /// <summary>
        /// A null result from BuySlot means the purchase did not happen, and nothing changes. On
        /// success, the slot shows its new data and the next empty normal slot becomes buyable. The
        /// first locked id is then recomputed before the normal rows refresh, so the roll button
        /// lands on the right slot.
        /// </summary>
        public void BuyNewSlot(ArtifactSlotDisplay pSlot, bool pIsMyth)
        {
            var newAtf = mArtifactGroup.BuySlot(pIsMyth);
            if (newAtf != null)
            {
                pSlot.SetData(newAtf);
                mArtifactGroup.GetNormalArtifacts();
                AddBuyableSlot();
                var firstLockedSlot = mArtifactGroup.GetFirstLockedSlot(pIsMyth);
                firstLockSlotId = firstLockedSlot != null ? firstLockedSlot.getId() : -1;
                foreach (ArtifactRow row in mArtifactRowsPool.activeList)
                {
                    row.Refresh();
                }
            }
        }

        public void ShowRollPopup(ArtifactSlotDisplay pAtfSlot)
        {
            // On the first call the popup is cloned under this panel and set up. The field then
            // holds the instance, so later calls skip this block.
            if (mBuyArtifactPopup.gameObject.IsPrefab())
            {
                mBuyArtifactPopup = Instantiate(mBuyArtifactPopup, this.transform);
                mBuyArtifactPopup.SetActive(false);
                mBuyArtifactPopup.Init();
            }

            mIsRolling = true;
            mBuyArtifactPopup.Roll(pAtfSlot);
            PushPanel(mBuyArtifactPopup, false, true);
            // The handler is added on every open. OnHideRollingPopup removes it from both popups,
            // so it does not pile up.
            mBuyArtifactPopup.onDidHide += OnHideRollingPopup;
        }

        public void ShowRerollPopup(ArtifactSlotDisplay pArtifactSlot)
        {
            if (mRerollArtifactPopup.gameObject.IsPrefab())
            {
                mRerollArtifactPopup = Instantiate(mRerollArtifactPopup, this.transform);
                mRerollArtifactPopup.SetActive(false);
                mRerollArtifactPopup.Init();
            }

            mIsRerolling = true;
            mRerollArtifactPopup.Init(pArtifactSlot);
            PushPanel(mRerollArtifactPopup, false, true);
            mRerollArtifactPopup.onDidHide += OnHideRollingPopup;
        }

        /// <summary>
        /// Returns the first visible slot of the first active normal row, or null if no normal row
        /// has a visible slot. Only the normal pool is searched.
        /// </summary>
        public ArtifactSlotDisplay GetFirstSlot()
        {
            foreach (ArtifactRow row in mArtifactRowsPool.activeList)
            {
                foreach (ArtifactSlotDisplay space in row.GetUsedSpaces())
                {
                    return space;
                }
            }
            return null;
        }

    #region TAB METHODS

        /// <summary>
        /// A press on the already current tab is ignored unless pFirstRefresh forces it. While the
        /// object is inactive, only the tab choice is stored; OnEnable applies it later.
        /// </summary>
        private void SwitchTab(ArtifactTab pTab, bool pFirstRefresh)
        {
            if (mCurrentTab == pTab && !pFirstRefresh)
            {
                return;
            }
            // mCurrentTab is set before the toggle is turned on. If that re-enters through a tab
            // listener, the early return above stops a second refresh.
            mCurrentTab = pTab;
            if (gameObject.activeSelf)
            {
                switch (mCurrentTab)
                {
                    case ArtifactTab.Mythical:
                        mBtnTabMythical.isOn = true;
                        break;
                    case ArtifactTab.Normal:
                        mBtnTabNormal.isOn = true;
                        break;
                    case ArtifactTab.Total:
                        mBtnTabTotal.isOn = true;
                        break;
                }
                Refresh();
            }
        }

        private void BtnTabTotal_Pressed(bool pIsOn)
        {
            // The tab being turned off also raises onValueChanged; only the tab turned on
            // switches.
            if (!pIsOn)
            {
                return;
            }
            SwitchTab(ArtifactTab.Total, false);
        }

        private void BtnTabMythical_Pressed(bool pIsOn)
        {
            if (!pIsOn)
            {
                return;
            }
            SwitchTab(ArtifactTab.Mythical, false);
        }

        private void BtnTabNormal_Pressed(bool pIsOn)
        {
            if (!pIsOn)
            {
                return;
            }
            SwitchTab(ArtifactTab.Normal, false);
        }

    #endregion

        private void Refresh()
        {
            mArtifactInfoBoard.SetActive(false);

            var magicLabData = mGameData.buildingGroup.magicLabData;
            if (magicLabData.rank > 0)
            {
                // For example, rank 3 ends in "(LV.3)" after ToUpper. Rank 0 or below shows
                // "(LOCKED)" instead.
                mTxtPanelTitle.text = string.Format("{0} (Lv.{1})", Localization.Get(3), magicLabData.rank).ToUpper();
            }
            else
            {
                mTxtPanelTitle.text = string.Format("{0} (Locked)", Localization.Get(3)).ToUpper();
            }

            // Mythical and Normal share one scroll view and are told apart only by mCurrentTab
            // inside the Add methods.
            switch (mCurrentTab)
            {
                case ArtifactTab.Mythical:
                    mArtifactsScrollView.SetActive(true);
                    mArtifactStatistics.SetActive(false);
                    RefreshGrid();
                    break;
                case ArtifactTab.Normal:
                    mArtifactsScrollView.SetActive(true);
                    mArtifactStatistics.SetActive(false);
                    RefreshGrid();
                    break;
                case ArtifactTab.Total:
                    mArtifactsScrollView.SetActive(false);
                    mArtifactStatistics.SetActive(true);
                    break;
                default:
                    break;
            }
            // The grid was rebuilt and the board hidden, so no slot stays selected.
            mSelectedAtfSlot = null;
        }

        /// <summary>
        /// Both pools are emptied because their rows share one content transform. The order of the
        /// three steps matters: placeholders are counted against the cap only after owned artifacts
        /// are placed, and the buyable slot is chosen among the placeholders.
        /// </summary>
        private void RefreshGrid()
        {
            if (mArtifactRowsPool != null)
            {
                mArtifactRowsPool.ReleaseAll();
            }
            if (mMythArtifactRowsPool != null)
            {
                mMythArtifactRowsPool.ReleaseAll();
            }
            AddAvailableSlots();
            AddUnavailableSlots();
            AddBuyableSlot();
        }

        /// <summary>
        /// firstLockSlotId is set before any slot is generated, because each slot's Init calls
        /// Refresh, which reads it.
        /// </summary>
        private void AddAvailableSlots()
        {
            bool isMyth = false;
            List<ArtifactData> atfs = new List<ArtifactData>();
            if (mCurrentTab == ArtifactTab.Normal)
            {
                if (mArtifactRowsPool == null)
                {
                    mArtifactRowsPool = new CustomPool<ArtifactRow>(mArtifactRowPrefab, 2, mArtifactsScrollView.content);
                }
                atfs = mArtifactGroup.GetNormalArtifacts();    
            }
            else if (mCurrentTab == ArtifactTab.Mythical)
            {
                if (mMythArtifactRowsPool == null)
                {
                    mMythArtifactRowsPool = new CustomPool<ArtifactRow>(mMythArtifactRowPrefab, 2, mArtifactsScrollView.content);
                }
                isMyth = true;
                atfs = mArtifactGroup.GetMythArtifacts();
            }    
            var firstLockedSlot = mArtifactGroup.GetFirstLockedSlot(isMyth);
            firstLockSlotId = firstLockedSlot != null ? firstLockedSlot.getId() : -1;

            for (int i = 0; i < atfs.Count; i++)
            {
                if (!isMyth)
                {
                    GenerateSlot(mArtifactRowsPool, isMyth, false, atfs[i]);
                }
                else
                {
                    GenerateSlot(mMythArtifactRowsPool, isMyth, false, atfs[i]);
                }
            }
        }

        /// <summary>
        /// Tops the grid up with empty slots until the magic lab's cap is reached. For example, a
        /// cap of 12 with 8 slots already generated adds 4 empty slots. Nothing is added when the
        /// count is already at or above the cap.
        /// </summary>
        private void AddUnavailableSlots()
        {
            if (mCurrentTab == ArtifactTab.Total)
            {
                return;
            }
            
            bool isMyth = mCurrentTab == ArtifactTab.Mythical;
            int maxSlot = 0;
            if (!isMyth)
            {
                maxSlot = mGameData.buildingGroup.magicLabData.GetMaxNormalSlot();
            }
            else
            {
                maxSlot = mGameData.buildingGroup.magicLabData.GetMaxMythSlot();
            }

            var firstLayerSlot = GetTotalGeneratedSlot();
            if (firstLayerSlot >= maxSlot)
            {
                return;
            }
            for (int i = 0; i < maxSlot - firstLayerSlot; i++)
            {
                if (isMyth)
                {
                    GenerateSlot(mMythArtifactRowsPool, isMyth, false);
                }
                else
                {
                    GenerateSlot(mArtifactRowsPool, isMyth, false);
                }
            }
        }

        /// <summary>
        /// Puts the slot into the first active row with a free space. Otherwise it spawns a row,
        /// calls Free on it and moves it last, so rows keep the order they were filled in. pData
        /// defaults to null for empty placeholders.
        /// </summary>
        private void GenerateSlot(CustomPool<ArtifactRow> pPool, bool pIsMyth, bool pBuyable, ArtifactData pData = null)
        {
            bool foundFree = false;
            foreach (ArtifactRow row in pPool.activeList)
            {
                if (row.HasFreeSpace())
                {
                    foundFree = true;
                    row.Add(pIsMyth, pBuyable, pData);
                    break;
                }
            }

            if (!foundFree)
            {
                ArtifactRow row = pPool.Spawn();
                row.Free();
                row.transform.SetAsLastSibling();
                row.Add(pIsMyth, pBuyable, pData);
            }
        }

        /// <summary>
        /// Normal tab only, and skipped once the artifact group reports the maximum slot count. The
        /// first visible slot that has no data and is not already buyable is turned into the buy
        /// slot. Placeholders follow owned artifacts, so this is the first empty slot after them.
        /// </summary>
        private void AddBuyableSlot()
        {
            bool isMyth = mCurrentTab == ArtifactTab.Mythical;
            if (isMyth)
            {
                return;
            }
            if (mArtifactGroup.IsMaxSlot(isMyth))
            {
                return;
            }
            foreach (ArtifactRow row in mArtifactRowsPool.activeList)
            {
                foreach (ArtifactSlotDisplay space in row.GetUsedSpaces())
                {
                    if (!space.buyableSlot && space.data == null)
                    {
                        space.Init(isMyth, true, null, row);
                        return;
                    }
                }
            }
        }

        private void BtnBlackLayer_Pressed()
        {
            PopChildrenThenParent();
        }

        /// <summary>
        /// The backdrop stays visible while any child panel remains on the stack. After a roll, the
        /// first locked id is compared with the stored one, and normal rows refresh only if it
        /// changed. For example, unlocking slot 5 makes slot 6 the first locked one, so the roll
        /// button moves there.
        /// </summary>
        protected override void OnAnyChildHide()
        {
            mBtnBlackLayer.SetActive(stackCount > 0);
            if (mIsRerolling)
            {
                mIsRerolling = false;
            }
            if (mIsRolling)
            {
                bool isMyth = mCurrentTab == ArtifactTab.Mythical;
                var firstLockedSlot = mArtifactGroup.GetFirstLockedSlot(isMyth);
                int currentLockSlotId = firstLockedSlot != null ? firstLockedSlot.getId() : -1;
                if (currentLockSlotId != firstLockSlotId)
                {
                    firstLockSlotId = currentLockSlotId;
                    foreach (ArtifactRow row in mArtifactRowsPool.activeList)
                    {
                        row.Refresh();
                    }
                }
                mIsRolling = false;
            }
        }

        protected override void OnAnyChildShow()
        {
            mBtnBlackLayer.SetActive(stackCount > 0);
        }

        /// <summary>
        /// Rolls can change these totals, so OnHideRollingPopup repeats the same update when a
        /// popup closes.
        /// </summary>
        protected override void AfterShowing()
        {
            base.AfterShowing();
            mTxtTotalQP.text = mGameData.artifactGroup.GetTotalQP().ToBigNumber().GetKKKString();
            mTxtMaxQPArtifact.text = mGameData.artifactGroup.GetMaxQPCap().GetKKKString();
        }

        /// <summary>
        /// Counts visible slots across the active rows of the current tab's pool. The Total tab
        /// counts 0.
        /// </summary>
        private int GetTotalGeneratedSlot()
        {
            int totalGeneratedSlot = 0;
            if (mCurrentTab == ArtifactTab.Mythical)
            {
                foreach (ArtifactRow row in mMythArtifactRowsPool.activeList)
                {
                    totalGeneratedSlot += row.GetUsedSpaces().Count;
                }
            }
            else if (mCurrentTab == ArtifactTab.Normal)
            {
                foreach (ArtifactRow row in mArtifactRowsPool.activeList)
                {
                    totalGeneratedSlot += row.GetUsedSpaces().Count;
                }
            }
            return totalGeneratedSlot;
        }

        private void OnHideRollingPopup()
        {
            // The same handler may be attached to either popup, so it is removed from both.
            // Removing a handler that is not attached has no effect on a C# event.
            mRerollArtifactPopup.onDidHide -= OnHideRollingPopup;
            mBuyArtifactPopup.onDidHide -= OnHideRollingPopup;
            mTxtTotalQP.text = mGameData.artifactGroup.GetTotalQP().ToBigNumber().GetKKKString();
            mTxtMaxQPArtifact.text = mGameData.artifactGroup.GetMaxQPCap().GetKKKString();
        }
    }
}
