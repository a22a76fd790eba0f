/*
 * The battle gate screen shows three mode cards and opens a mode panel or an info popup on top of
 * itself. The level panel and the info popup start as prefab references and are instantiated under
 * this panel the first time they are needed. A dark-layer button sits just below whichever child
 * panel is on top, and pressing it goes back. Its visibility and sibling order are updated each
 * time a child panel shows or hides.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class BattleGatePanel : BraleVexBasePanel
    {

        [SerializeField] private BattleModeShow mMode1;
        [SerializeField] private BattleModeShow mMode2;
        [SerializeField] private BattleModeShow mMode3;



        [SerializeField] private Button mBtnDarkLayer;

        [SerializeField] private BattleModePanel mBattleModePanel;
        public BattleModePanel BattleModePanel { get => mBattleModePanel; }
        [SerializeField] private BasicInfoPopup mInfoPopup;

        /// <summary>
        /// Mode card 1, which is also the card Init sets up with mode 1.
        /// </summary>
        public BattleModeShow DungeonMode { get => mMode1;}

        /// <summary>
        /// The dark layer is visible only while a child panel is on top, so re-entering this screen
        /// with nothing pushed hides it.
        /// </summary>
        private void OnEnable()
        {
            if (mBtnDarkLayer != null)
            {
                mBtnDarkLayer.SetActive(this.topPanel != null);
            }
        }

        void Start()
        {
            // When no button is assigned, one is created here and starts hidden. Either way the
            // back handler is attached once.
            if (mBtnDarkLayer == null)
            {
                mBtnDarkLayer = CreateDarkLayer();
                mBtnDarkLayer.SetActive(false);
            }
            mBtnDarkLayer.onClick.AddListener(BtnBack_Pressed);
        }

        internal override void Init()
        {
            mMode1.Init(1);
            mMode2.Init(2);
            mMode3.Init(3);
        }

        public void ShowModePanel(int pMode)
        {
            // The first call still holds the prefab asset. It is replaced with an instance under
            // this panel, set up once and hidden, so later calls skip this block and reuse it.
            if (mBattleModePanel.gameObject.IsPrefab())
            {
                mBattleModePanel = Instantiate(mBattleModePanel, this.transform);
                mBattleModePanel.Init();
                mBattleModePanel.SetActive(false);
            }

            // The mode-specific Init runs on every call, so reopening with a different mode
            // rebuilds the level list.
            mBattleModePanel.Init(pMode);
            PushPanelToTop(mBattleModePanel);
        }

        public void ShowModeInfo(int pMode)
        {
            // The info popup is instantiated lazily, in the same way as the mode panel.
            if (mInfoPopup.gameObject.IsPrefab())
            {
                mInfoPopup = Instantiate(mInfoPopup, this.transform);
                mInfoPopup.Init();
                mInfoPopup.SetActive(false);
            }
            string lMode = "";
            // Mode 1 gets its own description. Every other mode shares a single text.
            if (pMode == 1)
                lMode = Localization.Get(63);
            else
                lMode = Localization.Get(64);

            mInfoPopup.Init("MODE INFO", lMode);
            PushPanelToTop(mInfoPopup);
        }

        protected override void OnAnyChildHide()
        {
            base.OnAnyChildHide();
            mBtnDarkLayer.SetActive(this.topPanel != null);
            if (this.topPanel != null)
            {
                // Placing the dark layer one sibling index below the top panel draws it directly
                // behind that panel and over everything beneath.
                mBtnDarkLayer.transform.SetSiblingIndex(this.topPanel.transform.GetSiblingIndex() - 1);

            }
        }

        protected override void OnAnyChildShow()
        {
            base.OnAnyChildShow();

            // The same visibility and ordering as in OnAnyChildHide, so the layer follows the new
            // top panel.
            mBtnDarkLayer.SetActive(this.topPanel != null);
            if (this.topPanel != null)
            {
                mBtnDarkLayer.transform.SetSiblingIndex(this.topPanel.transform.GetSiblingIndex() - 1);
            }
        }
    }
}
