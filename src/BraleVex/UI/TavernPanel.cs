/*
 * Drives a hero management panel: a scrolling list of hero slots, the selected hero's animated
 * model, rank bar and short stats, and five right-hand content tabs. Start wires the tab toggles
 * and the back button. Once Init has set the initialized flag, OnEnable builds or re-sorts the
 * slot list and then selects a hero: the previous one if it was unlocked, else the first unlocked
 * hero, else index 0. SelectHero moves the collected, rarity, rank and skin event handlers from
 * the old hero to the new one, refreshes the left area and restores the remembered tab. Hero
 * events then redraw only the parts they affect, and currency events are passed to the tab
 * contents.
 */
using System.Collections.Generic;
using ralderix;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class TavernPanel : BraleVexBasePanel
    {
        /// <summary>
        /// Names the right-hand content page; mCurrentTab keeps the last one across hero selections
        /// so SelectHero can restore it.
        /// </summary>
        public enum HeroTab
        {
            Item, Rank, Skill, Skin, Stat
        }

        [SerializeField]
        private TextMeshProUGUI mTxtPanelTitle;

        [SerializeField]
        private Button mBtnBlackLayer;

        [Utilities.Inspector.Separator("Top Area")]
        [SerializeField]
        private CurrencyShow mCrystalShow;

        [Utilities.Inspector.Separator("Left Area")]
        [SerializeField]
        private MySkeletonGraphic mModel;
        [SerializeField]
        private ScrollRect mHeroesScrollview;
        [SerializeField]
        private TextMeshProUGUI mTxtHeroName;
        [SerializeField]
        private ProgressBar2 mRankBar;
        [SerializeField]
        private TextMeshProUGUI mTxtShortStatsLabel;
        [SerializeField]
        private TextMeshProUGUI mTxtShortStatsValue;
        [SerializeField]
        private SkeletonGraphic mRankUpFXAnim;

        [Utilities.Inspector.Separator("Right Area")]
        [SerializeField]
        private GameObject mLockLayer;
        [SerializeField]
        private Tab mTabItem;
        [SerializeField]
        private Tab mTabRank;
        [SerializeField]
        private Tab mTabSkill;
        [SerializeField]
        private Tab mTabSkin;
        [SerializeField]
        private Tab mTabStat;
        [SerializeField]
        private TavernHeroItem mContentItem;
        [SerializeField]
        private TavernHeroRank mContentRank;
        [SerializeField]
        private TavernHeroSkill mContentSkill;
        [SerializeField]
        private TavernHeroSkin mContentSkin;
        [SerializeField]
        private TavernHeroStat mContentStat;
        [Utilities.Inspector.Separator("Skin")]
        [SerializeField]
        private ScrollRect mSkinsScrollView;
        [SerializeField]
        private Button mSkinButtonPrefab;

        [Utilities.Inspector.Separator("Buildin Prefab")]
        [SerializeField]
        private HeroSlotDisplay mHeroesScrollItemPrefab;

        [Utilities.Inspector.Separator("Cheat")]
        [SerializeField]
        private ExtButton mBtnCheat;

        /// <summary>
        /// Pool of hero slot buttons under the scroll view content; it is created on the first
        /// InitHeroes and reused afterwards, with activeList holding one slot per hero.
        /// </summary>
        private Utilities.Common.CustomPool<HeroSlotDisplay> mHeroButtonsPool;

        /// <summary>
        /// The hero on display; its four events stay subscribed while it is selected and are
        /// unsubscribed when another hero is selected or the panel is destroyed.
        /// </summary>
        public HeroData selectedHero { get; private set; }
        public EquipmentData currentSelectedItem { get; private set; }



        /// <summary>
        /// Set by Init; until it is true, OnEnable only registers the currency listener.
        /// </summary>
        private bool mInitialized;
        /// <summary>
        /// isUnlocked of the selected hero, cached at selection time; it gates the tab toggles, the
        /// lock layer, the model tint and the cheat button label.
        /// </summary>
        private bool mIsUnlocked;
        private HeroTab mCurrentTab;
        public GameData gameData { get { return GameData.getInstance(); } }

        public TavernHeroItem ContentItem { get { return mContentItem; } }
        public TavernHeroRank TabRankContent { get { return mContentRank; } }
        public TavernHeroItem TabItemContent { get { return mContentItem; } }
        public Tab TabRank { get { return mTabRank; } }
        public Tab TabItem { get { return mTabItem; } }

        public HeroTab CurrentTab { get { return mCurrentTab; } }

        private void Start()
        {
            mCrystalShow.Init(CurrencyId.CRYSTAL);
            // tab
            mTabItem.onValueChanged.AddListener(OnTabItemChanged);
            mTabRank.onValueChanged.AddListener(OnTabRankChanged);
            mTabSkill.onValueChanged.AddListener(OnTabSkillChanged);
            mTabSkin.onValueChanged.AddListener(OnTabSkinChanged);
            mTabStat.onValueChanged.AddListener(OnTabStatChanged);
            // mCurrentTab defaults to Item, so the handler's SwitchRightContent call returns at
            // once unless another tab was chosen; the content is otherwise shown through
            // SelectHero's forced switch.
            mTabItem.isOn = true;
            mBtnBlackLayer.onClick.AddListener(BtnBack_Pressed);
        }
        private void OnEnable()
        {
            // Registered before the initialized check, so currency changes reach the tab contents
            // even on enables before Init; OnDisable removes it, keeping the pair balanced.
            RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
            if (!mInitialized) return;
            InitHeroes();

            // The previous hero is reselected only if it was unlocked when last selected;
            // otherwise the first unlocked hero in group order is used, and when none is unlocked,
            // index 0.
            if (selectedHero != null && mIsUnlocked)
            {
                SelectHero(selectedHero);
            }
            else
            {
                HeroData foundedUnlockedHero = null;
                foreach (var hero in gameData.heroesGroup.GetHeroes())
                {
                    if (hero.isUnlocked())
                    {
                        foundedUnlockedHero = hero;
                        break;
                    }
                }
                if (foundedUnlockedHero != null)
                {
                    SelectHero(foundedUnlockedHero);
                }
                else
                {
                    // With an empty hero list the index is out of range, so SelectHero(int) falls
                    // back to reselecting selectedHero.
                    SelectHero(0);
                }
            }
            mBtnCheat.SetActive(DevSetting.CheatHeroes);
        }


        protected override void OnDisable()
        {
            base.OnDisable();
            RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        /// <summary>
        /// Detaches the four handlers so the hero data no longer calls into this destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            if (selectedHero != null)
            {
                selectedHero.onCollectedChanged -= OnCollectedChanged;
                selectedHero.onRarityChanged -= OnRarityChanged;
                selectedHero.onRankChanged -= OnRankChanged;
                selectedHero.onSkinChanged -= OnSkinChanged;
            }
        }

        internal override void Init()
        {
            mInitialized = true;
        }

        #region Heroes
        private bool mFirstRefresh = true;

        /// <summary>
        /// Updates only the rank bar numbers; unlike RefreshRankInfo it leaves the name, bar
        /// sprites and stats alone.
        /// </summary>
        public void RefreshShowingHero()
        {
            mRankBar.rank = selectedHero.rank;
            mRankBar.value = selectedHero.collected;
            mRankBar.total = selectedHero.getNextTarget();
        }

        /// <summary>
        /// With pHightLight true the highlight effect starts before the skin is equipped.
        /// </summary>
        public void EquipSkin(SkinData pSkinData, bool pHightLight)
        {
            if(pHightLight)
                HighLightModel();
            selectedHero.EquipSkin(pSkinData.getId());
        }

        public TavernHeroSkin GetSkinTabContent()
        {
            return mContentSkin;
        }

        /// <summary>
        /// Linear search of the active slots by reference; returns null when the hero has no slot.
        /// </summary>
        public HeroSlotDisplay GetHeroSlot(HeroData pHero)
        {
            foreach (HeroSlotDisplay every in mHeroButtonsPool.activeList)
            {
                if (every.HeroData == pHero)
                {
                    return every;
                }
            }
            return null;
        }

        /// <summary>
        /// Scrolls the hero list so the hero's slot sits at the top of the viewport, clamped so the
        /// content never scrolls past its end; nothing happens when the hero has no slot.
        /// </summary>
        public void FocusToHeroSlot(HeroData pHero)
        {
            HeroSlotDisplay heroSlot = null;
            foreach (HeroSlotDisplay every in mHeroButtonsPool.activeList)
            {
                if (every.HeroData == pHero)
                {
                    heroSlot = every;
                    break;
                }
            }
            if (heroSlot != null)
            {
                RectTransform content = mHeroesScrollview.content;
                RectTransform itemRect = (heroSlot.transform as RectTransform);
                // Example: content 1200 high and viewport 400 give a maximum of 800; a slot whose
                // top-left y is -950 gives 950, clamped to 800, while one at -300 scrolls to 300.
                float maxDisplacement = content.rect.height - mHeroesScrollview.viewport.rect.height;
                float itemDisplacement = itemRect.TopLeft().y * -1f;
                float currentDisplacement = maxDisplacement < itemDisplacement ? maxDisplacement : itemDisplacement;
                Vector2 v2 = new Vector2(content.anchoredPosition.x, currentDisplacement);
                content.anchoredPosition = v2;
            }
        }

        private void InitHeroes()
        {
            // First call: spawns one slot per hero and binds its click to select that hero. The
            // per-iteration heroData local gives each lambda its own hero, and RemoveAllListeners
            // clears any listener a pooled object still carries.
            if (mHeroButtonsPool == null)
            {
                mHeroButtonsPool = new Utilities.Common.CustomPool<HeroSlotDisplay>(mHeroesScrollItemPrefab, 3, mHeroesScrollview.content);
                var heroes = gameData.heroesGroup.GetHeroes();
                for (int i = 0; i < heroes.Count; i++)
                {
                    HeroData heroData = heroes[i];
                    HeroSlotDisplay slot = mHeroButtonsPool.Spawn();
                    slot.GetButton().onClick.RemoveAllListeners();
                    slot.GetButton().onClick.AddListener(() => SelectHero(heroData));
                    slot.Init(heroData);
                }
            }
            else
            {
                // Later calls: sorts the slots with HeroSlotDisplay's own ordering, sets sibling
                // indexes so the layout follows the sorted list, then refreshes each slot.
                mHeroButtonsPool.activeList.Sort();
                for (int i = 0; i < mHeroButtonsPool.activeList.Count; i++)
                {
                    mHeroButtonsPool.activeList[i].transform.SetSiblingIndex(i);
                }
                foreach (HeroSlotDisplay every in mHeroButtonsPool.activeList)
                {
                    every.Refresh();
                }
            }
            BuildingTavernData tavernData = gameData.buildingGroup.tavernData;
            // The title shows the tavern level, or "(Locked)" when the rank is zero or below; the
            // whole string is uppercased.
            if (tavernData.rank > 0)
            {           
                mTxtPanelTitle.text = string.Format("{0} (Lv.{1})", Localization.Get(Localization.HERO_TAVERN_TITLE), tavernData.rank).ToUpper();
            }
            else
            {
                mTxtPanelTitle.text = string.Format("{0} (Locked)", Localization.Get(Localization.HERO_TAVERN_TITLE)).ToUpper();
            }
        }

        private void SelectHero(int index)
        {
            List<HeroData> tempList_Hero = gameData.heroesGroup.GetHeroes();
            if (index >= 0 && index < tempList_Hero.Count)
                SelectHero(tempList_Hero[index]);
            else
                SelectHero(selectedHero);
        }

        private void SelectHero(HeroData hero)
        {
            // After the first selection, selecting the same locked hero again does nothing. The
            // first call always goes through so the initial UI gets built.
            if (!mFirstRefresh && selectedHero != null && ReferenceEquals(selectedHero, hero) && !hero.isUnlocked()) return;
            mFirstRefresh = false;
            // Hides any rank-up effect still running from the previous hero.
            mRankUpFXAnim.SetActive(false);
            // Unsubscribing before reassigning keeps the handlers attached to one hero only;
            // skipping it would leave the old hero driving this panel.
            if (selectedHero != null)
            {
                selectedHero.onCollectedChanged -= OnCollectedChanged;
                selectedHero.onRarityChanged -= OnRarityChanged;
                selectedHero.onRankChanged -= OnRankChanged;
                selectedHero.onSkinChanged -= OnSkinChanged;
            }
            selectedHero = hero;
            mIsUnlocked = selectedHero.isUnlocked();
            mLockLayer.SetActive(selectedHero == null || !mIsUnlocked);
            selectedHero.onCollectedChanged += OnCollectedChanged;
            selectedHero.onRarityChanged += OnRarityChanged;
            selectedHero.onRankChanged += OnRankChanged;
            selectedHero.onSkinChanged += OnSkinChanged;
            // Runs before the tab is restored, so the rank info and model already show the new
            // hero.
            Refresh();
            // For a locked hero the tabs are left as they are and disabled below, and the lock
            // layer covers the right area.
            if (mIsUnlocked)
            {
                // Turns on the matching toggle, then forces the switch with pFirstRefresh true;
                // the toggle handler returns early when the tab is unchanged, and the content
                // would keep the previous hero's data.
                switch (mCurrentTab)
                {
                    case HeroTab.Item:
                        mTabItem.isOn = true;
                        break;
                    case HeroTab.Rank:
                        mTabRank.isOn = true;
                        break;
                    case HeroTab.Skill:
                        mTabSkill.isOn = true;
                        break;
                    case HeroTab.Skin:
                        mTabSkin.isOn = true;
                        break;
                    case HeroTab.Stat:
                        mTabStat.isOn = true;
                        break;
                }
                SwitchRightContent(mCurrentTab, true);
            }

            foreach (HeroSlotDisplay every in mHeroButtonsPool.activeList)
            {
                every.Hightlight(selectedHero.getId());
            }

            // Restores the normal material in case a highlight left the fillable one on; locked
            // heroes are tinted black.
            mModel.SetMaterial(GeneralSetting.instance.skeletonGraphicMat);
            mModel.SetColor(mIsUnlocked ? Color.white : Color.black);
            // The chained assignment enables or disables the toggle group and all five toggles
            // together.
            mTabItem.group.enabled = mTabItem.enabled = mTabRank.enabled = mTabSkill.enabled = mTabSkin.enabled = mTabStat.enabled = mIsUnlocked;
            mContentItem.CheckNotification();
            mContentRank.CheckNotification();
        }

        /// <summary>
        /// Updates the skin buttons and reloads the model; passing null makes RefreshAnimation use
        /// the equipped skin.
        /// </summary>
        private void OnSkinChanged()
        {
            mContentSkin.RefreshSkinButtons();
            RefreshAnimation(null);
        }

        private void OnRarityChanged()
        {
            RefreshRankInfo();
            RefreshShortInfoStat();
            HighLightModel();
        }

        /// <summary>
        /// The bar shows the collected count against getNextTarget, styled with the rarity's bar
        /// sprite and fill color.
        /// </summary>
        private void RefreshRankInfo()
        {
            mTxtHeroName.text = selectedHero.getName();
            mRankBar.minFill = 0.1f;
            mRankBar.rank = selectedHero.rank;
            mRankBar.value = selectedHero.collected;
            mRankBar.total = selectedHero.getNextTarget();
            mRankBar.imgBackground.sprite = GeneralSetting.instance.GetRarityBar(selectedHero.rarity);
            mRankBar.imgProgressValue.color = GeneralSetting.instance.GetRarityColor(selectedHero.rarity);
            RefreshShortInfoStat();
        }

        /// <summary>
        /// Label and value lines match: ATK/HP as "damage/hp" on the first line, power in the KKK
        /// format on the second.
        /// </summary>
        private void RefreshShortInfoStat()
        {
            mTxtShortStatsLabel.text = "ATK\nHP";
            // All three values are computed at STANDARD quality and the hero's current rank.
            BigNumberAlpha dmg = LogicGeneral.getValue(selectedHero, ItemEffectType.DMG, (int)ItemQuality.STANDARD, selectedHero.rank);
            BigNumberAlpha hp = LogicGeneral.getValue(selectedHero, ItemEffectType.HP, (int)ItemQuality.STANDARD, selectedHero.rank);
            BigNumberAlpha power = LogicGeneral.getValue(selectedHero, ItemEffectType.POWER, (int)ItemQuality.STANDARD, selectedHero.rank);
            // Each part becomes an empty string unless it is greater than zero.
            string dmgHP = Utils.JoinString("/", (dmg.CompareTo(0) > 0 ? dmg.ToString() : ""), (hp.CompareTo(0) > 0 ? hp.ToString() : ""));
            mTxtShortStatsValue.text = string.Format("{0}\n{1}", dmgHP, power.GetKKKString());
        }

        /// <summary>
        /// The rank tab is told first, then the rank bar is redrawn.
        /// </summary>
        private void OnCollectedChanged()
        {
            mContentRank.OnCollectedChanged();
            RefreshRankInfo();
        }

        private void OnRankChanged()
        {
            HighLightModel();
            RefreshShortInfoStat();
        }

        /// <summary>
        /// Plays the rank-up overlay once and hides it when the track completes. For the highlight
        /// the model switches to the fillable material; the first callback plays "victory" and then
        /// loops "idle1", and the second restores the normal material.
        /// </summary>
        private void HighLightModel()
        {
            mRankUpFXAnim.SetActive(true);
            mRankUpFXAnim.PlayFromStart("run", false, (track) => {
                mRankUpFXAnim.SetActive(false);
            });
            mModel.SetMaterial(GeneralSetting.instance.skeletonFillableMat_hero);
            LeanFX.instance.HighlightHeroAnim(mModel.container, mModel.material, 1f, () => {
                mModel.PlayFromStart("victory", false, (track) =>
                {
                    mModel.Play("idle1", true);
                });
            }, () =>
            {
                mModel.SetMaterial(GeneralSetting.instance.skeletonGraphicMat);
            });

        }

        /// <summary>
        /// Forwarded to the skin, skill, rank and item contents; the stat content is not given
        /// currency events.
        /// </summary>
        private void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            mContentSkin.OnCurrencyChanged(e);
            mContentSkill.OnCurrencyChanged(e);
            mContentRank.OnCurrencyChanged(e);
            mContentItem.OnCurrencyChanged(e);
        }

        #endregion

        /// <summary>
        /// Loads the selected hero's skeleton asset and re-initializes the model only when the
        /// asset changed; with no asset the model is cleared and hidden.
        /// </summary>
        private void RefreshAnimation(SkinData pSkinData)
        {
            SkeletonDataAsset skeletonDataAsset = GeneralSetting.instance.GetHeroAnimationAsset(selectedHero.getId());
            if (skeletonDataAsset != null)
            {
                mModel.SetActive(true);
                if (mModel.skeletonDataAsset != skeletonDataAsset)
                {
                    mModel.skeletonDataAsset = skeletonDataAsset;
                    mModel.Initialize(true);
                }
                // A null argument means the hero's equipped skin is used.
                if (pSkinData == null)
                {
                    pSkinData = selectedHero.GetEquipedSkin();
                }
                if (pSkinData != null)
                {
                    // Setting initialSkinName and re-initializing rebuilds the skeleton with that
                    // skin before SetSkin applies it and the idle loop starts.
                    mModel.initialSkinName = pSkinData.baseData.skinId;
                    mModel.Initialize(true);

                    mModel.SetSkin(pSkinData.baseData.skinId);
                }
                mModel.Play("idle1", true);
            }
            else
            {
                mModel.skeletonDataAsset = null;
                mModel.SetActive(false);
            }
        }

        #region TABS
        /// <summary>
        /// The tab handlers react only to a toggle turning on; the off event of the previous toggle
        /// is ignored.
        /// </summary>
        private void OnTabStatChanged(bool pValue)
        {
            if (pValue)
                SwitchRightContent(HeroTab.Stat);
        }


        private void OnTabSkinChanged(bool pValue)
        {
            if (pValue)
                SwitchRightContent(HeroTab.Skin);
        }

        private void OnTabSkillChanged(bool pValue)
        {
            if (pValue)
                SwitchRightContent(HeroTab.Skill);
        }

        private void OnTabRankChanged(bool pValue)
        {
            if (pValue)
                SwitchRightContent(HeroTab.Rank);
        }

        private void OnTabItemChanged(bool pValue)
        {
            if (pValue)
                SwitchRightContent(HeroTab.Item);
        }

        /// <summary>
        /// Hides all five contents and then shows and refreshes only the chosen one; it returns
        /// early for the current tab unless pFirstRefresh forces a refresh.
        /// </summary>
        private void SwitchRightContent(HeroTab pTab, bool pFirstRefresh = false)
        {
            if (mCurrentTab == pTab && !pFirstRefresh) return;
            mCurrentTab = pTab;
            mContentItem.SetActive(false);
            mContentRank.SetActive(false);
            mContentSkill.SetActive(false);
            mContentSkin.SetActive(false);
            mContentStat.SetActive(false);
            switch (pTab)
            {
                case HeroTab.Item:
                    mContentItem.SetActive(true);
                    mContentItem.Refresh();
                    break;
                case HeroTab.Rank:
                    mContentRank.SetActive(true);
                    mContentRank.Refresh();
                    break;
                case HeroTab.Skill:
                    mContentSkill.SetActive(true);
                    mContentSkill.Refresh();
                    break;
                case HeroTab.Skin:
                    mContentSkin.SetActive(true);
                    mContentSkin.Refresh();
                    break;
                case HeroTab.Stat:
                    mContentStat.SetActive(true);
                    mContentStat.Refresh();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Panel Logic
        /// <summary>
        /// The black layer is shown only while topPanel is non-null; both hide and show recompute
        /// it.
        /// </summary>
        protected override void OnAnyChildHide()
        {
            mBtnBlackLayer.SetActive(topPanel != null);
        }

        protected override void OnAnyChildShow()
        {
            mBtnBlackLayer.SetActive(topPanel != null);
        }
        #endregion


        #region Refresh
        /// <summary>
        /// Redraws the rank info and model, then labels the cheat button by the action it would
        /// take for this hero.
        /// </summary>
        private void Refresh()
        {
            RefreshRankInfo();
            RefreshAnimation(null);
            if (mBtnCheat != null)
                mBtnCheat.labelTMP.text = mIsUnlocked ? "+1 Piece" : "Unlock";
        }
        #endregion
    }
}
