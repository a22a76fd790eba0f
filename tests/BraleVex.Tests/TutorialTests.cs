using System.Collections.Generic;
using System.Reflection;
using BraleVex.UI;
using ralderix;
using UnityEngine;
using Xunit;

namespace BraleVex.Tests
{
    // A tutorial as the game runs it: TutorialsManager hears the event that opens a feature, queues the
    // tutorial, the tutorial points at the buttons the player presses, and TutFlowsGroup keeps it finished.
    public class TutorialTests : GameTest
    {
        // The panels this path opens; the other panels of the scene are left out.
        private static readonly string[] sPanels = { "mHintWidget", "mBattleGatePanel", "mBattleModePanel", "mHeroesPanel" };
        private const int DEPTH = 6;

        [Fact]
        public void DungeonTutorialRunsToItsEndAndIsNotShownAgainAfterAReload()
        {
            GameData data = StartData();
            List<int> shown = new List<int>();
            TutorialsManager tutorials = BuildScene();
            tutorials.onTutorialRun += shown.Add;

            data.UnlockFeature(IDs.FEATURE_DUNGEON_MODE);
            Player.Run(2f);
            Assert.Equal(new[] { TutFlowsGroup.TUT_12_DUNGEON }, shown);

            // the player presses what the tutorial points at: the battle gate, then the dungeon's entry
            UIControlHUD.instance.BtnBattleGate.onClick.Invoke();
            Player.Run(1f);
            BattleGatePanel gate = MainPanel.instance.BattleGatePanel;
            Assert.Same(gate, MainPanel.instance.topPanel);
            Assert.False(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_12_DUNGEON));
            gate.DungeonMode.BtnEnter.onClick.Invoke();
            Player.Run(2f);

            Assert.True(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_12_DUNGEON));
            Assert.False(tutorials.IsShowing);
            data.saveGame();
            PlayerPrefs.Save();

            // a new run of the game, the save read again from the disk
            NewRun();
            data = StartData();
            shown.Clear();
            tutorials = BuildScene();
            tutorials.onTutorialRun += shown.Add;

            RGame.raiseEvent(new FeatureUnlockedEvent { feature = Feature.DungeonMode });
            Player.Run(2f);

            Assert.True(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_12_DUNGEON));
            Assert.Empty(shown);
            Assert.False(tutorials.IsShowing);
        }

        // The tavern's tutorials queued when their job can't be done (no hero has the cards to rank up nor gear to
        // put on or craft) end without a trace: no hint, the tavern not locked, and none kept finished, so each
        // shows when its job can be done.
        [Fact]
        public void TavernTutorialsWithNothingToShowLeaveTheTavernFreeAndAreNotFinished()
        {
            GameData data = StartData();
            List<int> shown = new List<int>();
            TutorialsManager tutorials = BuildScene();
            tutorials.onTutorialRun += shown.Add;
            MainPanel main = MainPanel.instance;
            main.setUIMode(MainPanel.MODE_HOME);
            main.ShowTavernPanel();
            Player.Step(0.1f);

            int[] tavernTutorials = { TutFlowsGroup.TUT_8_EQUIP_ITEM, TutFlowsGroup.TUT_10_EVOLE_ITEM, TutFlowsGroup.TUT_3_RANK_UP };
            foreach (int tutorial in tavernTutorials)
            {
                RGame.raiseEvent(new TriggerTutorialEvent(tutorial));
            }
            Player.Run(8f);

            Assert.Equal(tavernTutorials, shown);
            Assert.False(tutorials.IsShowing);
            Assert.False(main.HintWidget.gameObject.activeSelf);
            Assert.All(tavernTutorials, t => Assert.False(data.tutFlowsGroup.IsFinished(t)));
            Assert.Same(main.TavernPanel, main.topPanel);
            Assert.False(main.IsBusy()); // not locked: back closes the tavern, and the next tutorials may run
        }

        // The upgrade tutorial, queued when a hero may be levelled up, ends without a trace when none may be by the
        // time its panel is opened from the HUD.
        [Fact]
        public void UpgradeTutorialWithNoHeroToLevelUpLeavesNoHintAndIsNotFinished()
        {
            GameData data = StartGame();
            FinishTutorials(data);
            data.tutFlowsGroup.Reset(TutFlowsGroup.TUT_2_UPGRADE);
            BattleTests.StartBattle("mHintWidget", "mUpgradeSkillPanel", "mUpgradeSkillDetailPanel");
            RGame.raiseEvent(new TriggerTutorialEvent(TutFlowsGroup.TUT_2_UPGRADE));
            Player.Run(2f);
            Assert.True(MainPanel.instance.HintWidget.gameObject.activeSelf);
            UIControlHUD.instance.BtnUpgrade.onClick.Invoke();
            Player.Run(2f);

            Assert.Null(MainPanel.instance.UpgradeSkillPanel.GetUpgradableHero());
            Assert.False(TutorialsManager.Instance.IsShowing);
            Assert.False(MainPanel.instance.HintWidget.gameObject.activeSelf);
            Assert.False(TransitionFXController.Instance.enabled); // no focus
            Assert.False(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_2_UPGRADE));
        }

        // the data as the start builds it; the scene below is at home, its Init chain run by the test
        private static GameData StartData()
        {
            new RGame();
            return new GameData();
        }

        // What the scene gives the start (GameTest.BuildScene); then the Init chain the start runs.
        private static TutorialsManager BuildScene()
        {
            MainPanel main = BuildScene(DEPTH, sPanels);
            typeof(MainPanel).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
            TutorialsManager.Instance.Init();
            Player.Step(0.1f);
            return TutorialsManager.Instance;
        }
    }
}
