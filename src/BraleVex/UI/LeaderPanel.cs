/*
 * Lists the leaders on the left, shows the selected leader's Spine model and a short attack
 * readout, and switches the right area between pet, skin and stat tabs. Init only raises a flag.
 * The real setup runs in OnEnable on every enable after that: it builds the leader slots once
 * through a pool, refreshes them on later enables, and then selects the first leader. Selecting a
 * leader updates the text, the model, the tab toggles, the slot highlights and the lock layers,
 * and forces the current tab's content to refresh. Pet slots are rebuilt from the selected leader
 * whenever the pet tab is shown or a child panel closes.
 */
using System.Collections.Generic;
using ralderix;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class LeaderPanel : BraleVexBasePanel
    {
        /// <summary>
        /// Pet is value 0, so mCurrentTab starts as Pet before any tab is chosen.
        /// </summary>
        public enum LeaderTab
        {
            Pet, 
            Skin, 
            Stat
        }
        
        [SerializeField] private TextMeshProUGUI mTxtPanelTitle;

        [SerializeField] private Button mBtnBlackLayer;

        [SerializeField, Separator("Left Area")] private MySkeletonGraphic mModel;

        [SerializeField] private Image mImgHiddenCharacter;

        [SerializeField] private ScrollRect mKingsScrollView;

        [SerializeField] private TextMeshProUGUI mTxtLeaderName;

        [SerializeField] private TextMeshProUGUI mTxtShortInfoLabel;

        [SerializeField] private TextMeshProUGUI mTxtShortInfoValue;

        [SerializeField] private SkeletonGraphic mRankUpFXAnim;

        [SerializeField, Separator("Right Area")] 
        private Tab mTabSkin;

        [SerializeField] private Tab mTabPet;

        [SerializeField] private Tab mTabStat;

        [SerializeField] private GameObject mContentPet;

        [SerializeField] private LeaderPanelSkin mContentSkin;

        [SerializeField] private LeaderPanelStat mContentStat;

        [SerializeField] private GameObject mLockCharacterLayer;

        [SerializeField] private GameObject mLockFeatureLayer;

        [SerializeField, Separator("Pets Area")] private ScrollRect mPetsScrollView;

        [SerializeField] private GridLayoutGroup petsScrollLayout;

        [SerializeField, Separator("Prefab"), Tooltip("Buildin")] 
        private PetSlotDisplay mPetScrollButtonPrefab;

        [SerializeField, Tooltip("Buildin")] 
        private LeaderSlotDisplay mLeaderButtonPrefab;

        [SerializeField]
        private PetPopUp mPetPopUpPrefab;

        [SerializeField, Separator("Cheats")] private Button mBtnUnlockPets;

        /// <summary>
        /// Created on the first pet tap and reused for every later one.
        /// </summary>
        private PetPopUp mPetPopup;

        public LeaderData selectedLeader { get; private set; }
        
        private List<PetData> mPets;

        /// <summary>
        /// Set by Init. Until then OnEnable returns at once and nothing is built.
        /// </summary>
        private bool mInitialized;

        public GameData gameData
        {
            get { return GameData.getInstance(); }
        }
        
        private CustomPool<PetSlotDisplay> mPetSelectionPool;

        private CustomPool<LeaderSlotDisplay> mLeaderSelectionPool;

        private LeaderTab mCurrentTab;

        /// <summary>
        /// On a re-enable the stored leader is reselected first, but InitLeaders then ends with
        /// SelectLeader(0). When leaders exist, each enable finishes with the first leader
        /// selected.
        /// </summary>
        private void OnEnable()
        {
            if (!mInitialized)
            {
                return;
            }
            if (selectedLeader != null)
            {
                SelectLeader(selectedLeader);
            }

            InitLeaders();
            
            // The cheat unlock button follows the DevSetting flag, read again on each enable.
            mBtnUnlockPets.SetActive(DevSetting.CheatPets);
        }

        private void Start()
        {
            mBtnBlackLayer.onClick.AddListener(BtnBack_Pressed);

            mTabPet.onValueChanged.AddListener(OnTabPetChanged);
            mTabSkin.onValueChanged.AddListener(OnTabSkinChanged);
            mTabStat.onValueChanged.AddListener(OnTabStatChanged);

            // mCurrentTab already defaults to Pet, so this toggle alone does not rebuild the pet
            // content. The forced SwitchRightContent call in SelectLeader does that.
            mTabPet.isOn = true;
        }

        /// <summary>
        /// All three handlers act only when their toggle turns on. The matching turn-off of the
        /// previous tab is ignored.
        /// </summary>
        private void OnTabStatChanged(bool pValue)
        {
            if (pValue)
            {
                SwitchRightContent(LeaderTab.Stat);
            }
        }

        private void OnTabSkinChanged(bool pValue)
        {
            if (pValue)
            {
                SwitchRightContent(LeaderTab.Skin);
            }
        }

        private void OnTabPetChanged(bool pValue)
        {
            if (pValue)
            {
                SwitchRightContent(LeaderTab.Pet);
            }
        }

        /// <summary>
        /// Does nothing when the tab is unchanged, unless pFirstRefresh forces it. Otherwise it
        /// hides all three contents, then shows and refreshes the chosen one. The feature lock
        /// overlay is used only for pets, shown while the pets group is locked, and the other tabs
        /// clear it.
        /// </summary>
        private void SwitchRightContent(LeaderTab pTab, bool pFirstRefresh = false)
        {
            if (mCurrentTab == pTab && pFirstRefresh == false)
            {
                return;
            }

            mCurrentTab = pTab;

            mContentPet.SetActive(false);
            mContentSkin.SetActive(false);
            mContentStat.SetActive(false);

            switch (mCurrentTab)
            {
                case LeaderTab.Pet:
                    mLockFeatureLayer.SetActive(!gameData.petsGroup.unlocked);
                    mContentPet.SetActive(true);
                    RefreshPets();
                    break;
                case LeaderTab.Skin:
                    mLockFeatureLayer.SetActive(false);
                    mContentSkin.SetActive(true);
                    mContentSkin.Refresh();
                    break;
                case LeaderTab.Stat:
                    mLockFeatureLayer.SetActive(false);
                    mContentStat.SetActive(true);
                    mContentStat.Refesh();
                    break;
            }
        }

        internal override void Init()
        {
            mInitialized = true;
        }

        /// <summary>
        /// Needs a selected leader. The highlight effect is started before the skin changes.
        /// RefreshAnimation then reinitializes the model so the new skin appears.
        /// </summary>
        public void EquipSkin(SkinData pSkinData, bool pHighLight)
        {
            if (pHighLight)
            {
                HighLightModel();
            }

            selectedLeader.EquipSkin(pSkinData.getId());
            mContentSkin.RefreshSkinButtons();
            RefreshAnimation();
        }
        
        /// <summary>
        /// The first call creates the pool and spawns one slot per leader. Each click handler
        /// captures that iteration's own data local, so every button selects its own leader. Later
        /// calls only refresh the existing slots and never add or remove any.
        /// </summary>
        private void InitLeaders()
        {
            if (mLeaderSelectionPool == null)
            {
                mLeaderSelectionPool = new CustomPool<LeaderSlotDisplay>(mLeaderButtonPrefab, 3, mKingsScrollView.content);
                List<LeaderData> leaders = gameData.leadersGroup.GetLeaders();
                for (int i = 0; i < leaders.Count; i++)
                {
                    LeaderData data = leaders[i];
                    LeaderSlotDisplay slot = mLeaderSelectionPool.Spawn();
                    slot.name = string.Format("King_{0}_{1}", data.getId(), data.baseData.name);
                    slot.Init(data);
                    // Clearing the listeners first keeps exactly one select handler on each reused
                    // button.
                    slot.GetSelectButton().onClick.RemoveAllListeners();
                    slot.GetSelectButton().onClick.AddListener(() => { SelectLeader(data); }); 
                }
            }
            else
            {
                foreach (LeaderSlotDisplay slot in mLeaderSelectionPool.activeList)
                {
                    slot.Refresh();
                }
            }
            
            // Init Pet area
            {
                if (mPetSelectionPool == null)
                {
                    // The pet pool is only created here. RefreshPets fills it.
                    mPetSelectionPool = new CustomPool<PetSlotDisplay>(mPetScrollButtonPrefab, 2, mPetsScrollView.content);
                }
            }

            // Title
            {
                BuildingCastleData castleData = gameData.buildingGroup.castleData;
                // A castle rank of 3 gives "... (LV.3)", because ToUpper also uppercases the "Lv".
                // A rank of 0 or below shows the locked form.
                if (castleData.rank > 0)
                {
                    mTxtPanelTitle.text = string.Format("{0} (Lv.{1})", Localization.Get(0), castleData.rank).ToUpper();
                }
                else
                {
                    mTxtPanelTitle.text = string.Format("{0} (Locked)", Localization.Get(0)).ToUpper();
                }
            }
            
            // Default selection
            SelectLeader(0);
        }

        /// <summary>
        /// With no selected leader, the existing slots are left as they are. Otherwise every slot
        /// is released and one is spawned per pet, and a null pet list leaves the area empty.
        /// </summary>
        private void RefreshPets()
        {
            if (selectedLeader == null) { return; }

            mPetSelectionPool.ReleaseAll();
            mPets = selectedLeader.GetPets();

            if (mPets != null)
            {
                for (int i = 0; i < mPets.Count; i++)
                {
                    PetData data = mPets[i];
                    PetSlotDisplay slot = mPetSelectionPool.Spawn();
                    slot.name = string.Format("Pet_{0}_{1}", data.getId(), data.GetName());
                    slot.Init(data);
                    slot.mBtnSelect.onClick.RemoveAllListeners();
                    slot.mBtnSelect.onClick.AddListener(() => { OpenPetPopup(data); });
                    // A reused slot may come back at any position, so its sibling index is set to
                    // keep the display order matching the list.
                    slot.transform.SetSiblingIndex(i);
                }
            }
        }

        /// <summary>
        /// The black layer is shown only while a child panel is still on top. It is placed one
        /// sibling below that panel, so it sits behind it and its click runs BtnBack_Pressed. After
        /// a child closes, the pet slots are rebuilt from current data when the pet tab is active.
        /// </summary>
        protected override void OnAnyChildHide()
        {
            mBtnBlackLayer.SetActive(topPanel != null);
            if (topPanel != null)
            {
                mBtnBlackLayer.transform.SetSiblingIndex(topPanel.transform.GetSiblingIndex() - 1);
            }

            if (mCurrentTab == LeaderTab.Pet)
            {
                RefreshPets();
            }
        }

        protected override void OnAnyChildShow()
        {
            mBtnBlackLayer.SetActive(topPanel != null);
            if (topPanel != null)
            {
                mBtnBlackLayer.transform.SetSiblingIndex(topPanel.transform.GetSiblingIndex() - 1);
            }
        }

        /// <summary>
        /// Only an empty list is guarded. Any other index must be below the count.
        /// </summary>
        private void SelectLeader(int index)
        {
            List<LeaderData> leaderList = gameData.leadersGroup.GetLeaders();
            if (leaderList.Count == 0) { return; }
            selectedLeader = leaderList[index];
            SelectLeader(selectedLeader);
        }

        /// <summary>
        /// Hides any running rank-up effect, then fills in the name and the attack readout. If both
        /// values are positive they are joined with a separator. If only one is positive, only that
        /// one shows: 12 and 0 display "12". If neither is positive, the text is "0".
        /// </summary>
        private void SelectLeader(LeaderData pLeaderData)
        {
            mRankUpFXAnim.SetActive(false);
            selectedLeader = pLeaderData;
            mTxtLeaderName.text = selectedLeader.baseData.name;
            mTxtShortInfoLabel.text = "ATK";

            float atkValue = selectedLeader.GetAttributeValue(149, true);
            float atkPerGame = selectedLeader.GetAttributeValue(5, true);
            
            if (atkValue > 0 && atkPerGame > 0)
            {
                mTxtShortInfoValue.text = atkValue + "\\" + atkPerGame;
            }
            else if(atkValue > 0 || atkPerGame > 0)
            {
                mTxtShortInfoValue.text = (atkValue > 0 ? atkValue.ToString() : "")
                    + (atkPerGame > 0 ? atkPerGame.ToString() : "");
            }
            else
            {
                mTxtShortInfoValue.text = "0";
            }

            RefreshAnimation();

            // The current tab's toggle is turned on again, and its content is forced to refresh.
            // Setting a toggle that is already on raises no event.
            switch (mCurrentTab)
            {
                case LeaderTab.Pet:
                    mTabPet.isOn = true;
                    break;
                case LeaderTab.Skin:
                    mTabSkin.isOn = true;
                    break;
                case LeaderTab.Stat:
                    mTabStat.isOn = true;
                    break;
            }

            SwitchRightContent(mCurrentTab, true);

            // Uses the leader pool, so InitLeaders must already have built it. A slot is
            // highlighted when its id matches the selected leader.
            foreach (LeaderSlotDisplay display in mLeaderSelectionPool.activeList)
            {
                display.Hightlight(display.data.getId() == selectedLeader.getId());
            }

            mLockCharacterLayer.SetActive(!selectedLeader.isUnlocked());
            // The chained assignment gives the three tabs and the tab group the same flag. A
            // locked leader gets the lock layer and no usable tabs.
            mTabPet.enabled 
                = mTabSkin.enabled  
                = mTabStat.enabled 
                = mTabStat.group.enabled 
                = selectedLeader.isUnlocked();
        }

        /// <summary>
        /// With an asset, the model is reinitialized only when the asset changes. An equipped skin
        /// sets the initial skin and reinitializes again before SetSkin. Every path with an asset
        /// ends looping "idle1". Without an asset, the model is cleared and hidden and a silhouette
        /// is shown, picked by leader id 1, 2 or 3. Other ids keep whatever sprite was there
        /// before.
        /// </summary>
        private void RefreshAnimation()
        {
            SkeletonDataAsset asset = GeneralSetting.instance.GetLeaderAnimationAsset(selectedLeader.getId());
            if (asset != null)
            {
                mModel.SetActive(true);
                if (mModel.skeletonDataAsset != asset)
                {
                    mModel.skeletonDataAsset = asset;
                    mModel.Initialize(true);
                }

                SkinData skin = selectedLeader.GetEquipedSkin();
                if (skin != null)
                {
                    mModel.initialSkinName = skin.baseData.skinId;
                    mModel.Initialize(true);
                    mModel.SetSkin(skin.baseData.skinId);
                }
                mModel.Play("idle1", true);
                mImgHiddenCharacter.SetActive(false);
            }
            else
            {
                mModel.skeletonDataAsset = null;
                mModel.SetActive(false);
                mImgHiddenCharacter.SetActive(true);
                switch (selectedLeader.getId())
                {
                    case 2:
                        mImgHiddenCharacter.sprite = GeneralSetting.instance.GetCommonIcon("shadowPrince");
                        break;
                    case 3:
                        mImgHiddenCharacter.sprite = GeneralSetting.instance.GetCommonIcon("shadowPrincess");
                        break;
                    case 1:
                        mImgHiddenCharacter.sprite = GeneralSetting.instance.GetCommonIcon("shadowQueen");
                        break;
                }
            }
        }

        /// <summary>
        /// The popup is instantiated under this panel and given its parameterless Init once. Every
        /// tap then reinitializes it with the tapped pet before pushing it.
        /// </summary>
        private void OpenPetPopup(PetData pPetData)
        {
            if (mPetPopup == null)
            {
                mPetPopup = Instantiate(mPetPopUpPrefab, transform);
                mPetPopup.Init();
            }
            mPetPopup.Init(pPetData);
            PushPanel(mPetPopup, false, true, true);
        }

        /// <summary>
        /// The rank-up effect plays "run" once and hides itself from its completion callback. The
        /// model is switched to the fillable material for HighlightHeroAnim, which gets two
        /// callbacks. One plays "victory" and then loops "idle1" when it ends. The other restores
        /// the standard material and loops "idle1".
        /// </summary>
        private void HighLightModel()
        {
            mRankUpFXAnim.SetActive(true);
            mRankUpFXAnim.PlayFromStart("run", false, new Spine.AnimationState.TrackEntryDelegate(
                (TrackEntry track) => { mRankUpFXAnim.SetActive(false); }));

            mModel.SetMaterial(GeneralSetting.instance.skeletonFillableMat_hero);
            LeanFX.instance.HighlightHeroAnim(mModel.container, mModel.material, 1, () =>
                {
                    mModel.PlayFromStart("victory", false, new Spine.AnimationState.TrackEntryDelegate(
(TrackEntry track)
=> mModel.PlayFromStart("idle1", true, null)));
                },
                () =>
                {
                    mModel.SetMaterial(GeneralSetting.instance.skeletonGraphicMat);
                    mModel.Play("idle1", true);
                });
        }
    }
}
