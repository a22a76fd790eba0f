/*
 * Queues the game's guided tutorials and plays them one at a time. Init registers the event
 * listeners once and builds the tutorial controllers keyed by id. Game events and the checks run
 * after a battle starts call ActiveTutorial, which enqueues unfinished ids. The IEShowTutorial
 * coroutine then drains the queue, running each controller's IEShow between onTutorialRun and
 * onTutorialStop. Controllers use the public helpers here to show hints, focus targets, block
 * input and lock panels; StopAllTutorials undoes those effects, and finished state is read from
 * the tutorial flow group in game data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ralderix;
using Utilities.Common;
using Utilities.Pattern.UI;

namespace BraleVex.UI
{
    public class TutorialsManager : MonoBehaviour
    {
        /// <summary>
        /// Raised with the tutorial id just before its controller runs; onTutorialStop is raised
        /// with the same id just after.
        /// </summary>
        public Action<int> onTutorialRun;
        public Action<int> onTutorialStop;
        /// <summary>
        /// Enabled for the length of IEBlockInputWhileWait, and turned off again by
        /// StopAllTutorials.
        /// </summary>
        public Image blockLayer;

        private static TutorialsManager mInstance;
        /// <summary>
        /// Tutorial ids in activation order. The head stays in the queue while its tutorial is
        /// showing and is removed only after it ends, so ActiveTutorial cannot enqueue it again
        /// meanwhile.
        /// </summary>
        private Queue<int> mWaitingTutorials;
        private List<TutorialController> mTutorials;
        /// <summary>
        /// True while IEShowTutorial is running; it stops ActiveTutorial from starting a second
        /// copy of that coroutine.
        /// </summary>
        private bool mIsShowing = false;
        /// <summary>
        /// Guards Init so that repeated calls do not register the listeners twice.
        /// </summary>
        private bool mRegsiteredEvents = false;
        private CanvasGroup mCanvasGroup;

        /// <summary>
        /// Finds the scene instance lazily when it is accessed before Awake has assigned it.
        /// </summary>
        public static TutorialsManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<TutorialsManager>();
                }
                return mInstance;
            }
        }

        private GameData GameData
        {
            get
            {
                return BraleVex.GameData.getInstance();
            }
        }

        private TutFlowsGroup TutFlowsGroup
        {
            get
            {
                return BraleVex.GameData.getInstance().tutFlowsGroup;
            }
        }

        private TransitionFXController TransitionFX
        {
            get
            {
                return TransitionFXController.Instance;
            }
        }

        private MainPanel MainPanel
        {
            get
            {
                return MainPanel.instance;
            }
        }

        public bool IsShowing
        {
            get
            {
                return mIsShowing;
            }
        }

        public CanvasGroup CanvasGroup
        {
            get
            {
                return mCanvasGroup;
            }
        }

        /// <summary>
        /// The first instance is kept; any later copy destroys its own GameObject.
        /// </summary>
        private void Awake()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else if (mInstance != this)
            {
                Destroy(gameObject);
            }

            mCanvasGroup = this.GetComponent<CanvasGroup>();
        }

        private void OnDestroy()
        {
            RGame.removeListener<TriggerTutorialEvent>(OnTutorialActive);
            RGame.removeListener<TutorialFinishedEvent>(OnTutorialFinished);
            RGame.removeListener<BattleInitializedEvent>(OnBattleInitialized);
        }

        /// <summary>
        /// Can be called again: listeners are added only on the first call, while the queue and the
        /// controller list are rebuilt every time, which discards pending ids.
        /// </summary>
        public void Init()
        {
            if (!mRegsiteredEvents)
            {
                RGame.addListener<TriggerTutorialEvent>(OnTutorialActive);
                RGame.addListener<TutorialFinishedEvent>(OnTutorialFinished);
                RGame.addListener<BattleInitializedEvent>(OnBattleInitialized);
                RGame.addListener<FeatureUnlockedEvent>(OnFeatureUnlocked);
                RGame.addListener<EquipmentArchivedEvent>(OnEquipmentArchived);
                MainPanel.onUIModeChanged += OnUIModeChanged;

                mRegsiteredEvents = true;
            }

            mWaitingTutorials = new Queue<int>();
            mTutorials = new List<TutorialController>();
            // Controllers are matched by id, not by list position, so the order here does not set
            // playback order; tutorials play in the order they are activated.
            mTutorials.Add(new TutorialTap(10));
            mTutorials.Add(new TutorialUpgrade(20));
            mTutorials.Add(new TutorialRankUp(30));
            mTutorials.Add(new TutorialBuilding(40));
            mTutorials.Add(new TutorialPowerUp(50));
            mTutorials.Add(new TutorialPrestige(60));
            mTutorials.Add(new TutorialArtifact(70));
            mTutorials.Add(new TutorialEquipItem(80));
            mTutorials.Add(new TutorialDungeonMode(120));
            mTutorials.Add(new TutorialEvoleItem(100));
            mTutorials.Add(new TutorialBlacksmith(90));
            mTutorials.Add(new TutorialFreeChest(130));
        }

        /// <summary>
        /// Only stops the running flow; queued ids and the controllers are kept.
        /// </summary>
        public void ReInit()
        {
            StopAllTutorials();
        }

        public void Ready()
        {
        }

        /// <summary>
        /// Shows a hint through MainPanel on a high sorting order and finishes only when the hint
        /// widget is no longer active and enabled, so a tutorial step can yield on it until the
        /// hint closes.
        /// </summary>
        public IEnumerator IEShowMessage(string pMessage, RectTransform pTarget, Alignment pAlignToTarget, bool pBlockInput = false)
        {
            MainPanel.ShowHint(pMessage, pTarget, pAlignToTarget, pBlockInput);
            MainPanel.HintWidget.Canvas.sortingOrder = 1001;

            // Skips one frame before polling the widget.
            yield return null;

            while (MainPanel.HintWidget.isActiveAndEnabled)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Waits one frame, then dims the overlay to 0.33 alpha and focuses TransitionFX on the
        /// target; it returns without waiting for any input.
        /// </summary>
        public IEnumerator IEFocusToTarget(RectTransform pTarget, Alignment pPointerAlignment)
        {
            yield return null;

            TransitionFX.SetOverlayAlpha(0.33f);
            TransitionFX.FocusToTarget(pTarget, pPointerAlignment);
        }

        /// <summary>
        /// If the coroutine is stopped mid-wait, the layer stays enabled until StopAllTutorials
        /// turns it off.
        /// </summary>
        public IEnumerator IEBlockInputWhileWait(float pDuration)
        {
            blockLayer.enabled = true;
            yield return new WaitForSeconds(pDuration);
            blockLayer.enabled = false;
        }

        public void StopFocusing()
        {
            TransitionFX.StopFX();
        }

        public void HideMessage()
        {
            MainPanel.HideHint();
        }

        /// <summary>
        /// Panels locked by the current tutorial, kept so that StopAllTutorials can unlock them
        /// all.
        /// </summary>
        List<PanelController> mCurrentLockedPanels = new List<PanelController>();
        public void LockPanel(PanelController pPanel)
        {
            pPanel.isLock = true;
            mCurrentLockedPanels.Add(pPanel);
        }

        public void UnlockPanel(PanelController pPanel)
        {
            pPanel.isLock = false;
            mCurrentLockedPanels.Remove(pPanel);
        }

        #region Pre - Requisite
        /// <summary>
        /// The handler removes itself first, so these checks run once per registration. An
        /// unfinished tutorial whose condition already holds is activated now; otherwise a one-shot
        /// listener waits for the condition. The activation order here becomes the playback order.
        /// </summary>
        private void OnBattleInitialized(BattleInitializedEvent e)
        {
            RGame.removeListener<BattleInitializedEvent>(OnBattleInitialized);

            if (!IsFinished(10))
            {
                ActiveTutorial(10);
            }

            if (!IsFinished(20))
            {
                if (GameData.CurrentGameMode().HasUpgradableHero())
                {
                    ActiveTutorial(20);
                }
                else
                {
                    RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
                }
            }

            if (!IsFinished(30))
            {
                if (GameData.heroesGroup.FindHeroHasEnoughShards() != null)
                {
                    ActiveTutorial(30);
                }
                else
                {
                    RGame.addListener<ReadyForRankUpEvent>(OnReadyForRankUpHero);
                }
            }

            // Tutorial 40 needs 30 to be finished; otherwise OnTutorialFinished activates 40 when
            // 30 ends.
            if (IsFinished(30) && !IsFinished(40))
            {
                ActiveTutorial(40);
            }

            if (!IsFinished(50))
            {
                if (GameData.shopItemGroup.HasAnyUnlockedPowerUp())
                {
                    ActiveTutorial(50);
                }
                else
                {
                    RGame.addListener<UnlockPowerUpEvent>(OnUnlockPowerUp);
                }
            }

            if (!IsFinished(60))
            {
                // For a player who has already prestiged, tutorial 60 is marked finished without
                // being shown.
                if (GameData.playTrackingGroup.PrestigateCount > 0)
                {
                    TutFlowsGroup.Finish(60);
                }
                else
                {
                    CheckTut6Prestige();
                }
            }

            // Tutorial 70 needs 60 finished and the home screen showing; OnTutorialFinished and
            // OnUIModeChanged cover the other cases.
            if (IsFinished(60) && !IsFinished(70) && MainPanel.InHome)
            {
                ActiveTutorial(70);
            }

            if (!IsFinished(80))
            {
                var heroes = GameData.heroesGroup.GetHeroes(false, true);
                // The break leaves only the gear loop, so ActiveTutorial(80) can be called once
                // per qualifying hero; the queue check in ActiveTutorial drops the repeats.
                // Example: two heroes each holding an upgradable gear give two calls but one
                // queued id.
                for (int i = 0; i < heroes.Count; i++)
                {
                    var gears = heroes[i].GetAllGears();
                    for (int j = 0; j < gears.Count; j++)
                    {
                        if (gears[j].CanUpToNextRarity())
                        {
                            ActiveTutorial(80);
                            break;
                        }
                    }
                }
            }

            if (!IsFinished(90))
            {
                if (GameData.buildingGroup.blacksmithData.IsUnlocked())
                {
                    ActiveTutorial(90);
                }
                else
                {
                    RGame.addListener<BuildingUnlockedEvent>(OnBuildingUnlocked);
                }
            }

            if (!IsFinished(100))
            {
                // Same scan as for tutorial 80, here looking for gear that can craft at least one.
                var heroes = GameData.heroesGroup.GetHeroes(false, true);
                for (int i = 0; i < heroes.Count; i++)
                {
                    var gears = heroes[i].GetAllGears();
                    for (int j = 0; j < gears.Count; j++)
                    {
                        if (gears[j].CanCraftAtleastOne())
                        {
                            ActiveTutorial(100);
                            break;
                        }
                    }
                }
            }

            if (!IsFinished(120) && GameData.arenaGroup.IsModeUnlocked(1))
            {
                ActiveTutorial(120);
            }

            if (!IsFinished(130) && GameData.shopItemGroup.Unlocked)
            {
                ActiveTutorial(130);
            }
        }

        /// <summary>
        /// Tutorial 60 is activated only when prestige is unlocked, the current mode enables it,
        /// the stage is at least 30 and the battle UI is showing. Below stage 30, it subscribes to
        /// the mode's stage changes instead. If the stage is reached but the player is not in
        /// battle, nothing is scheduled here, and OnUIModeChanged calls this check again later.
        /// </summary>
        private void CheckTut6Prestige()
        {
            if (GameData.gamePlayGroup.prestigeUnlocked)
            {
                var gm = GameData.CurrentGameMode();
                if (gm != null)
                {
                    if (gm.isPrestigeEnable())
                    {
                        if (gm.currentStage >= 30)
                        {
                            if (MainPanel.InBattle)
                            {
                                ActiveTutorial(60);
                            }
                        }
                        else
                        {
                            // Removing the handler before adding it keeps a single subscription
                            // when this check runs several times.
                            gm.onStageChanged -= OnStageChanged;
                            gm.onStageChanged += OnStageChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The subscription stays after activation, so later stage changes call ActiveTutorial
        /// again, which ignores finished or queued ids.
        /// </summary>
        private void OnStageChanged(int pStage)
        {
            if (pStage >= 30 && MainPanel.InBattle)
            {
                ActiveTutorial(60);
            }
        }

        /// <summary>
        /// Stops listening once 60, 120 and 130 are all finished. The free chest branch has no
        /// finished check of its own; ActiveTutorial skips finished ids anyway.
        /// </summary>
        private void OnFeatureUnlocked(FeatureUnlockedEvent e)
        {
            var tut6Finished = IsFinished(60);
            var tut12Finished = IsFinished(120);
            var tut13Finished = IsFinished(130);

            if (tut6Finished && tut12Finished && tut13Finished)
            {
                RGame.removeListener<FeatureUnlockedEvent>(OnFeatureUnlocked);
                return;
            }

            if (e.feature == Feature.Prestige && !tut6Finished)
            {
                CheckTut6Prestige();
            }
            else if (e.feature == Feature.DungeonMode && !tut12Finished)
            {
                ActiveTutorial(120);
            }
            else if (e.feature == Feature.FreeChest)
            {
                ActiveTutorial(130);
            }
        }
        #endregion

        private void OnTutorialActive(TriggerTutorialEvent e)
        {
            ActiveTutorial(e.tutorial);
        }

        /// <summary>
        /// Ignores ids that are already queued, already finished or have no controller. It starts
        /// the display coroutine only when none is running; otherwise the id waits in the queue.
        /// Init must have created the queue before this is called.
        /// </summary>
        private void ActiveTutorial(int pId)
        {
            if (mWaitingTutorials.Contains(pId))
            {
                return;
            }

            if (IsFinished(pId))
            {
                return;
            }

            for (int i = 0; i < mTutorials.Count; i++)
            {
                if (mTutorials[i].id == pId)
                {
                    Debug.Log("Active Tutorial " + pId);
                    mWaitingTutorials.Enqueue(pId);
                    if (!mIsShowing)
                    {
                        StartCoroutine(IEShowTutorial());
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Each pass waits 0.25 s, then waits until TransitionFX stops transiting and MainPanel
        /// stops being busy. It then runs the head tutorial and pauses 1.5 s before the next one.
        /// Example: with two ids queued, the second starts at least 1.75 s after the first ends.
        /// </summary>
        private IEnumerator IEShowTutorial()
        {
            mIsShowing = true;

            while (mWaitingTutorials != null && mWaitingTutorials.Count > 0)
            {
                yield return new WaitForSeconds(0.25f);
                yield return new WaitUntil(() => !TransitionFX.Transiting);
                yield return new WaitUntil(() => !MainPanel.IsBusy());

                int tut = mWaitingTutorials.Peek();
                // Not null here, because ActiveTutorial queues only ids that have a controller.
                var tutController = GetTutorial(tut);
                tutController.showing = true;

                onTutorialRun.Raise(tut);

                yield return StartCoroutine(tutController.IEShow());

                onTutorialStop.Raise(tut);

                tutController.showing = false;

                // Dequeued only after the tutorial ends, so a re-activation during it is treated
                // as a duplicate.
                mWaitingTutorials.Dequeue();

                yield return new WaitForSeconds(1.5f);
            }

            mIsShowing = false;
        }

        private TutorialController GetTutorial(int pId)
        {
            foreach (var tut in mTutorials)
            {
                if (tut.id == pId)
                {
                    return tut;
                }
            }

            return null;
        }

        #region Events 
        /// <summary>
        /// One-shot listener: activates tutorial 20 when the normal game's base currency changes
        /// and the HUD's upgrade notification reports that an upgrade is possible, then removes
        /// itself.
        /// </summary>
        private void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            var baseCurrency = GameData.gamePlayGroup.GameModeManager.NormalGame.getBaseCurrencyId();
            if (e.currencyId == baseCurrency && UIControlHUD.instance.UpgradeNotification.canUpgrade)
            {
                ActiveTutorial(20);
                RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
            }
        }

        private void OnReadyForRankUpHero(ReadyForRankUpEvent e)
        {
            ActiveTutorial(30);
            RGame.removeListener<ReadyForRankUpEvent>(OnReadyForRankUpHero);
        }

        /// <summary>
        /// Logs an analytics event named after the tutorial, then chains follow-up tutorials: 30
        /// leads to 40, and 60 leads to 70 when the player is at home.
        /// </summary>
        private void OnTutorialFinished(TutorialFinishedEvent e)
        {
            Debug.Log("Finish Tutorial " + e.tutorial);
            string tracker = "";
            switch (e.tutorial)
            {
                case 10:
                    tracker = "tap";
                    break;

                case 20:
                    tracker = "upgrade_hero";
                    break;

                case 30:
                    tracker = "rank_up_hero";
                    break;

                case 40:
                    tracker = "building";
                    break;

                case 50:
                    tracker = "powerup";
                    break;

                case 60:
                    tracker = "prestige";
                    break;

                case 70:
                    tracker = "artifact";
                    break;

                case 80:
                    tracker = "equip_item";
                    break;

                case 90:
                    tracker = "blacksmith";
                    break;

                case 100:
                    tracker = "evole_item";
                    break;

                case 110:
                    tracker = "evole_hero";
                    break;

                case 120:
                    tracker = "dungeon";
                    break;

                default:
                    break;
            }
            FirebaseManager.LogEvent(string.Format("finished_tutorial_{0}", tracker));

            if (e.tutorial == 30)
            {
                ActiveTutorial(40);
            }

            if (e.tutorial == 60 && MainPanel.InHome)
            {
                ActiveTutorial(70);
            }
        }

        /// <summary>
        /// Retries tutorial 60 on entering battle and tutorial 70 on entering home; the
        /// subscription is dropped once both are finished.
        /// </summary>
        private void OnUIModeChanged(int obj)
        {
            var tut6Finished = IsFinished(60);
            var tut7Finished = IsFinished(70);

            if (tut6Finished && tut7Finished)
            {
                MainPanel.onUIModeChanged -= OnUIModeChanged;
            }

            if (!tut6Finished && MainPanel.InBattle)
            {
                CheckTut6Prestige();
            }

            if (tut6Finished && !tut7Finished && MainPanel.InHome)
            {
                ActiveTutorial(70);
            }
        }
        #endregion

        #region Helpers
        private bool IsFinished(int pId)
        {
            return TutFlowsGroup.IsFinished(pId);
        }

        /// <summary>
        /// Does nothing unless a tutorial flow is running. Otherwise it stops every coroutine on
        /// this component and clears the FX, the hint, the block layer and all panel locks; the
        /// queue itself is not cleared.
        /// </summary>
        public void StopAllTutorials()
        {
            if (mIsShowing)
            {
                StopAllCoroutines();
                TransitionFX.StopFX();
                MainPanel.HideHint();
                mIsShowing = false;
                blockLayer.enabled = false;
                foreach (var panel in mCurrentLockedPanels)
                {
                    panel.isLock = false;
                }
                mCurrentLockedPanels.Clear();
            }
        }

        /// <summary>
        /// One-shot listener, registered by OnBattleInitialized when no power-up was unlocked yet.
        /// </summary>
        private void OnUnlockPowerUp(UnlockPowerUpEvent e)
        {
            RGame.removeListener<UnlockPowerUpEvent>(OnUnlockPowerUp);

            ActiveTutorial(50);
        }

        /// <summary>
        /// Looks only at the equipment named by the event, which can activate 80, 100 or both. The
        /// listener is dropped once both tutorials are finished.
        /// </summary>
        private void OnEquipmentArchived(EquipmentArchivedEvent e)
        {
            var tut8Finished = IsFinished(80);
            var tut10Finished = IsFinished(100);

            if (tut8Finished && tut10Finished)
            {
                RGame.removeListener<EquipmentArchivedEvent>(OnEquipmentArchived);
                return;
            }

            var gear = GameData.equipmentGroup.GetEquipment(e.id);
            if (gear.CanUpToNextRarity())
            {
                ActiveTutorial(80);
            }
            if (gear.CanCraftAtleastOne())
            {
                ActiveTutorial(100);
            }
        }

        /// <summary>
        /// Building id 3 activates tutorial 90; this listener is not removed after it fires.
        /// </summary>
        private void OnBuildingUnlocked(BuildingUnlockedEvent e)
        {
            if (e.id == 3)
            {
                ActiveTutorial(90);
            }
        }
        #endregion
    }
}
