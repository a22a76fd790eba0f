/*
 * Lets the player pick either a king to start a game or a hero to equip in the current game mode,
 * as set by setCurrentMode. On each enable after Init, InitKings locks the panel, rebuilds the
 * pooled list of selectable entries for the current mode and turns on the first entry's toggle.
 * SelectHero shows the picked entry's name, its rank bar in hero mode and its Spine model. The
 * select button writes the choice into the current GameModeData and then either starts the game or
 * refreshes equipment, unlocking the panel and closing it.
 */
using System.Collections;
using System.Collections.Generic;
using ralderix;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class SelectCharacterPanel : BraleVexBasePanel
    {
        /// <summary>
        /// InitKings reads the mode, so whatever is set before the panel is enabled decides which
        /// list is built.
        /// </summary>
        public const int MODE_SELECT_KING = 0;
        public const int MODE_SELECT_HERO = 1;

        [SerializeField]
        private TextMeshProUGUI mTxtTitle;

        [SerializeField]
        private Animator mAnimator;

        [SerializeField, Header("Left Area")]
        private SkeletonGraphicMultiObject mModel;

        [SerializeField]
        private ScrollRect mKingsScrollView;

        [SerializeField]
        private VerticalLayoutGroup kingsScrollLayout;

        [SerializeField]
        private ProgressBar mRankBar;

        [SerializeField]
        private TextMeshProUGUI mTxtLeaderName;

        [SerializeField]
        private Button mBtnSelect;

        [SerializeField]
        private ToggleGroup mHeroSelectorGroup;

        [SerializeField]
        private Transform mRankNameHub;

        [SerializeField, Header("Buildin prefab")]
        private HeroSlotItem mLeaderButtonPrefab;

        private bool mInitialized;

        /// <summary>
        /// Defaults to 0, which is MODE_SELECT_KING.
        /// </summary>
        private int mCurrentMode;

        public IHeroData selectHero { get; private set; }

        /// <summary>
        /// Slot instances are created under the scroll content. They are shown when obtained and
        /// hidden when freed.
        /// </summary>
        private Pool<HeroSlotItem> mCharSelectionPool;
        private List<IHeroData> mAvaiableList;

        /// <summary>
        /// InitKings clears selectHero first, so this check sees only a selection made during
        /// InitKings, not the previous one.
        /// </summary>
        private void OnEnable()
        {
            if (!mInitialized)
            {
                return;
            }

            InitKings();

            if (selectHero != null)
            {
                SelectHero(selectHero);
            }
        }
        
        void Start()
        {
            mBtnSelect.onClick.AddListener(onButtonSelectClick);
            // The base back button's listeners are replaced. In king mode the back button has no
            // effect.
            btnBack.onClick.RemoveAllListeners();
            btnBack.onClick.AddListener(() =>
            {
                if (mCurrentMode == SelectCharacterPanel.MODE_SELECT_HERO)
                {
                    BtnBack_Pressed();
                }
            });
        }

        internal override void Init()
        {
            mInitialized = true;
        }

        /// <summary>
        /// Needs a current selection. The model is refreshed so the new skin appears.
        /// </summary>
        public void EquipSkin(SkinData pSkinData)
        {
            selectHero.EquipSkin(pSkinData.getId());
            RefreshAnimation();
        }

        public void setCurrentMode(int pMode)
        {
            mCurrentMode = pMode;

            UIHelper.setText(mTxtTitle, mCurrentMode == MODE_SELECT_KING ? Localization.Get(22) : Localization.Get(23));
        }

        /// <summary>
        /// When no entry is selectable, the select button is disabled and the model and rank name
        /// are hidden. RefreshList has already turned the first toggle on, and setting isOn to the
        /// same value raises no event. The already-on case therefore invokes the change event by
        /// hand so the first entry still gets selected.
        /// </summary>
        private void InitKings()
        {
            isLock = true;
            selectHero = null;

            if (mCharSelectionPool == null)
            {
                mCharSelectionPool = Pool<HeroSlotItem>.create((p) =>
                {
                    return UIHelper.instantiate<HeroSlotItem>(mLeaderButtonPrefab, mKingsScrollView.content);
                });
                mCharSelectionPool.setOnObtainListener((p, i) => UIHelper.setVisible(i, true));
                mCharSelectionPool.setOnFreeListener((p, i) => UIHelper.setVisible(i, false));
            }

            if (mAvaiableList == null)
            {
                mAvaiableList = new List<IHeroData>();
            }

            RefreshList();

            bool canSelect = mCharSelectionPool.getAlives().Count > 0;
            mBtnSelect.interactable = canSelect;
            UIHelper.setVisible(mModel, canSelect);
            UIHelper.setVisible(mRankNameHub, canSelect);
            if (canSelect)
            {
                Toggle toggle = mCharSelectionPool.getAlives()[0].toggle;
                if (toggle.isOn)
                {
                    toggle.onValueChanged.Invoke(true);
                }
                else
                {
                    toggle.isOn = true;
                }
            }
        }

        /// <summary>
        /// The available list is rebuilt from unlocked leaders or unlocked heroes, depending on the
        /// mode. In hero mode, heroes already equipped in the current game mode get no slot. Each
        /// shown slot takes its index in the available list as its sibling index, so a skipped hero
        /// leaves a gap in the numbering. Afterwards only the first live slot's toggle is on.
        /// </summary>
        private void RefreshList()
        {
            mAvaiableList.Clear();

            GameData gameData = GameData.getInstance();
            if (mCurrentMode == MODE_SELECT_KING)
            {
                List<LeaderData> leaders = gameData.leadersGroup.GetUnlockedLeaders();
                for (int i = 0; i < leaders.Count; i++)
                {
                    LeaderData leaderData = leaders[i];
                    mAvaiableList.Add(leaderData);
                }
            }
            else
            {
                List<HeroData> heroStatistics = gameData.heroesGroup.getUnlockedHeroes();
                for (int i = 0; i < heroStatistics.Count; i++)
                {
                    HeroData heroData = heroStatistics[i];
                    mAvaiableList.Add(heroData);
                }
            }

            mCharSelectionPool.freeAll();
            {
                int heroCount = getHeroCount();
                for (int i = 0; i < heroCount; i++)
                {
                    IHeroData data = mAvaiableList[i];
                    if (mCurrentMode != MODE_SELECT_HERO || !GameData.getInstance().CurrentGameMode().isHeroEquipped(data.getId()))
                    {
                        HeroSlotItem slot = mCharSelectionPool.obtain();
                        slot.transform.SetSiblingIndex(i);
                        slot.name = string.Format("Hero_{0}_{1}", data.getId(), data.getName());
                        slot.setData(data, SelectHero);
                        slot.setNotificationVisible(false);
                        slot.toggle.group = mHeroSelectorGroup;
                    }
                }
            }

            List<HeroSlotItem> items = mCharSelectionPool.getAlives();
            for (int i = 0; i < items.Count; i++)
            {
                items[i].toggle.isOn = i == 0;
            }
        }

        /// <summary>
        /// In hero mode the bar shows levels in bands of ten. The formula ((level - 1) % 10) + 1
        /// maps level 1 to 1, 10 to 10, 11 to 1 and 23 to 3, while getBigLevel supplies the band
        /// shown as rank. The bar sprite and the fill colour follow the rarity.
        /// </summary>
        private void SelectHero(IHeroData pData)
        {
            selectHero = pData;

            mTxtLeaderName.text = selectHero.getName();

            bool isHero = mCurrentMode == MODE_SELECT_HERO;
            UIHelper.setVisible(mRankBar, isHero);
            if (isHero)
            {
                mRankBar.rank = selectHero.getBigLevel(selectHero.getLevel());
                mRankBar.value = ((selectHero.getLevel() - 1) % 10) + 1;
                mRankBar.total = 10.0f;
                mRankBar.imgBackground.sprite = GeneralSetting.instance.GetRarityBar(selectHero.getRarity());
                mRankBar.imgProgressValue.color = GeneralSetting.instance.GetRarityColor(selectHero.getRarity());
            }

            RefreshAnimation();
        }

        /// <summary>
        /// The asset comes from the hero or the leader table, depending on the mode. The model is
        /// initialized when the asset changes or it has no skeleton yet. If the skeleton still does
        /// not exist after that, the skin is applied one frame later by switchSkin. Without an
        /// asset, the model is cleared.
        /// </summary>
        private void RefreshAnimation()
        {
            SkeletonDataAsset asset = mCurrentMode == MODE_SELECT_HERO ? GeneralSetting.instance.GetHeroAnimationAsset(selectHero.getId()) : GeneralSetting.instance.GetLeaderAnimationAsset(selectHero.getId());
            if (asset != null)
            {
                if (mModel.SkeletonDataAsset != asset)
                {
                    mModel.SkeletonDataAsset = asset;
                    mModel.Initialize(true);
                }
                if (mModel.Skeleton == null)
                {
                    mModel.Initialize(true);
                }

                SkinData skin = selectHero.GetEquipedSkin();
                if (skin != null)
                {
                    if (mModel.Skeleton != null)
                    {
                        mModel.Skeleton.SetSkin(skin.baseData.skinId);
                    }
                    else
                    {
                        StartCoroutine(switchSkin());
                    }
                }
                mModel.Play("idle1", true);
            }
            else
            {
               mModel.Clear();
                mModel.SkeletonDataAsset = null;
            }
        }

        /// <summary>
        /// Reads the equipped skin again after the frame ends, so it applies the selection current
        /// at that moment.
        /// </summary>
        private IEnumerator switchSkin()
        {
            yield return new WaitForEndOfFrame();

            SkinData skin = selectHero.GetEquipedSkin();
            if (skin != null) { mModel.Skeleton.SetSkin(skin.baseData.skinId); }
        }

        private int getHeroCount()
        {
            return mAvaiableList.Count;
        }

        /// <summary>
        /// Both branches clear isLock just before Back, undoing the lock set by InitKings. King
        /// mode equips the king and then starts the game with the same mode data. Hero mode equips
        /// the hero and refreshes equipment with false.
        /// </summary>
        private void onButtonSelectClick()
        {
            GameModeData gameModeData = GameData.getInstance().CurrentGameMode();
            if (mCurrentMode == MODE_SELECT_KING)
            {
                gameModeData.equipKing(selectHero.getId());
                isLock = false;
                Back();
                GameManager.instance.startGame(gameModeData);
            }
            else
            {
                gameModeData.equipHero(selectHero.getId());
                GameManager.instance.refreshEquip(false);
                isLock = false;
                Back();
            }
        }

        /// <summary>
        /// Sets the animator integer to 1 for showing and waits a fixed 0.4 seconds. The hide
        /// version sets 2 and waits 0.15 seconds.
        /// </summary>
        protected override IEnumerator IE_ShowFX()
        {
            mAnimator.SetInteger("trigger", 1);
            yield return CoroutineUtil.WaitForRealSeconds(0.4f);
        }

        protected override IEnumerator IE_HideFX()
        {
            mAnimator.SetInteger("trigger", 2);
            yield return CoroutineUtil.WaitForRealSeconds(0.15f);
        }
    }
}
