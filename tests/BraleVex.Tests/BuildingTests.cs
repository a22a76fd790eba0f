using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BraleVex.UI;
using EasyMobile;
using ralderix;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraleVex.Tests
{
    // The kingdom as the player finds it after going home: the building panel (BuildingPanel.Init binds each view to
    // its BuildingData in GameData.buildingGroup), its info popup and the screens its buttons open.
    public class BuildingTests : GameTest
    {
        private const int DEPTH = 6;
        /// <summary>
        /// Each name is also the field of MainPanel the tests look a screen up by, so a renamed
        /// field breaks Open.
        /// </summary>
        private static readonly string[] sPanels = { "buildingPanel", "mBuildingInfoPopup", "mKingsPanel", "mHeroesPanel", "mBlackSmithPanel", "mArtifactPanel", "mCreateArtifactFXTempPanel" };

        private GameData mData;
        private MainPanel mMain;
        private BuildingPanel mPanel;
        private BuildingStuffView mStuff;

        // Job 1: the castle upgraded from its info popup pays its bricks and builds for a minute, saved as it starts;
        // when the minute has passed (the game closed meanwhile) it is rank 2.
        [Fact]
        public void UpgradeFromTheInfoPopupPaysBricksAndRanksUpWhenItsTimeIsUp()
        {
            StartKingdom();
            // The castle's upgrade costs 50 bricks, so 60 leave 10.
            mData.currencyGroup.addBrick(60);
            mPanel.BtnInfo.onClick.Invoke();
            Player.Step(0.1f);
            BuildingInfoPanel info = mMain.BuildingInfoPopup;
            Assert.Same(info, mMain.topPanel);

            info.BtnUprade.onClick.Invoke();
            BuildingData castle = mData.buildingGroup.castleData;
            Assert.True(castle.isUpgrading);
            Assert.Equal(10, Bricks);
            // A moment may already have passed, so 59 is allowed as well as 60.
            Assert.InRange(castle.GetUpgradeRemainSeconds(), 59, 60);

            // the game is killed at once (no quit, so the start saves nothing)
            NewRun();
            StartKingdom();
            Assert.True(mData.buildingGroup.castleData.isUpgrading);
            Assert.Equal(10, Bricks);

            // 61 seconds is past the minute, so the castle has to be done on the next start, and
            // no further brick is taken.
            CloseFor(61);
            castle = mData.buildingGroup.castleData;
            Assert.Equal(2, castle.rank);
            Assert.False(castle.isUpgrading);
            Assert.Equal(10, Bricks);
            Assert.Equal(0, Player.ErrorCount);
        }

        // Job 2: the gem speed-up skips 15 minutes, so the castle's minute is over at the next frame: rank up, its
        // event, and the save.
        [Fact]
        public void GemSpeedUpFinishesTheCastleAtTheNextFrame()
        {
            StartKingdom();
            List<int> rankedUp = new List<int>();
            RGame.addListener<BuildingRankUpEvent>(e => rankedUp.Add(e.id));
            mData.currencyGroup.addBrick(50);
            mData.currencyGroup.addGem(30);
            // Bricks are 50, the exact price. Gems are 30 against the 25 a speed-up costs, so 5
            // are left.
            Press(mPanel, "mBtnUpgrade");
            Assert.True(mData.buildingGroup.castleData.isUpgrading);

            Press(mPanel, "mBtnSpeedUp");
            Assert.Equal(5, Gems);
            // The speed-up only ends the upgrade on the next frame.
            Player.Step(0.1f);

            // The id is 1, the castle's.
            Assert.Equal(new[] { 1 }, rankedUp);
            Player.Run(1f); // the completion FX
            Assert.Equal(0, Player.ErrorCount);
            // Restart starts from the save, so the rank must have been saved as the upgrade ended.
            Assert.Equal(2, Restart().buildingGroup.castleData.rank);
        }

        // Job 2: from the info popup, a cancel gives every brick back; the instant finish pays gems for the time left,
        // and the popup closes on the building done.
        [Fact]
        public void InfoPopupCancelsWithARefundAndFinishesForGems()
        {
            StartKingdom();
            mData.currencyGroup.addBrick(50);
            // 25 gems pay an instant finish of a one-minute upgrade: one started 5 minutes.
            mData.currencyGroup.addGem(25);
            BuildingData castle = mData.buildingGroup.castleData;
            mPanel.BtnInfo.onClick.Invoke();
            Player.Step(0.1f);
            BuildingInfoPanel info = mMain.BuildingInfoPopup;

            info.BtnUprade.onClick.Invoke();
            // The cancel gives all 50 bricks back and clears the timer.
            Press(info, "mBtnCancel");
            Assert.False(castle.isUpgrading);
            Assert.Equal(50, Bricks);
            Assert.Equal(0, castle.GetUpgradeRemainSeconds());

            // The new upgrade takes the 50 bricks again, and the instant finish takes all 25 gems.
            info.BtnUprade.onClick.Invoke();
            info.BtnInstant.onClick.Invoke();
            Assert.Equal(2, castle.rank);
            Assert.Equal(0, Gems);
            Assert.Equal(0, Bricks);
            Assert.Same(mPanel, mMain.topPanel); // the popup closes when the building is done
        }

        // Job 3: the ad speed-up is refused while no ad is ready or the one shown is not watched to its end; an ad
        // watched to its end skips 15 minutes for free.
        [Fact]
        public void AdSpeedUpOnlyForAnAdWatchedToItsEnd()
        {
            StartKingdom();
            mData.currencyGroup.addBrick(50);
            BuildingData castle = mData.buildingGroup.castleData;
            Press(mPanel, "mBtnUpgrade");
            mPanel.BtnInfo.onClick.Invoke();
            Player.Step(0.1f);
            BuildingInfoPanel info = mMain.BuildingInfoPopup;
            ExtButton adButton = Field<ExtButton>(info, "mBtnSpeedUp");

            // After a second with no ad ready, the ad button is off and its press does nothing.
            Player.Run(1f);
            Assert.False(adButton.enabledExt);
            Press(info, "mBtnSpeedUp");
            Advertising.TestMakeRewardedAdReady();
            // An ad that is shown but not watched to its end leaves the minute running.
            Press(mPanel, "mBtnSpeedUpByAds");
            Player.Step(0.1f);
            Assert.True(castle.isUpgrading);
            Assert.InRange(castle.GetUpgradeRemainSeconds(), 59, 60);

            Advertising.TestMakeRewardedAdReady();
            Player.Run(1f);
            Assert.True(adButton.enabledExt);
            Press(info, "mBtnSpeedUp");
            // Only an ad watched to its end skips the upgrade, without gems.
            Advertising.TestCompleteShownRewardedAd();
            Player.Step(0.1f);
            Assert.Equal(2, castle.rank);
            Assert.Equal(0, Gems);
            Assert.Equal(0, Player.ErrorCount);
        }

        // Job 4: the mine, once unlocked, sets its crystal miner to work; it mines one load at its rank's rate and holds
        // it until it is collected with the miner's button, and the miner starts again; a miner the rank has not opened
        // yet gives nothing.
        [Fact]
        public void CollectingTheMinersHeldLoadPaysItAndRestartsTheMiner()
        {
            StartKingdom();
            UnlockMine();
            // 900 seconds closed, while the miner holds only one load.
            CloseFor(3 * 300);
            MineView mine = mPanel.GetMineView();
            mPanel.OnSnap(mPanel.buildingViews.IndexOf(mine));
            BuildingMineData data = mData.buildingGroup.mineData;
            Assert.Equal(5, data.GetMiningRate(3));
            // The miner of resource 4 isn't opened at rank 1, so nothing comes of it.
            Assert.Equal(0, data.CollectMinedResource(4));

            // The first miner button is the crystal miner; its held 5 are paid.
            Press(mine, "mBtnMiners", 0);
            Assert.Equal(5, mData.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
            // The miner starts again at once, from nearly no progress.
            Assert.InRange(data.GetMiningProgress(3), 0f, 0.01f);
            Assert.Equal(0, data.CollectMinedResource(3));
            Assert.Equal(0, Player.ErrorCount);
        }

        // Job 5: the building panel hides the gift in a decoration; a tap collects it and starts the cooldown (at most
        // 5 minutes) in which no other shows; then one shows again.
        [Fact]
        public void TappingTheDecorationWithTheGiftCollectsItAndNoneShowsForTheCooldown()
        {
            StartKingdom();
            List<int> opened = new List<int>();
            RGame.addListener<OpenHiddenObject>(e => opened.Add(e.buildingId));
            Player.Run(1f);
            Assert.True(mPanel.hiddenObjectNoti.gameObject.activeSelf);
            // The gift may be of any of the four currencies, so their sum is compared.
            int before = Gems + Bricks + Crystals + Food;

            mStuff.btnTaps[0].onClick.Invoke();
            int taken = Gems + Bricks + Crystals + Food;
            Assert.True(taken > before);
            // The gift was in the castle's decoration, building id 1.
            Assert.Equal(new[] { 1 }, opened);
            Assert.False(mPanel.hiddenObjectNoti.gameObject.activeSelf);
            Assert.False(mData.buildingGroup.HasGift());
            Assert.Equal(0, Player.ErrorCount);

            // A tap during the cooldown gives nothing, and the gift stays hidden.
            Player.Run(1f);
            mStuff.btnTaps[0].onClick.Invoke();
            Assert.Equal(taken, Gems + Bricks + Crystals + Food);
            Assert.False(mPanel.hiddenObjectNoti.gameObject.activeSelf);
            // 300 seconds closed are enough for the cooldown to be over.
            CloseFor(300);
            Player.Run(1f);
            Assert.True(mPanel.hiddenObjectNoti.gameObject.activeSelf);
        }

        // Job 6: each building's button opens its screen.
        [Fact]
        public void BuildingButtonsOpenTheirScreens()
        {
            StartKingdom();
            // Buildings 3 and 4 are the blacksmith and the magic lab, by the order of the views.
            mData.buildingGroup.UnlockBuilding(3); // as the buildings' rewards do
            mData.buildingGroup.UnlockBuilding(4);
            Open(mPanel.GetCastleView(), "mBtnCastle", "mKingsPanel");
            Open(mPanel.GetTavernView(), "mBtnTavern", "mHeroesPanel");
            Open(mPanel.GetMagicLabView(), "mBtnMagicRoom", "mArtifactPanel");
            Open(mPanel.GetBlacksmithView(), "mBtnBlacksmith", "mBlackSmithPanel");
            // The mine's button opens the info popup, bound to the mine's view.
            Open(mPanel.GetMineView(), "mBtnInfo", "mBuildingInfoPopup");
            Assert.Same(mPanel.GetMineView(), mMain.BuildingInfoPopup.BuildingView);
            Assert.Equal(0, Player.ErrorCount);
        }

        // An upgrade is refused while bricks are short, while the next rank's requirements are not met, for a building
        // that is neither unlocked nor for sale, and while another building upgrades.
        [Fact]
        public void UpgradeRefusals()
        {
            StartKingdom();
            BuildingGroup group = mData.buildingGroup;
            mData.currencyGroup.addBrick(49);
            // 49 bricks are one short of the castle's 50, and none are taken.
            Assert.False(group.castleData.Upgrade());
            Assert.Equal(49, Bricks);

            mData.currencyGroup.addBrick(1000);
            // These are tried in order. The castle's upgrade, once started, makes the tavern's
            // refused: 1049 - 50 = 999.
            Assert.False(group.magicLabData.Upgrade()); // needs the castle at rank 2
            Assert.False(group.blacksmithData.Upgrade()); // unlocked by a milestone only
            Assert.True(group.castleData.Upgrade());
            Assert.False(group.tavernData.Upgrade());
            Assert.Equal(999, Bricks);
        }

        // The gem price: 25 gems a started 5 minutes, of at most the 15 minutes a speed-up skips, or of all the time
        // left for an instant finish.
        [Fact]
        public void SpeedUpAndInstantFinishPrices()
        {
            StartKingdom();
            BuildingGroup group = mData.buildingGroup;
            mData.currencyGroup.addBrick(10000);
            mData.currencyGroup.addGem(10000);
            // Castle, tavern, castle, tavern leave the tavern at rank 3, its next rank a 20-minute
            // upgrade.
            foreach (BuildingData building in new BuildingData[] { group.castleData, group.tavernData, group.castleData, group.tavernData })
            {
                Raise(mData, building);
            }

            Assert.True(group.tavernData.Upgrade()); // rank 4: 20 minutes
            // A speed-up covers at most 15 minutes: 3 started 5 minutes, 3 * 25 = 75. The instant
            // finish covers all 20: 4 * 25 = 100.
            Assert.Equal(75, group.tavernData.GetSpeedUpradeCost());
            Assert.Equal(100, group.tavernData.GetInstantFinishCost());
            Assert.True(group.tavernData.SpeedUpgrade(false));
            // After the 15 minutes skipped, 5 are left, one started 5 minutes, 25 gems either way.
            Assert.Equal(25, group.tavernData.GetSpeedUpradeCost());
            Assert.Equal(25, group.tavernData.GetInstantFinishCost());
        }

        // While the mine upgrades its miners stop; when it is done they go on from where they were, mining rank 2's
        // larger loads, and the food miner opens.
        [Fact]
        public void UpgradingTheMinePausesItsMiners()
        {
            StartKingdom();
            mData.currencyGroup.addBrick(150);
            mData.currencyGroup.addGem(25);
            mData.buildingGroup.castleData.Upgrade(); // the mine's rank 2 needs the castle's
            mData.buildingGroup.castleData.InstantFinish();
            UnlockMine();
            // The miners run for 100 seconds before the mine's upgrade stops them.
            CloseFor(100);
            Assert.True(mData.buildingGroup.mineData.Upgrade()); // 10 minutes
            CloseFor(600);
            Assert.Equal(2, mData.buildingGroup.mineData.rank);

            // They go on for 200 seconds after the upgrade, added to the 100 from before it.
            CloseFor(200);
            BuildingMineData mine = mData.buildingGroup.mineData;
            Assert.Equal(8, mine.CollectMinedResource(3));
            Assert.False(mine.CanCollect(4)); // started at rank 2: 4 minutes
        }

        // The mine is unlocked from its info popup for its price (no bricks), built in its 10 seconds while the game
        // is closed.
        private void UnlockMine()
        {
            // The popup opens for the building snapped to, so the mine is snapped to first.
            mPanel.OnSnap(mPanel.buildingViews.IndexOf(mPanel.GetMineView()));
            mPanel.BtnInfo.onClick.Invoke();
            Player.Step(0.1f);
            mMain.BuildingInfoPopup.BtnUprade.onClick.Invoke();
            Assert.True(mData.buildingGroup.mineData.isUpgrading);
            CloseFor(10);
        }

        private int Gems { get { return mData.currencyGroup.GetNumberValue(CurrencyId.GEM); } }
        private int Bricks { get { return mData.currencyGroup.GetNumberValue(CurrencyId.BRICK); } }
        private int Crystals { get { return mData.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL); } }
        private int Food { get { return mData.currencyGroup.GetNumberValue(CurrencyId.FOOD); } }

        // The player scrolls to the building and presses its button: the screen is on top.
        private void Open(BuildingView pBuilding, string pButton, string pScreen)
        {
            mPanel.OnSnap(mPanel.buildingViews.IndexOf(pBuilding));
            Press(mPanel, pButton);
            Player.Step(0.1f);
            Assert.Same(Field<object>(mMain, pScreen), mMain.topPanel);
            // Back to the building panel, so the next building starts from it.
            mMain.btnBlackLayer.onClick.Invoke(); // back
        }

        // A press on a button of the prefab (a serialized field; of an array, the one at pIndex).
        private static void Press(Component pOwner, string pField, int pIndex = 0)
        {
            object button = Field<object>(pOwner, pField);
            ((Button)(button is Array ? ((Array)button).GetValue(pIndex) : button)).onClick.Invoke();
        }

        // The game is closed for pSeconds: the saved timers' end times come that much nearer (as the clock would
        // move on), then the game starts again with the kingdom.
        private void CloseFor(long pSeconds)
        {
            // Quit writes the save that is then edited.
            Player.Quit();
            string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            JObject save = JObject.Parse(File.ReadAllText(file));
            foreach (JProperty value in save.Properties())
            {
                long seconds;
                // Only string values of ten digits (above 10^9, below 10^10) are taken as end
                // times in seconds and moved back; every other entry is left as it is. 1000000600
                // closed for 600 becomes 1000000000.
                if (value.Value.Type == JTokenType.String && long.TryParse((string)value.Value, out seconds) && seconds > 1000000000L && seconds < 10000000000L)
                {
                    value.Value = (seconds - pSeconds).ToString();
                }
            }
            File.WriteAllText(file, save.ToString());
            NewRun();
            StartKingdom();
        }

        // The scene: the main panel with the building panel, whose views are the six buildings (by id), the castle
        // with a decoration that can hide a gift, the HUD; then the start's Init/Ready chain and the HUD's way home.
        private void StartKingdom()
        {
            mData = StartGame();
            // The callback runs for each root built, and only the main panel is finished.
            mMain = BuildScene(DEPTH, sPanels, root =>
            {
                if (root is MainPanel main)
                {
                    FinishKingdom(main);
                }
            });
            mPanel = mMain.buildingPanel;
            Player.Step(0.1f);
            // The start opens a battle, so the HUD's menu button has to bring the kingdom up.
            UIControlHUD.instance.BtnMenu.onClick.Invoke(); // home, from the battle the start opens
            Player.Step(0.1f);
            Assert.Same(mPanel, mMain.topPanel);
        }

        // The building panel's views are the six buildings (by id), the castle with a decoration that can hide a gift.
        private void FinishKingdom(MainPanel pMain)
        {
            BuildingPanel panel = pMain.buildingPanel;
            // In id order, so a view's index in buildingViews is its building id.
            Type[] views = { typeof(RooftopView), typeof(CastleView), typeof(TavernView), typeof(BlacksmithView), typeof(MagicLabView), typeof(MineView) };
            // The prefab's single view is removed before the six are built.
            UnityEngine.Object.Destroy(panel.buildingViews[0].gameObject);
            panel.buildingViews = new List<BuildingView>();
            foreach (Type view in views)
            {
                BuildingView building = (BuildingView)Build(view, panel.transform, DEPTH);
                building.upgradesHighlight = new List<BuildingView.UpgradeHighlight>();
                building.highlighPoints = new List<BuildingView.HighLight>();
                panel.buildingViews.Add(building);
            }
            // the castle's flag: a Spine model with a tap area
            mStuff = New<BuildingStuffView>(panel.buildingViews[1].transform);
            mStuff.gameObject.AddComponent<SkeletonGraphic>();
            New<Button>(mStuff.transform);
            mStuff.animIdleNames = new[] { "idle" };
            mStuff.animIdleChances = new[] { 100f };
            mStuff.animTap = "tap";
            mStuff.animReady = "ready";
            mStuff.toRank = 5;
            Complete(pMain);
        }

        // What the prefabs hold beyond the references the generic build fills: a Spine model's skeleton, a scroll
        // view's content and viewport, a tab's group, a miner for each of the mine's three resources, a hero's three
        // gear slots.
        private static void Complete(MainPanel pMain)
        {
            AddSkeletons(pMain);
            AddScrollContents(pMain);
            foreach (MonoBehaviour behaviour in pMain.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Toggle tab = behaviour as Toggle;
                // A tab without a group gets one of its own.
                if (tab != null && tab.group == null)
                {
                    tab.group = New<ToggleGroup>(tab.transform);
                }
                Type type = behaviour.GetType();
                // Only the mine view and the tavern hero item get their component arrays filled.
                if (type != typeof(MineView) && type != typeof(TavernHeroItem))
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType.IsArray && typeof(Component).IsAssignableFrom(field.FieldType.GetElementType()))
                    {
                        Type item = field.FieldType.GetElementType();
                        Array slots = Array.CreateInstance(item, 3);
                        for (int i = 0; i < slots.Length; i++)
                        {
                            // Game types are built to depth 3; engine types are bare objects.
                            slots.SetValue(item.Assembly == typeof(GameData).Assembly ? Build(item, behaviour.transform, 3) : New(item, behaviour.transform), i);
                        }
                        field.SetValue(behaviour, slots);
                    }
                }
            }
        }

        // A game component built as GameTest.Build does, under pParent.
        private static Component Build(Type pType, Transform pParent, int pDepth)
        {
            Component built = Build(pType, pDepth);
            built.transform.SetParent(pParent, false);
            built.gameObject.SetActive(true);
            return built;
        }

        private static T New<T>(Transform pParent) where T : Component
        {
            return (T)New(typeof(T), pParent);
        }

        private static Component New(Type pType, Transform pParent)
        {
            GameObject item = new GameObject(pType.Name, typeof(RectTransform));
            item.transform.SetParent(pParent, false);
            if (typeof(Selectable).IsAssignableFrom(pType))
            {
                // A Selectable gets an Image to serve as its graphic.
                item.AddComponent<Image>();
            }
            // The RectTransform comes with the object, so it is returned rather than added a
            // second time.
            return pType == typeof(RectTransform) ? item.transform : item.AddComponent(pType);
        }
    }
}
