using System;
using System.Collections.Generic;
using BraleVex.UI;
using ralderix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BraleVex.Tests
{
    // The battle as the player runs it: the start's chain starts the normal battle in the scene's GameManager,
    // and the player presses the battle's buttons. Characters come from prefabs, which are not shipped: without
    // them no character is spawned and a wave never ends; the rest of each path runs. The hit and floor tests
    // give the collection a goblin's prefab (a view with its skeleton) to run the damage rules and waves' ends.
    public class BattleTests : GameTest
    {
        private const int DEPTH = 6;

        // The scene: the battle (its camera), the UI camera, the tutorials, the HUD and the main panel with the
        // panels named, as their prefabs hold them; then the start's Init/Ready chain, which starts the normal battle.
        internal static GameManager StartBattle(params string[] pPanels)
        {
            GameManager battle = new GameObject("GameManager").AddComponent<GameManager>();
            battle.cameraFollower = Build<CameraFollower>(DEPTH);
            UICamera uiCamera = new GameObject("UICamera", typeof(Camera)).AddComponent<UICamera>();
            foreach (Component root in new Component[] { battle.cameraFollower, uiCamera })
            {
                root.gameObject.AddComponent<Canvas>();
                root.gameObject.SetActive(true);
            }
            BuildScene(DEPTH, pPanels, root =>
            {
                if (root is UIControlHUD hud)
                {
                    hud.UpgradeNotification.gameObject.AddComponent<Image>();
                }
                if (root is MainPanel main)
                {
                    main.PowerUpWidget.gameObject.SetActive(false); // a prefab, shown when asked
                }
                AddSkeletons(root);
                if (root.GetComponent<Canvas>() == null)
                {
                    root.gameObject.AddComponent<Canvas>();
                }
            });
            Player.Step(0.1f);
            Player.Step(0.1f);
            return battle;
        }

        // A goblin's prefab (its view with its skeleton), as the collection lists it by enemy id; the battle's gift
        // field and fx layer (no fx prefabs: no floating texts).
        private static void AddGoblins()
        {
            GameCharacterInfo info = BuildCharacterPrefab("E0");
            PrefabCollection.instance.enemies = new List<GameCharacterInfoPrefab> { new GameCharacterInfoPrefab { id = 0, prefab = info } };
            Build<GiftManager>(DEPTH).gameObject.SetActive(true);
            AddFxManager(new GameObject("Fx"));
        }

        // The camera over the wave's goblins, each struck down; then the moment before the next wave.
        private static void WinWave(GameManager pBattle)
        {
            List<GameCharacterController> enemies = new List<GameCharacterController>(pBattle.getAliveEnemies());
            if (enemies.Count > 0)
            {
                pBattle.cameraFollower.viewCamera.transform.position = new Vector3(enemies[0].transform.position.x + 2, 0, -10);
                Player.Step(0.1f);
            }
            foreach (GameCharacterController enemy in enemies)
            {
                enemy.getHit(new AttackInfo { damage = BigNumberAlpha.Create(1e30) });
            }
            Player.Run(1.5f);
        }

        [Fact]
        public void TheBattleStartsOnTheSavedWaveWithItsWaveDataAndGold()
        {
            StartGame();
            List<WaveChangeEvent> waves = new List<WaveChangeEvent>();
            int initialized = 0;
            RGame.addListener<WaveChangeEvent>(waves.Add);
            RGame.addListener<BattleInitializedEvent>(e => initialized++);
            GameManager battle = StartBattle();

            Assert.True(battle.isGameRunning());
            Assert.Equal(1, initialized);
            WaveChangeEvent wave = Assert.Single(waves);
            Assert.Equal((1, 1, true, false), (wave.wave, wave.stage, wave.jumpStage, wave.hasBoss));
            // the first stage of the first run: one goblin, and its bounty (5 gold at level 1)
            EnemyWaveInfo goblins = Assert.Single(battle.getCurrentEnemyWave().getSpawnsData());
            Assert.Equal((0, 1), (goblins.enemyId, goblins.quantity));
            Assert.Equal(5, battle.calcCurrentWaveGold().ToInt());
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void AnAbsenceIsCountedToTheSecondAndItsGoldIsOfferedAtTheBattlesStart()
        {
            GameData data = StartGame();
            FinishTutorials(data);
            // the last server second saved was half an hour ago
            long now = RGame.getInstance().getTimeManager().getCurrentServerSeconds();
            Field<LongData>(data.offlineGroup, "mLastServerSecondUpdated").setValue(now - 1800);
            data = Restart();
            float seconds = data.offlineGroup.getOfflineSeconds(false);
            Assert.InRange(seconds, 1800, 1801);

            GameManager battle = StartBattle("mOfflinePopup");
            OfflinePopup popup = MainPanel.instance.OfflinePopup;
            Assert.Same(popup, MainPanel.instance.topPanel);
            BigNumberAlpha gold = LogicGeneral.calcOfflineGold(seconds, data.CurrentGameMode(), Field<UnitGroup>(battle, "mHeroUnits"), Field<UnitGroup>(battle, "mEnemyUnits"));
            Assert.Equal(gold.ToString(), Field<BigNumberAlpha>(popup, "mGold").ToString());
            Assert.Equal(0, data.offlineGroup.getOfflineSeconds(false));
        }

        // A slow load (over a second to be ready): the battle's scene is in when the load tells its end.
        [Fact]
        public void TheBattleSceneIsInWhenItsLoadCompletes()
        {
            SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
            bool loaded = false;
            loader.LoadGame(true, null, () => loaded = SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name == "Game");
            Player.Step(2f);
            Player.Run(0.5f);
            Assert.True(loaded);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void FromTheBattleButtonTheLineUpMarchesThroughTheWavesAndItsHeroBarCasts()
        {
            GameData data = StartGame();
            FinishTutorials(data);
            AddGoblins();
            AddLineUpPrefabs();
            for (int i = 1; i < 4; i++)
            {
                data.heroesGroup.getHero(i).unlock();
                data.CurrentGameMode().equipHero(i);
            }
            GamePanel panel = Build<GamePanel>(DEPTH);
            panel.gameObject.SetActive(true);
            GameManager battle = StartBattle();
            UIControlHUD.instance.BtnBattle.onClick.Invoke();
            Player.Run(0.3f);
            // the hero bar holds the line-up from the start
            List<HeroEquipSlot> slots = Field<List<HeroEquipSlot>>(panel.GetComponentInChildren<EquipHeroHub>(), "mSlots");
            Assert.Same(battle.getAlliesEquipManager().getSlotByIndex(4), Field<AlliesEquipSlot>(slots[3], "mSlotData"));

            // no input: the king marches on to each wave, the whole line-up fights it, its gold comes
            GameCharacterController king = battle.getAlliesEquipManager().getSlotByIndex(0).getCharacter();
            float start = king.transform.position.x;
            HashSet<int> engaged = new HashSet<int>();
            for (int i = 0; i < 300; i++)
            {
                Player.Run(0.1f);
                for (int s = 1; s <= 4; s++)
                {
                    if (battle.getAlliesEquipManager().getSlotByIndex(s).getCharacter().getAttackController().getCurrentEnemy() != null)
                    {
                        engaged.Add(s);
                    }
                }
            }
            Assert.Equal(4, engaged.Count);
            Assert.True(king.transform.position.x > start + 5, "the king stands at " + king.transform.position.x);
            Assert.True(data.CurrentGameMode().getCurrentWave() >= 5);
            Assert.True(data.currencyGroup.GetValue(IDs.CURRENCY_GOLD).CompareTo(10) >= 0);

            // the last hero's skill button casts his first skill
            int casts = 0;
            RGame.addListener<CharacterUseSkillEvent>(e => casts++);
            Press(slots[3].btnSkill);
            Assert.Equal(1, casts);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void TheWavesOfTheFirstRunAreScriptedThenDrawnWithGoldWaves()
        {
            GameData data = StartGame();
            WaveManager waves = data.waveManager;
            // the first run by stage: the boss slot (4) only on the tenth wave of a stage, from stage 5 on
            Assert.Equal(new[] { (0, 1) }, Spawns(waves.getWaveData(10)));
            Assert.Equal(new[] { (0, 2), (1, 1) }, Spawns(waves.getWaveData(49)));
            Assert.Equal(new[] { (0, 2), (1, 1), (4, 1) }, Spawns(waves.getWaveData(50)));

            // after a prestige the waves are drawn from Data/Wave; about one normal wave in ten is a gold wave
            // of five golden pigs (99), never a boss wave nor a wave counted offline
            data.playTrackingGroup.CountPrestige();
            List<WaveData> drawn = new List<WaveData>();
            for (int i = 0; i < 200; i++)
            {
                drawn.Add(waves.getWaveData(61));
                Assert.False(waves.getWaveData(60).isGoldWave());
                Assert.False(waves.getWaveData(61, true).isGoldWave());
            }
            Assert.Contains(drawn, w => w.isGoldWave());
            Assert.All(drawn.FindAll(w => w.isGoldWave()), w => Assert.Equal(new[] { (99, 5) }, Spawns(w)));
            Assert.All(drawn.FindAll(w => !w.isGoldWave()), w => Assert.NotEmpty(w.getSpawnsData()));
        }

        private static (int, int)[] Spawns(WaveData pWave)
        {
            return pWave.getSpawnsData().ConvertAll(e => (e.enemyId, e.quantity)).ToArray();
        }

        [Fact]
        public void TheBossIsLeftAndFoughtAgainWithTheBossButton()
        {
            GameData data = StartGame();
            GameModeData mode = data.CurrentGameMode();
            mode.setCurrentWave(50);
            int milestones = 0;
            RGame.addListener<MilestoneAchievedEvent>(e => milestones++);
            GamePanel panel = Build<GamePanel>(DEPTH);
            panel.gameObject.SetActive(true);
            GameManager battle = StartBattle("mMileStonePopup");
            ButtonBossFightController button = panel.GetComponentInChildren<ButtonBossFightController>();
            // the main panel hears the battle start: the milestones of the stages passed are looked at
            Assert.Equal(1, milestones);
            Assert.True(battle.getCurrentEnemyWave().getSpawnsData().Exists(e => e.enemyId == 4));
            Assert.Equal("LEAVE", Field<object>(button, "mCurrentState").ToString());

            Player.Run(1.1f);
            button.btnFightOrLeave.onClick.Invoke();
            Player.Step(0.1f);
            Assert.Equal(49, mode.getCurrentWave());
            Assert.True(mode.isBossLeave());
            Assert.False(battle.getCurrentEnemyWave().getSpawnsData().Exists(e => e.enemyId == 4));
            Assert.Equal("FIGHT", Field<object>(button, "mCurrentState").ToString());

            Player.Run(1.1f);
            button.btnFightOrLeave.onClick.Invoke();
            Player.Step(0.1f);
            Assert.Equal(50, mode.getCurrentWave());
            Assert.True(battle.getCurrentEnemyWave().getSpawnsData().Exists(e => e.enemyId == 4));

            // the boss is not beaten within its 30 s: the wave before it again
            Player.Run(31f, 0.5f);
            Assert.Equal(49, mode.getCurrentWave());
            Player.Run(2.5f, 0.5f);
            Assert.True(battle.isGameRunning());
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void AHeroOrKingLevelledUpWithGoldPaysItsCost()
        {
            GameData data = StartGame();
            StartBattle("mUpgradeSkillPanel");
            List<IHeroData> levelled = new List<IHeroData>();
            RGame.addListener<CharacterLevelUpEvent>(e => levelled.Add(e.hero));
            MainPanel.instance.showUpgradePanel();
            Player.Step(0.1f);
            // the king first, then the heroes of the line-up
            List<UpgradeHeroItem> items = Field<List<UpgradeHeroItem>>(MainPanel.instance.UpgradeSkillPanel, "mUpgradeHeroItems");
            UpgradeHeroItem item = items[1];
            HeroData hero = data.heroesGroup.getHero(data.CurrentGameMode().getEquippedHeroIdAt(0));
            Assert.False(item.btnUpgrade.enabledExt);

            // level 1 costs 10 gold (Data/Heroes), each level after 1.8 times more
            data.currencyGroup.addCurrency(IDs.CURRENCY_GOLD, 25);
            Assert.True(item.btnUpgrade.enabledExt);
            item.onPointerDown();
            item.onPointerUp();
            Assert.Equal(2, hero.getLevel());
            Assert.Equal(15, data.currencyGroup.GetValue(IDs.CURRENCY_GOLD).ToInt());
            Assert.Equal(new IHeroData[] { hero }, levelled);

            // 18 gold for level 2: not enough
            item.onPointerDown();
            item.onPointerUp();
            Assert.Equal(2, hero.getLevel());
            Assert.Equal(15, data.currencyGroup.GetValue(IDs.CURRENCY_GOLD).ToInt());
            Assert.False(item.btnUpgrade.enabledExt);

            // the king's button held: a level each moment while the gold lasts (18 + 32.4 of 65)
            LeaderData king = data.leadersGroup.GetLeader(data.CurrentGameMode().getEquippedKingId());
            data.currencyGroup.addCurrency(IDs.CURRENCY_GOLD, 50);
            items[0].onPointerDown();
            Player.Run(4f);
            items[0].onPointerUp();
            Assert.Equal(4, king.getLevel());
            AssertNear(65 - 10 - 18 - 32.4, data.currencyGroup.GetValue(IDs.CURRENCY_GOLD));
            Assert.Equal(new IHeroData[] { hero, king, king, king }, levelled);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void ASkillUpgradeSpendsTheHerosSkillPoint()
        {
            GameData data = StartGame();
            StartBattle("mUpgradeSkillDetailPanel");
            HeroData hero = data.heroesGroup.getHero(data.CurrentGameMode().getEquippedHeroIdAt(0));
            SkillData skill = data.skillTreeGroup.GetSkill(hero.getId(), 1);
            List<SkillData> upgraded = new List<SkillData>();
            RGame.addListener<CharacterSkillUpgrade>(e => upgraded.Add(e.skill));
            // level 11 ranks the hero up: one skill point
            hero.levelUpTo(11);
            Assert.Equal(1, hero.skillPoint);

            // the skill view's button of the skill, then the upgrade of its detail panel
            UpgradeSkillButton button = Build<UpgradeSkillButton>(DEPTH);
            button.gameObject.SetActive(true);
            button.setData(skill, 1);
            Player.Step(0.1f);
            button.btnUpgrade.onClick.Invoke();
            Player.Step(0.1f);
            UpgradeSkillDetailPanel detail = MainPanel.instance.UpgradeSkillDetailPanel;
            Assert.Same(detail, MainPanel.instance.topPanel);
            ExtButton upgrade = Field<ExtButton>(detail, "mBtnUpgrade");
            Assert.True(upgrade.enabledExt);
            upgrade.onClick.Invoke();

            Assert.Equal(1, skill.getLevel());
            Assert.Equal(0, hero.skillPoint);
            Assert.Equal(new[] { skill }, upgraded);
            // no point left: refused
            Assert.False(upgrade.enabledExt);
            upgrade.onClick.Invoke();
            Assert.Equal(1, skill.getLevel());
            Assert.Single(upgraded);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void PrestigeGivesHolyDropsForTheStageAndStartsTheRunAgain()
        {
            GameData data = StartGame();
            GameModeData mode = data.CurrentGameMode();
            mode.setCurrentWave(291);
            HeroData hero = data.heroesGroup.getHero(mode.getEquippedHeroIdAt(0));
            hero.levelUpTo(25);
            data.currencyGroup.addCurrency(IDs.CURRENCY_GOLD, 1000);
            int homes = 0;
            RGame.addListener<GoHomeEvent>(e => homes++);
            GiftManager gifts = Build<GiftManager>(DEPTH);
            gifts.gameObject.SetActive(true);
            GameManager battle = StartBattle("mGoHomePanel", "mMileStonePopup");
            GoHomePanel panel = MainPanel.instance.GoHomePanel;
            panel.milestoneScrollView.content = NewChild(panel.milestoneScrollView.transform, "Content");
            MainPanel.instance.showGoHomePanel();
            Player.Run(1f);

            // stage 30: 200 × (30/30)^1.5, no reset milestone passed (×1), no artifact
            Assert.True(panel.btnGoHome.enabledExt);
            Assert.Equal("200", panel.tNormalHollyDropReward.text);
            panel.btnGoHome.onClick.Invoke();
            Assert.Equal(1, mode.getCurrentWave());
            Assert.Equal(1, hero.getLevel());
            Assert.Equal(0, data.currencyGroup.GetValue(IDs.CURRENCY_GOLD).ToInt());
            Assert.Equal(1, data.playTrackingGroup.PrestigateCount);
            Assert.Equal(1, homes);

            // the drops are picked up from the field; the new run starts
            Player.Run(30f);
            Assert.Equal(200, data.currencyGroup.GetValue(CurrencyId.HOLLY_DROP).ToInt());
            Assert.True(battle.isGameRunning());
            Assert.Equal(1, mode.getCurrentWave());

            // below the prestige milestone's stage (15) the button is off
            MainPanel.instance.showGoHomePanel();
            Player.Run(1f);
            Assert.False(panel.btnGoHome.enabledExt);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void ADungeonEntryPaysItsTicketAndItsResultOffersAReplay()
        {
            GameData data = StartGame();
            data.arenaGroup.UnlockMode(IDs.MODE_DUNGEON);
            data.currencyGroup.addCurrency(IDs.CURRENCY_GOLD, 1000);
            GameManager battle = StartBattle("mBattleGatePanel", "mBattleModePanel", "mBattleResultPopup", "mHintWidget");
            int tickets = data.arenaGroup.GetTotalTicket(IDs.MODE_DUNGEON);

            MainPanel.instance.ShowBattleGatePanel();
            Player.Run(1f);
            MainPanel.instance.BattleGatePanel.DungeonMode.BtnEnter.onClick.Invoke();
            Player.Run(1f);
            DungeonLevelShow level = MainPanel.instance.BattleGatePanel.BattleModePanel.GetFirstLevel();
            level.BtnEnter.onClick.Invoke();
            Player.Run(1f);

            DungeonGameMode dungeon = Assert.IsType<DungeonGameMode>(data.CurrentGameMode());
            Assert.Equal(tickets - 1, data.arenaGroup.GetTotalTicket(IDs.MODE_DUNGEON));
            Assert.Equal(0, dungeon.DungeonData.getId());
            Assert.True(battle.isGameRunning());
            Assert.Equal(1, dungeon.getCurrentWave());
            // the floor's starting levels (10 × 10 levels), its own gold; the normal game's gold stays aside
            Assert.Equal(91, data.heroesGroup.getHero(0).getLevel());
            Assert.Equal(0, data.currencyGroup.GetValue(dungeon.getBaseCurrencyId()).ToInt());
            Assert.Equal(1000, data.currencyGroup.GetValue(IDs.CURRENCY_GOLD).ToInt());

            // the dungeon's clock runs out on its first stage: lost, nothing collected
            Player.Run(dungeon.getGameModeDuration(), 0.5f);
            Assert.False(battle.isGameRunning());
            BattleResultPopup result = MainPanel.instance.BattleResultPopup;
            Assert.Same(result, MainPanel.instance.topPanel);
            Assert.False(dungeon.DungeonData.IsCompleted);

            // a replay pays one more ticket and runs the floor again
            BuyButtonTMP replay = Field<BuyButtonTMP>(result, "mBtnReplay");
            Assert.True(replay.enabledExt);
            replay.onClick.Invoke();
            Player.Run(1f);
            Assert.Equal(tickets - 2, data.arenaGroup.GetTotalTicket(IDs.MODE_DUNGEON));
            Assert.True(battle.isGameRunning());

            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void TheLastFloorsResultKeepsTheTicketForANextFloorThatIsNone()
        {
            GameData data = StartGame();
            data.arenaGroup.UnlockMode(IDs.MODE_DUNGEON);
            StartBattle("mBattleResultPopup");
            DungeonGameMode dungeon = data.gamePlayGroup.GameModeManager.getGame<DungeonGameMode>();
            List<DungeonData> floors = data.arenaGroup.GetDungeonLevels();
            dungeon.DungeonData = floors[floors.Count - 1];
            GameBattleInit.instance.startGame(dungeon); // as the floor's entry starts it
            Player.Step(0.1f);
            int tickets = data.arenaGroup.GetTotalTicket(IDs.MODE_DUNGEON);

            // the clock runs out on the last floor; its result's next-floor button has no floor to go to
            Player.Run(dungeon.getGameModeDuration() + 1f, 0.5f);
            BattleResultPopup result = MainPanel.instance.BattleResultPopup;
            Assert.Same(result, MainPanel.instance.topPanel);
            Field<BuyButtonTMP>(result, "mBtnGoToLevel").onClick.Invoke();
            Player.Run(1f);
            Assert.Equal(tickets, data.arenaGroup.GetTotalTicket(IDs.MODE_DUNGEON));
            Assert.Same(result, MainPanel.instance.topPanel);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void AFloorWonInBattleCollectsItsFirstTimeRewards()
        {
            GameData data = StartGame();
            data.arenaGroup.UnlockMode(IDs.MODE_DUNGEON);
            AddGoblins();
            GameManager battle = StartBattle("mBattleResultPopup");
            DungeonGameMode dungeon = data.gamePlayGroup.GameModeManager.getGame<DungeonGameMode>();
            dungeon.DungeonData = data.arenaGroup.GetDungeon(0);
            GameBattleInit.instance.startGame(dungeon); // as the floor's entry starts it
            Player.Step(0.1f);
            int gems = data.currencyGroup.GetNumberValue(CurrencyId.GEM);

            // three stages of ten waves (Data/DungeonLevels), each won
            for (int i = 0; i < 30 && battle.isGameRunning(); i++)
            {
                WinWave(battle);
            }
            Assert.False(battle.isGameRunning());
            Assert.Same(MainPanel.instance.BattleResultPopup, MainPanel.instance.topPanel);
            Assert.True(dungeon.DungeonData.IsCompleted);
            // Data/DungeonRewards: 50 gems the first time
            Assert.Equal(gems + 50, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void AHeroChosenInTheSelectPanelJoinsTheLineUp()
        {
            GameData data = StartGame();
            data.heroesGroup.getHero(1).unlock();
            GamePanel bar = Build<GamePanel>(DEPTH);
            bar.gameObject.SetActive(true);
            GameManager battle = StartBattle("mSelectCharacterPanel");
            GameModeData mode = data.CurrentGameMode();
            int changes = 0;
            RGame.addListener<HeroEquipChangeEvent>(e => changes++);

            // an empty slot of the battle's hero bar asks for a hero: the unlocked ones not in the line-up
            List<HeroEquipSlot> slots = Field<List<HeroEquipSlot>>(bar.GetComponentInChildren<EquipHeroHub>(), "mSlots");
            Player.Step(0.1f);
            Press(slots[1].btnEquip);
            Player.Run(1f);
            SelectCharacterPanel panel = Assert.IsType<SelectCharacterPanel>(MainPanel.instance.topPanel);
            Assert.Equal(1, panel.selectHero.getId());
            Field<Button>(panel, "mBtnSelect").onClick.Invoke();
            Player.Run(1f);

            Assert.Equal(new[] { 0, 1 }, new[] { mode.getEquippedHeroIdAt(0), mode.getEquippedHeroIdAt(1) });
            Assert.Equal(1, changes);
            Assert.Equal(1, battle.getAlliesEquipManager().getSlotByIndex(2).getData().getId());
            Assert.Null(MainPanel.instance.topPanel);
            // the bar shows him, his skill in place of the equip button
            Assert.True(slots[1].skillHub.gameObject.activeSelf);
            Assert.False(slots[1].equipHub.gameObject.activeSelf);

            // the king: any unlocked leader; a new king starts the battle again
            data.leadersGroup.GetLeader(1).unlock();
            int starts = 0;
            RGame.addListener<BattleInitializedEvent>(e => starts++);
            MainPanel.instance.showSelectKingPanel();
            Player.Run(1f);
            panel = Assert.IsType<SelectCharacterPanel>(MainPanel.instance.topPanel);
            Field<Pool<HeroSlotItem>>(panel, "mCharSelectionPool").getAlives()[1].toggle.isOn = true;
            Assert.Equal(1, panel.selectHero.getId());
            Field<Button>(panel, "mBtnSelect").onClick.Invoke();
            Player.Run(1f);

            Assert.Equal(1, mode.getEquippedKingId());
            Assert.Equal(1, starts);
            Assert.Equal(1, battle.getAlliesEquipManager().getSlotByIndex(0).getData().getId());
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void APowerUpBoughtWithGemsRunsForItsDuration()
        {
            GameData data = StartGame();
            StartBattle("mPurchasePowerUpPanel");
            PowerUpData autoTap = data.CurrentGameMode().getPowerUpById(ItemType.SpeedUp);
            autoTap.Unlock(false);
            data.currencyGroup.addGem(20);

            UIControlHUD.instance.BtnPowerUp.onClick.Invoke();
            Player.Step(0.1f);
            UsePowerUpButton[] buttons = MainPanel.instance.PowerUpWidget.GetComponentsInChildren<UsePowerUpButton>();
            // a locked one can't be pressed
            Assert.False(Field<Button>(Array.Find(buttons, b => b.Data.getId() == ItemType.LuckBoost), "mBtnUse").interactable);
            UsePowerUpButton button = Array.Find(buttons, b => b.Data == autoTap);
            Field<Button>(button, "mBtnUse").onClick.Invoke();
            Player.Step(0.1f);
            PurchasePowerUpPanel panel = MainPanel.instance.PurchasePowerUpPanel;
            Assert.Same(panel, MainPanel.instance.topPanel);
            Assert.True(panel.btnBuy.enabledExt);
            panel.btnBuy.onClick.Invoke();
            Player.Run(1f);

            Assert.NotSame(panel, MainPanel.instance.topPanel);
            Assert.Equal(5, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.True(autoTap.IsRunning());
            Assert.True(GameProperties.getInstance().isAutoTap());
            // 15 gems: not enough for another
            Assert.False(autoTap.CanBuyOrUse());

            Player.Run(30f, 0.5f);
            Assert.False(autoTap.IsRunning());
            Assert.False(GameProperties.getInstance().isAutoTap());
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void AHitOnAnEnemyIsCutByItsArmourAndItsDeathPaysItsBountyAndEndsTheWave()
        {
            GameData data = StartGame();
            AddGoblins();
            GameManager battle = StartBattle();

            GameCharacterController goblin = Assert.Single(battle.getAliveEnemies());
            HealthController health = goblin.getHealthController();
            AssertNear(30, health.getHp()); // Data/Enemies, level 1
            // it waits ahead of the camera: out of view, no hit lands
            goblin.getHit(new AttackInfo { damage = BigNumberAlpha.Create(10) });
            AssertNear(30, health.getHp());

            battle.cameraFollower.viewCamera.transform.position = new Vector3(goblin.transform.position.x, 0, -10);
            Player.Step(0.1f);
            goblin.getHit(new AttackInfo { damage = BigNumberAlpha.Create(10) });
            AssertNear(20, health.getHp());
            // 20 armour (an effect) divides a hit by 1 + 20 × 5 %
            goblin.addEffect(this, EffectType.ARMOR, 10f, 20f);
            goblin.getHit(new AttackInfo { damage = BigNumberAlpha.Create(10) });
            AssertNear(15, health.getHp());
            // a hit that ignores 20 armour lands whole
            goblin.getHit(new AttackInfo { damage = BigNumberAlpha.Create(10) }.SetAttribuleValue(AttributeType.ARMOR, 20));
            AssertNear(5, health.getHp());

            // killed: its bounty (5 gold) drops and is picked up; the wave is won and the next one comes
            int killed = 0;
            RGame.addListener<EnemyKilledEvent>(e => killed++);
            goblin.getHit(new AttackInfo { damage = BigNumberAlpha.Create(100) });
            Assert.Equal(1, killed);
            // the dead take no more hits
            goblin.getHit(new AttackInfo { damage = BigNumberAlpha.Create(10) });
            Assert.Equal(1, killed);
            Player.Run(30f);
            AssertNear(5, data.currencyGroup.GetValue(IDs.CURRENCY_GOLD));
            Assert.Equal(2, data.CurrentGameMode().getCurrentWave());
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void TheCostDamageCritAndHolyDropRulesOfLogicGeneral()
        {
            GameData data = StartGame();
            HeroData dryad = data.heroesGroup.getHero(0);
            // gold to level up: ×1.8 a level, ×5 more at each tenth level
            AssertNear(9, dryad.getLevelUpCost(11) / dryad.getLevelUpCost(10));
            // damage (6 melee at level 1): ×1.6 a level, ×6 more at each tenth level, ×1.5 a rank
            AssertNear(6, dryad.getDamageByLevelAndRank(true, 1, 1));
            AssertNear(9.6, dryad.getDamageByLevelAndRank(true, 11, 1) / dryad.getDamageByLevelAndRank(true, 10, 1));
            AssertNear(1.5, dryad.getDamageByLevelAndRank(true, 1, 2) / dryad.getDamageByLevelAndRank(true, 1, 1));
            // a buff of +50 % and -100 %; no percentage of a value is nothing
            AssertNear(150, LogicGeneral.calcBuffValue(BigNumberAlpha.Create(100), 50));
            AssertNear(0, LogicGeneral.calcBuffValue(BigNumberAlpha.Create(100), -100));
            AssertNear(0, LogicGeneral.calcPercentage(BigNumberAlpha.Create(100), 0f));

            // crits: the dryad's 5 % chance (Data/Heroes), never for a goblin (none in Data/Enemies)
            CharacterData hero = CharacterData.create(dryad);
            CharacterData goblin = CharacterData.create(data.enemiesGroup.getEnemies()[0]);
            int heroCrits = 0, goblinCrits = 0;
            for (int i = 0; i < 4000; i++)
            {
                heroCrits += hero.rollCritChance() ? 1 : 0;
                goblinCrits += goblin.rollCritChance() ? 1 : 0;
            }
            Assert.InRange(heroCrits, 100, 300);
            Assert.Equal(0, goblinCrits);

            // prestige's holy drops: 200 at stage 30, by the stage's power 1.5; none before a stage
            Assert.Equal(200f * (float)Math.Pow(0.5, 1.5), LogicGeneral.calcResetHolyDrop(15), 3);
            Assert.Equal(0f, LogicGeneral.calcResetHolyDrop(0));
            // ten waves a stage, the tenth the boss's
            Assert.Equal((5, true, false, 50), (LogicGeneral.calcStage(50), LogicGeneral.isBossWave(50), LogicGeneral.isBossWave(51), LogicGeneral.calcBossWave(43)));
        }

        private static void AssertNear(double pExpected, BigNumberAlpha pValue)
        {
            Assert.True(pValue.CompareTo(pExpected - 0.01) > 0 && pValue.CompareTo(pExpected + 0.01) < 0, pValue + " is not " + pExpected);
        }
    }
}
