/*
 * Runs the in-game HUD from a single scene instance. Start wires every button to its handler. Init
 * subscribes to UI-mode, server-ready, feature-unlock and claimable-challenge events, and most of
 * these lead to RefreshButtons. RefreshButtons rebuilds the pooled top-left currency row and shows
 * one button set on the home screen and another in battle, with tutorial progress deciding which
 * battle buttons can be pressed. Most handlers open panels through MainPanel.instance or start and
 * leave battles through GameBattleInit. The class also flies rewards and particles to the matching
 * currency icon and queues gear show-off effects, with at most three playing at once.
 */
using BraleVex;
using BraleVex.UI;
using ralderix;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class UIControlHUD : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Set by the first Awake to run and returned by the instance property; it stays null until
        /// some instance has woken.
        /// </summary>
        private static UIControlHUD mInstance;

        /// <summary>
        /// Root of the visible controls. displayControls switches it on and off. When it is
        /// inactive, the currency-flight methods send rewards to CurrencyUpdateHUD instead of the
        /// top-left icons.
        /// </summary>
        [SerializeField] private GameObject mContent;
        [SerializeField] private CurrencyUpdateHUD mCurrencyUpdateHUD;
        /// <summary>
        /// Anchor that MoveToUpperCenter flies objects toward; its position is converted into the
        /// world camera's space on every frame.
        /// </summary>
        [SerializeField] private RectTransform mUpperCenter;

        [Separator("Top-Left")]
        [SerializeField][Tooltip("Buildin")] private Transform mTopLeft;
        /// <summary>
        /// Prefab pooled under mTopLeft by InitCurrencies, with one spawned entry for each currency
        /// currently shown.
        /// </summary>
        [SerializeField] private CurrencyShow mCurrencyShowPrefab;

        [Separator("Top-Right")]
        [SerializeField] private ExtButton mBtnFreeSpinNotification;
        [SerializeField] private ExtButton mBtnSettingPanel;
        [SerializeField] private ExtButton mBtnGoHome;
        [SerializeField] private ExtButton mBtnEventShop;
        [SerializeField] private ExtButton mBtnFreeGems;
        [SerializeField] private ExtButton mBtnDailyCheckin;

        [Separator("Bot-Left")]
        [SerializeField] private ExtButton mBtnObjectivePanel;
        [SerializeField] private ExtButton mBtnMenu;
        /// <summary>
        /// Badge on the objective button. CheckChallengeNotification and OnClaimableChallenge
        /// switch it on or off.
        /// </summary>
        [SerializeField] private Image mImgObjectiveNoti;
        [SerializeField] private ExtButton mBtnBattleGatePanel;

        [Separator("Bot-Right")]
        [SerializeField] private ExtButton mBtnStorePanel;
        [SerializeField] private ExtButton mBtnBattle;
        [SerializeField] private ExtButton mBtnUpgrade;
        [SerializeField] private ExtButton mBtnPowerUp;
        [SerializeField] private UpgradeNotification mUpgradeNotification;

        [Separator("Other")]
        [SerializeField] private RectTransform mItemShowOffContainer;
        /// <summary>
        /// Template for mFXShowOffItemPool; spawned copies are parented to mItemShowOffContainer.
        /// </summary>
        [SerializeField] private ShowOffNewItem mFXShowOffItem;

        /// <summary>
        /// Created lazily by the first InitCurrencies call, so it stays null until RefreshButtons
        /// has run at least once.
        /// </summary>
        private CustomPool<CurrencyShow> mCurrenciesPool;
        /// <summary>
        /// Created lazily by the first ShowOffItem call and capped at three active effects.
        /// </summary>
        private CustomPool<ShowOffNewItem> mFXShowOffItemPool;

        /// <summary>
        /// Fetched in Start; LockAllButtons flips its interactable flag to block every control
        /// beneath it at once.
        /// </summary>
        private CanvasGroup mCanvasGroup;
        #endregion

        #region Properties
        public static UIControlHUD instance { get { return mInstance; } }
        /// <summary>
        /// Set at the end of Init so that later Init calls return without subscribing a second
        /// time.
        /// </summary>
        public bool initialized { get; private set; } = false;

        public bool displayControls
        {
            get { return mContent.activeSelf; }
            set
            {
                mContent.SetActive(value);
            }
        }

        public CurrencyUpdateHUD CurrencyUpdateHUD
        {
            get { return mCurrencyUpdateHUD; }
        }

        public ExtButton BtnUpgrade
        {
            get { return mBtnUpgrade; }
        }

        public UpgradeNotification UpgradeNotification
        {
            get { return mUpgradeNotification; }
        }

        public ExtButton BtnMenu
        {
            get { return mBtnMenu; }
        }

        /// <summary>
        /// Exposes the go-home button, which opens the go-home panel when pressed.
        /// </summary>
        public ExtButton BtnPrestige
        {
            get { return mBtnGoHome; }
        }

        public ExtButton BtnBattle
        {
            get { return mBtnBattle; }
        }

        public ExtButton BtnPowerUp
        {
            get { return mBtnPowerUp; }
        }

        public ExtButton BtnBattleGate
        {
            get { return mBtnBattleGatePanel; }
        }

        public ExtButton BtnShop
        {
            get { return mBtnStorePanel; }
        }

        public ExtButton BtnSetting
        {
            get { return mBtnSettingPanel; }
        }

        /// <summary>
        /// Shortcut to the GameData singleton; each read calls getInstance again, so no reference
        /// is cached here.
        /// </summary>
        private GameData GameData
        {
            get { return BraleVex.GameData.getInstance(); }
        }
        #endregion

        #region MonoBehaviour functions
        /// <summary>
        /// Keeps the first instance as the singleton; any later copy destroys its whole GameObject,
        /// not just this component.
        /// </summary>
        private void Awake()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else if (mInstance != this)
            {
                Destroy(this.gameObject);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Listeners are added here rather than in Init, so they exist even if Init is never
            // called. A second Start on the same object would add them twice.
            mCanvasGroup = GetComponent<CanvasGroup>();
            mBtnFreeSpinNotification.onClick.AddListener(OnBtnFreeSpinNotification_Pressed);
            mBtnSettingPanel.onClick.AddListener(OnBtnSettingPanel_Pressed);
            mBtnObjectivePanel.onClick.AddListener(OnBtnChallengePanel_Pressed);
            mBtnStorePanel.onClick.AddListener(OnBtnStorePanel_Pressed);
            mBtnBattleGatePanel.onClick.AddListener(OnBtnBattleGatePanel_Pressed);


            mBtnBattle.onClick.AddListener(OnBtnBattle_Pressed);
            mBtnMenu.onClick.AddListener(OnBtnMenu_Pressed);
            mBtnUpgrade.onClick.AddListener(OnBtnUpgrade_Pressed);
            mBtnPowerUp.onClick.AddListener(OnBtnPowerUp_Pressed);
            mBtnGoHome.onClick.AddListener(OnBtnGoHome_Pressed);
            mBtnEventShop.onClick.AddListener(OnBtnEventShop_Pressed);
            mBtnFreeGems.onClick.AddListener(OnBtnFreeGems_Pressed);
            mBtnDailyCheckin.onClick.AddListener(OnDailyCheckin_Pressed);
            // The free-gems label is fixed here to "+10" and is never recomputed later.
            mBtnFreeGems.labelTMP.text = "+" + 10;
        }


        /// <summary>
        /// Removes the handlers that Init added. If Init never ran, these removals have nothing to
        /// match.
        /// </summary>
        private void OnDestroy()
        {
            MainPanel.onUIModeChanged -= OnUIModeChanged;
            RGame.removeListener<FeatureUnlockedEvent>(OnFeatureUnlocked);
            RGame.removeListener<HasClaimableChallengeEvent>(OnClaimableChallenge);
        }


        /// <summary>
        /// Paired with OnDisable, so tutorial progress unlocks buttons only while this HUD is
        /// enabled. TutorialsManager.Instance must already exist when the HUD becomes enabled.
        /// </summary>
        private void OnEnable()
        {
            TutorialsManager.Instance.onTutorialRun += OnTutorialRun;
        }

        private void OnDisable()
        {
            TutorialsManager.Instance.onTutorialRun -= OnTutorialRun;
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Idempotent setup. It subscribes to events, starts the currency bar and marks the HUD
        /// initialized. It does not draw the buttons; Ready or one of the events does that.
        /// </summary>
        public void Init()
        {
            if (initialized)
                return;


            MainPanel.onUIModeChanged += OnUIModeChanged;
            // OnRServerInitialized removes itself, so this subscription fires at most once.
            ServerManager.onInitialized += OnRServerInitialized;


            // Init currencies
            mCurrencyUpdateHUD.Init();
            mCurrencyUpdateHUD.SetActive(true);

            // View Challenge
            RGame.addListener<HasClaimableChallengeEvent>(OnClaimableChallenge);

            // unlocked features
            RGame.addListener<FeatureUnlockedEvent>(OnFeatureUnlocked);

            initialized = true;
        }

        public void ReInit()
        {

        }

        private void OnUIModeChanged(int pMode)
        {
            RefreshButtons();
        }

        /// <summary>
        /// Chooses the currency row and button visibility from MainPanel.instance.InHome. On the
        /// home screen the row is currency 1 plus 7 to 11, and the method returns early, so the
        /// tutorial locks below apply only in battle. In battle the row starts with the current
        /// mode's base currency, and the power-up, objective and go-home buttons depend on the
        /// mode's own flags.
        /// </summary>
        private void RefreshButtons()
        {
            // May be null. The battle branch checks it before reading each button flag.
            GameModeData lCurrentGameModes = GameData.CurrentGameMode();
            bool lInHome = MainPanel.instance.InHome;

            if (lInHome)
            {
                InitCurrencies(1, 7, 8, 9, 10, 11);
            }
            else
            {
                InitCurrencies(lCurrentGameModes.getBaseCurrencyId(), 7, 8, 9, 10, 11);
            }

            if (lInHome)
            {
                mBtnFreeSpinNotification.SetActive(GameData.casinoGroup.Unlocked);
                mBtnEventShop.SetActive(GameData.shopItemGroup.Unlocked && ServerManager.HasEvent());
                mBtnStorePanel.SetActive(GameData.shopItemGroup.Unlocked);
                mBtnPowerUp.SetActive(false);
                mBtnObjectivePanel.SetActive(true);
                mBtnBattleGatePanel.SetActive(true);
                mBtnMenu.SetActive(false);
                mBtnGoHome.SetActive(false);
                mBtnUpgrade.SetActive(false);
                mBtnBattle.SetActive(true);
                // Free gems is reevaluated only when the shop is unlocked; otherwise it is forced
                // off.
                if (GameData.shopItemGroup.Unlocked)
                {
                    CheckNotifications();
                }
                else
                {
                    mBtnFreeGems.SetActive(false);
                }

                mBtnDailyCheckin.SetActive(GameData.checkinGroup.Unlocked);
                // Leaving here keeps the tutorial interactability rules from running on the home
                // screen.
                return;
            }
            else
            {
                mBtnFreeSpinNotification.SetActive(false);
                mBtnEventShop.SetActive(false);
                mBtnStorePanel.SetActive(false);
                mBtnPowerUp.SetActive(lCurrentGameModes != null && lCurrentGameModes.isPowerUpEnable());
                mBtnObjectivePanel.SetActive(lCurrentGameModes != null && lCurrentGameModes.showObjective());
                mBtnBattleGatePanel.SetActive(false);
                mBtnMenu.SetActive(true);
                mBtnGoHome.SetActive(lCurrentGameModes != null && lCurrentGameModes.isPrestigeEnable() && GameData.gamePlayGroup.prestigeUnlocked);
                mBtnBattle.SetActive(false);
                mBtnUpgrade.SetActive(true);
                mBtnFreeGems.SetActive(false);
                mBtnDailyCheckin.SetActive(false);
            }

            // xu ly tut
            if (!GameData.tutFlowsGroup.IsFinished((int)TutorialType.First_Run_Game))
            {
                mBtnUpgrade.interactable = false;
                mBtnMenu.interactable = false;
            }
            else
            {
                mBtnUpgrade.interactable = true;
                mBtnMenu.interactable = true;
            }

            if (!GameData.tutFlowsGroup.IsFinished((int)TutorialType.Battle_Mode_Tut_2))
            {
                mBtnGoHome.interactable = false;
            }
            else
            {
                mBtnGoHome.interactable = true;
            }

            if (!GameData.tutFlowsGroup.IsFinished((int)TutorialType.Battle_Mode_Tut_1))
            {
                mBtnPowerUp.interactable = false;
            }
            else
            {
                mBtnPowerUp.interactable = true;
            }
        }

        /// <summary>
        /// Draws the buttons once and syncs the objective badge with the current challenge state;
        /// it does not depend on Init having run.
        /// </summary>
        public void Ready()
        {
            RefreshButtons();

            // Check notification for challenge
            CheckChallengeNotification();
        }

        /// <summary>
        /// Flies pWorldObj to a currency icon and always ends by raising pOnFinished. If the
        /// top-left entry is missing or hidden, or the HUD content is off, the flight goes to
        /// CurrencyUpdateHUD. Otherwise the object lerps to the icon. Any remaining case finishes
        /// at once without moving anything.
        /// </summary>
        public void MoveToCurrencyIcon(int pCurrencyType, Transform pWorldObj, System.Action pOnFinished)
        {
            CurrencyShow lShow = GetCurrencyHUD(pCurrencyType);
            // True when there is no visible top-left icon to reach, which sends the object to the
            // fallback slider.
            bool lConditions = lShow == null || !lShow.gameObject.activeSelf || !mContent.gameObject.activeSelf;

            // Only resolved when an entry exists and the content is active, so the tween branch
            // below always has a real target.
            RectTransform lMoveToRect = lShow != null && mContent.gameObject.activeSelf ? lShow.GetIconRect() : null;

            if (lConditions)
            {
                mCurrencyUpdateHUD.MoveToCurrencyUpdateSlider(pCurrencyType, pWorldObj, pOnFinished);
            }
            else if (lMoveToRect != null)
            {
                Vector3 lStartPosition = pWorldObj.transform.position;
                Vector3 lMoveToPosition = UICamera.instance.GetCorrespondedPositionInNonUICamera(lMoveToRect);

                float lSpeed = Vector2.Distance(lStartPosition, lMoveToPosition) * 0.05f;
                if (lSpeed > 0.5f)
                {
                    lSpeed = 0.5f;
                }
                else if (lSpeed < 0.2f)
                {
                    lSpeed = 0.2f;
                }

                // The flight lasts 0.25 seconds divided by game speed; at game speed 2 it takes
                // 0.125 seconds. The target is recomputed every frame because the UI icon's
                // world-camera position can change while the object moves.
                LeanTween.value(gameObject, 0.0f, 1.0f, 0.25f / GameProperties.getInstance().getGameSpeed()).setOnUpdate((float lerp) =>
                {
                    try
                    {
                        lMoveToPosition = UICamera.instance.GetCorrespondedPositionInNonUICamera(lMoveToRect);
                        var lPosition = Vector3.Lerp(lStartPosition, lMoveToPosition, lerp);
                        pWorldObj.transform.position = lPosition;
                    }
                    catch (System.Exception ex)
                    {
                        // On an error this cancels every tween running on the HUD's GameObject,
                        // not only this flight, and still raises pOnFinished so the caller is not
                        // left waiting.
                        Debug.LogError(ex.ToString());
                        LeanTween.cancel(gameObject);
                        pOnFinished.Raise();
                    }
                }).setOnComplete(() =>
                {
                    // After the callback, any running tween on the icon is cancelled and its scale
                    // is reset to one before the bubble effect. Repeated arrivals therefore start
                    // from normal size instead of stacking scale changes.
                    pOnFinished.Raise();
                    if (lShow != null)
                    {
                        LeanTween.cancel(lShow.GetIconRect().gameObject);
                        lShow.GetIconRect().transform.localScale = Vector3.one;
                        LeanFX.instance.BubbleLight(lShow.GetIconRect().transform, 0.5f * 0.4f, 0.0f);
                    }
                });
            }
            else
            {
                pOnFinished.Raise();
            }
        }

        /// <summary>
        /// Moves a particle effect to the currency's icon, or to the CurrencyUpdateHUD display when
        /// no top-left icon is visible. With no target at all, it finishes immediately. A non-zero
        /// pOffsetAmount only applies when the fallback display was used.
        /// </summary>
        public void MoveUIParticleToCurrencyIcon(int pCurrencyType, UIFXParticle pFX, System.Action pOnFinished, BigNumberAlpha pOffsetAmount = null)
        {
            CurrencyUpdateDisplay lDisplay = null;
            Transform lIcon = GetHud(pCurrencyType, ref lDisplay);

            if (lIcon == null)
            {
                pOnFinished.Raise();
                return;
            }

            // The shown amount is lowered by every pending offset until the particles land. For
            // example, with a stored value of 500 and an offset of 50, the text reads 450 until
            // the movement finishes and then 500.
            if (lDisplay != null && pOffsetAmount != null && pOffsetAmount != BigNumberAlpha.Zero)
            {
                lDisplay.AddOffset(pOffsetAmount);
                TextMeshProUGUI lTxtAmount = lDisplay.GetAmountText();
                lTxtAmount.text = (GameData.currencyGroup.GetValue(pCurrencyType) - lDisplay.GetTotalOffset()).GetKKKString();

                pFX.fx.onFinishedMovement = delegate
                {
                    // Rewrites the full stored value on arrival and then raises the caller's
                    // callback.
                    lTxtAmount.text = GameData.currencyGroup.GetValue(pCurrencyType).GetKKKString();
                    pOnFinished.Raise();
                };
            }
            else
            {
                pFX.fx.onFinishedMovement = pOnFinished;
            }


            // Runs as a coroutine owned by this HUD, so it stops if the HUD's GameObject is
            // deactivated partway through.
            StartCoroutine(pFX.fx.IE_MoveEmitsSeparately(lIcon, 0.5f, 0.5f, LeanTweenType.easeInCirc));
        }


        /// <summary>
        /// Same lerp as the icon flight, but aimed at mUpperCenter. It finishes in 0.25 seconds
        /// divided by game speed and raises pOnFinished on completion or on an error.
        /// </summary>
        public void MoveToUpperCenter(Transform pWorldObj, System.Action pOnFinished)
        {
            Vector3 lStartPosition = pWorldObj.transform.position;
            Vector3 lMoveToPosition = UICamera.instance.GetCorrespondedPositionInNonUICamera(mUpperCenter);

            float lSpeed = Vector2.Distance(lStartPosition, lMoveToPosition) * 0.05f;
            if (lSpeed > 0.5f)
            {
                lSpeed = 0.5f;
            }
            else if (lSpeed < 0.2f)
            {
                lSpeed = 0.2f;
            }

            LeanTween.value(gameObject, 0.0f, 1.0f, 0.25f / GameProperties.getInstance().getGameSpeed()).setOnUpdate((float lerp) =>
            {
                try
                {
                    lMoveToPosition = UICamera.instance.GetCorrespondedPositionInNonUICamera(mUpperCenter);
                    var lPosition = Vector3.Lerp(lStartPosition, lMoveToPosition, lerp);
                    pWorldObj.transform.position = lPosition;
                }catch (System.Exception ex)
                {
                    Debug.LogError(ex.ToString());
                    LeanTween.cancel(gameObject);
                    pOnFinished.Raise();
                }
            }).setOnComplete(() =>
            {
                pOnFinished.Raise();
            });
        }

        /// <summary>
        /// Linear search over the active top-left entries; returns the first one with the matching
        /// currency, or null.
        /// </summary>
        public CurrencyShow GetCurrencyHUD(int pId)
        {
            foreach (var item in mCurrenciesPool.activeList)
                if (item.currencyType == pId)
                    return item;

            return null;
        }

        /// <summary>
        /// Direct override of the power-up button's visibility; the next RefreshButtons call sets
        /// it again from the game mode.
        /// </summary>
        public void ActivePowerUpButton(bool pValue)
        {
            mBtnPowerUp.SetActive(pValue);
        }

        /// <summary>
        /// Routes by reward type: 12 shows one gear, 13 shows every gear of the hero given by id,
        /// and 1 plays the currency effect at pTarget. Other types and a null reward do nothing.
        /// </summary>
        public void ShowRewardFX(RewardInfo pRewardInfo, Transform pTarget)
        {
            if (pRewardInfo == null)
                return;
            switch (pRewardInfo.type)
            {
                case 12:
                    ShowOffItem(pRewardInfo.id, pRewardInfo.amount, pRewardInfo.rarity);
                    break;
                case 13:
                    ShowOffItemSet(pRewardInfo.id, pRewardInfo.amount, pRewardInfo.rarity);
                    break;
                case 1:
                    UIFXManager.instance.PlayCurrencyFX(pRewardInfo.id, new BigNumberAlpha(pRewardInfo.amount), pTarget);
                    break;
            }
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Works through the CanvasGroup fetched in Start, so it affects every control under this
        /// object, including ones that are currently visible.
        /// </summary>
        public void LockAllButtons(bool pValue)
        {
            mCanvasGroup.interactable = !pValue;
        }

        private void OnFeatureUnlocked(FeatureUnlockedEvent e)
        {
            RefreshButtons();
        }

        //-------------------------
        // ON BUTTON PRESSED
        //-------------------------
        private void OnBtnBattle_Pressed()
        {
            GameBattleInit.instance.startGame(GameData.gamePlayGroup.GameModeManager.NormalGame);
        }

        /// <summary>
        /// Game id 0 returns home at once. Id 1 asks for confirmation first and closes all panels
        /// before leaving. Any other id does nothing.
        /// </summary>
        private void OnBtnMenu_Pressed()
        {
            int lCurrentMode = GameData.CurrentGameMode().getGameId();

            switch (lCurrentMode)
            {
                case 0:
                    GameBattleInit.instance.backToHomeScene();
                    break;

                case 1:
                    MainPanel.instance.ShowBattleQuitPopup(lCurrentMode, () =>
                    {
                        // Pop all the panels to reset back the HUD display
                        MainPanel.instance.PopAllPanel();
                        GameBattleInit.instance.backToHomeScene();
                    });
                    break;
            }
        }

        private void OnBtnUpgrade_Pressed()
        {
            MainPanel.instance.showUpgradePanel();
        }

        private void OnBtnPowerUp_Pressed()
        {
            // Hides the button while the power-up widget opens at the button's own position.
            UIHelper.setVisible(mBtnPowerUp, false);
            MainPanel.instance.ShowPowerUpWidget(mBtnPowerUp.transform.position);
        }

        private void OnBtnGoHome_Pressed()
        {
            MainPanel.instance.showGoHomePanel();
        }

        private void OnBtnStorePanel_Pressed()
        {
            MainPanel.instance.ShowShopPanel(ShopPanel.ShopTab.Bundle);
        }

        private void OnBtnChallengePanel_Pressed()
        {
            MainPanel.instance.ShowChallengePanel(ChallengeType.Achievement);
            // The hide handler removes itself, so the badge is rechecked once each time the panel
            // closes.
            MainPanel.instance.ChallengePanel.onDidHide += OnChallengePanelHide;
        }

        private void OnChallengePanelHide()
        {
            MainPanel.instance.ChallengePanel.onDidHide -= OnChallengePanelHide;
            CheckChallengeNotification();
        }

        private void OnBtnSettingPanel_Pressed()
        {
            MainPanel.instance.ShowSettingPanel();
        }

        private void OnBtnFreeSpinNotification_Pressed()
        {
            MainPanel.instance.ShowCasinoPanel();
        }

        private void OnBtnBattleGatePanel_Pressed()
        {
            MainPanel.instance.ShowBattleGatePanel();
        }

        private void CheckChallengeNotification()
        {
            if (GameData.challengeGroup.HasSomethingToClaim())
            {
                mImgObjectiveNoti.SetActive(true);
            }
            else
            {
                mImgObjectiveNoti.SetActive(false);
            }
        }

        /// <summary>
        /// Prefers the top-left icon when the content is active. Otherwise it uses the
        /// CurrencyUpdateHUD display and returns it through pDisplay. pDisplay is left unchanged
        /// when the top-left icon is chosen, which tells the caller not to apply an amount offset.
        /// </summary>
        private Transform GetHud(int pCurrencyType, ref CurrencyUpdateDisplay pDisplay)
        {
            CurrencyShow lShow = GetCurrencyHUD(pCurrencyType);
            bool lConditions = lShow != null && mContent.gameObject.activeSelf;

            Transform lIcon = lConditions ? lShow.GetIconRect() : null;
            if (lIcon == null)
            {
                CurrencyUpdateDisplay lDisplay = mCurrencyUpdateHUD.GetDisplay(pCurrencyType);
                if (lDisplay != null)
                {
                    lIcon = lDisplay.transform;
                    pDisplay = lDisplay;
                }
            }

            return lIcon;
        }

        /// <summary>
        /// Releases every entry and spawns one for each live id. Ids 7 to 11 are live only while
        /// server event 1 to 5 is running; any other id is always live. The sibling index is the
        /// id's position in pIds, so gaps can appear. With ids (1, 7, 8) and event 1 off, currency
        /// 1 goes to index 0 and 8 to index 2.
        /// </summary>
        private void InitCurrencies(params int[] pIds)
        {
            if (mCurrenciesPool == null)
                mCurrenciesPool = new CustomPool<CurrencyShow>(mCurrencyShowPrefab, 3, mTopLeft);
            
            // Releasing first means each call rebuilds the row from scratch instead of adding to
            // it.
            mCurrenciesPool.ReleaseAll();
            for (int i = 0; i < pIds.Length; i++)
            {
                bool lIsLive = true;
                switch (pIds[i])
                {
                    case 7:
                        lIsLive = ServerManager.HasEvent(1);
                        break;
                    case 8:
                        lIsLive = ServerManager.HasEvent(2);
                        break;
                    case 9:
                        lIsLive = ServerManager.HasEvent(3);
                        break;
                    case 10:
                        lIsLive = ServerManager.HasEvent(4);
                        break;
                    case 11:
                        lIsLive = ServerManager.HasEvent(5);
                        break;
                }

                if (lIsLive)
                {
                    var lItem = mCurrenciesPool.Spawn();
                    lItem.Init(pIds[i]);
                    lItem.transform.SetSiblingIndex(i);

                    var lRt = lItem.GetComponent<RectTransform>();
                    // Each spawned entry gets a height of 80; the first active entry is then
                    // raised to 100.
                    lRt.sizeDelta = new Vector2(lRt.sizeDelta.x, 80.0f);
                }
            }

            var lFirstRt = mCurrenciesPool.activeList[0].GetComponent<RectTransform>();
            lFirstRt.sizeDelta = new Vector2(lFirstRt.sizeDelta.x, 100.0f);
        }

        private void OnBtnEventShop_Pressed()
        {
            MainPanel.instance.ShowEventMarketPanel(EventMarketPanel.ShopTab.Special);
        }

        /// <summary>
        /// Runs once because it removes itself. It redraws the buttons now that server events can
        /// be queried.
        /// </summary>
        private void OnRServerInitialized()
        {
            ServerManager.onInitialized -= OnRServerInitialized;

            // Move code to here because this Panel will be init before the Server Initianlized => The Event Shop button state will be off at start.
            RefreshButtons();
            // Applies the home-screen event-shop rule again directly after the refresh.
            mBtnEventShop.SetActive(MainPanel.instance.InHome && GameData.shopItemGroup.Unlocked && ServerManager.HasEvent());
        }

        private void OnBtnFreeGems_Pressed()
        {
            // Opens the gem tab and shows a rewarded ad right away. The hide handler removes
            // itself and rechecks the free-gems button when the shop closes.
            MainPanel.instance.ShowShopPanel(ShopPanel.ShopTab.Gem);
            MainPanel.instance.ShopPanel.onDidHide += OnShopHide;
            MainPanel.instance.ShopPanel.ShopItemAds.ShowAdsImediately();
        }

        private void OnShopHide()
        {
            MainPanel.instance.ShopPanel.onDidHide -= OnShopHide;
            CheckNotifications();
        }

        /// <summary>
        /// Shows free gems only while ad rewards remain and a rewarded ad is ready. If a cooldown
        /// is pending, it schedules another check once the cooldown ends, timed in unscaled time
        /// and keyed by the button's instance id. The check then repeats until the cooldown reaches
        /// zero.
        /// </summary>
        private void CheckNotifications()
        {
            mBtnFreeGems.SetActive(GameData.shopItemGroup.RemainedAdRewards > 0 && AdsHelper.IsRewardedAdReady());
            float lCooldown = GameData.shopItemGroup.GetAdRewardCooldown();
            if (lCooldown > 0)
            {
                WaitUtil.Start(new WaitUtil.CountdownEvent()
                {
                    id = mBtnFreeGems.GetInstanceID(),
                    waitTime = lCooldown,
                    doSomething = (s) => { CheckNotifications(); },
                    unscaledTime = true
                });
            }
        }

        /// <summary>
        /// Shows each of the hero's gears with the same amount and rarity. With four gears, three
        /// start at once and the fourth waits for a free slot.
        /// </summary>
        private void ShowOffItemSet(int pHeroId, int pAmount, int pRarity)
        {
            List<EquipmentData> lGears = GameData.heroesGroup.getHero(pHeroId).GetAllGears();

            for (int i = 0; i < lGears.Count; i++)
            {
                ShowOffItem(lGears[i].getId(), pAmount, pRarity);
            }
        }

        /// <summary>
        /// Starts a show-off at once while fewer than three are active; otherwise it hands the
        /// request to a waiting coroutine. The pool is created on first use with new items pushed
        /// last.
        /// </summary>
        private void ShowOffItem(int pGearId, int pAmount, int pRarity)
        {
            if (mFXShowOffItemPool == null)
            {
                mFXShowOffItemPool = new CustomPool<ShowOffNewItem>(mFXShowOffItem, 1, mItemShowOffContainer);
                mFXShowOffItemPool.siblingPosition = CustomPool<ShowOffNewItem>.Push.Last;
                mFXShowOffItemPool.maxAtOnce = 3;
            }

            // Relocate all inactive items to the beginning of the Content (container)
            mFXShowOffItemPool.RelocateInactive();


            // If the pool is not full then start a new showoff. Otherwise, wait until the pool has a slot for a new showoff.
            if (mFXShowOffItemPool.activeList.Count < 3)
            {
                EquipmentData lEquipment = GameData.equipmentGroup.GetEquipment(pGearId);
                ShowOffNewItem lShowOffFX = mFXShowOffItemPool.Spawn();
                lShowOffFX.Init(lEquipment, pAmount, pRarity);
                lShowOffFX.Play(() =>
                {
                    // Releasing the finished effect frees a slot for any waiting request.
                    mFXShowOffItemPool.Release(lShowOffFX);
                });
            }
            else
            {
                StartCoroutine(IE_WaitForShowingOffAllItem(pGearId, pAmount, pRarity));
            }
        }

        /// <summary>
        /// Polls once per frame until fewer than three effects are active, then calls ShowOffItem
        /// again. That method checks the count once more, so if several waiters wake in the same
        /// frame, the extras start new waits.
        /// </summary>
        private IEnumerator IE_WaitForShowingOffAllItem(int pGearId, int pAmount, int pRarity)
        {
            while (mFXShowOffItemPool.activeList.Count >= 3)
            {
                yield return null;
            }
            ShowOffItem(pGearId, pAmount, pRarity);
        }
        private void OnDailyCheckin_Pressed()
        {
            MainPanel.instance.ShowDailyCheckinPanel();
        }

        /// <summary>
        /// Only switches the badge on; CheckChallengeNotification is what turns it off.
        /// </summary>
        private void OnClaimableChallenge(HasClaimableChallengeEvent e)
        {
            mImgObjectiveNoti.SetActive(true);
        }

        /// <summary>
        /// Unlocks the same buttons that RefreshButtons locks, as soon as the matching tutorial
        /// flow runs.
        /// </summary>
        private void OnTutorialRun(int pTut)
        {
            if (pTut == (int)TutorialType.First_Run_Game)
            {
                mBtnUpgrade.interactable = true;
                mBtnMenu.interactable = true;
            }
            else if (pTut == (int)TutorialType.Battle_Mode_Tut_2)
            {
                mBtnGoHome.interactable = true;
            }
            else if (pTut == (int)TutorialType.Battle_Mode_Tut_1)
            {
                mBtnPowerUp.interactable = true;
            }
        }
        #endregion
    }
}
