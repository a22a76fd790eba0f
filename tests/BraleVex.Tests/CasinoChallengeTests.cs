using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BraleVex.UI;
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Components;
using Xunit;

namespace BraleVex.Tests
{
    // The casino, the daily check-in, the challenges (achievements, daily quests, milestones) and the features the
    // milestones unlock, on the game as the start builds it, entered by the buttons the player presses.
    public class CasinoChallengeTests : GameTest
    {
        /// <summary>
        /// One depth for every build in this class, so the roulettes, wheels and challenge row
        /// added by hand are built the same way as the scene around them.
        /// </summary>
        private const int DEPTH = 6;

        [Fact]
        public void RollPaysGemsAndSpinsTheOpenRoulette()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mCasinoPanel", "mRatiosPopupPrefab");
            Player.Step(0.1f);
            data.UnlockFeature(IDs.FEATURE_CASINO);
            data.currencyGroup.addGem(80);

            CasinoPanel casino = OpenCasino(main);
            Field<BuyButtonTMP>(casino, "mBtnRoll").onClick.Invoke();
            // Five seconds don't stop the wheel: with no Spine events it keeps turning, so the
            // second press below still meets a turning wheel.
            Player.Run(5f);

            // one roulette open: 50 gems, one spin; the first wheel turns (and turns on, see the rules test below), and a second
            // press while it does pays nothing
            Assert.Equal(30, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(1, data.casinoGroup.UsageCount);
            Assert.Equal(new[] { true, false, false, false }, Roulettes(casino).Select(r => r.isRolling));
            // onClick.Invoke calls the listeners whatever state the button is in, so the unchanged
            // gems below show that the panel itself refuses a roll while a wheel turns.
            Assert.False(Field<BuyButtonTMP>(casino, "mBtnRoll").enabledExt);
            Field<BuyButtonTMP>(casino, "mBtnRoll").onClick.Invoke();
            Assert.Equal(30, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(1, data.casinoGroup.UsageCount);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void ACasinoClosedMidSpinRollsAgainWhenReopened()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mCasinoPanel", "mRatiosPopupPrefab");
            Player.Step(0.1f);
            data.UnlockFeature(IDs.FEATURE_CASINO);
            data.currencyGroup.addGem(100);
            CasinoPanel casino = OpenCasino(main);
            Field<BuyButtonTMP>(casino, "mBtnRoll").onClick.Invoke();
            Player.Run(1f);

            // the panels closed while the wheel turns (as a tutorial starting closes them), then the casino opened again:
            // the wheel stands still and the next roll paid turns it
            main.PopAllPanel();
            Player.Run(1f);
            Field<ExtButton>(UIControlHUD.instance, "mBtnFreeSpinNotification").onClick.Invoke();
            Player.Run(1f);
            Assert.Same(casino, main.topPanel);
            Assert.DoesNotContain(Roulettes(casino), r => r.isRolling);
            Field<BuyButtonTMP>(casino, "mBtnRoll").onClick.Invoke();
            Player.Run(1f);
            // Both rolls cost 50: 100 - 50 - 50 = 0. Closing the panel mid-spin didn't refund the
            // first roll, and the second cost the full price again.
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(new[] { true, false, false, false }, Roulettes(casino).Select(r => r.isRolling));
            Assert.Equal(0, Player.ErrorCount);
        }

        // The wheel stops where the Spine events c1..c8 of its animation leave it; the stand-in has no Spine data, so
        // no event comes and the reward is never handed out. Underneath: the refusals, the price, the draw by ratio and
        // the odds the detail popup shows.
        [Fact]
        public void CasinoPricesEachOpenRouletteDrawsByRatioAndShowsTheOdds()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mCasinoPanel", "mRatiosPopupPrefab");
            Player.Step(0.1f);
            CasinoGroup casinoGroup = data.casinoGroup;

            // locked, the casino doesn't open; open, a roll the gems don't cover does nothing
            Field<ExtButton>(UIControlHUD.instance, "mBtnFreeSpinNotification").onClick.Invoke();
            Assert.Null(main.topPanel);
            data.UnlockFeature(IDs.FEATURE_CASINO);
            // One gem short of the 50 a single roulette costs.
            data.currencyGroup.addGem(49);
            CasinoPanel casino = OpenCasino(main);
            Field<BuyButtonTMP>(casino, "mBtnRoll").onClick.Invoke();
            Assert.Equal(49, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(0, casinoGroup.UsageCount);
            Assert.DoesNotContain(Roulettes(casino), r => r.isRolling);

            // 50 gems for the first roulette, 25 more for each next one; a ticket a roulette makes the roll free
            Assert.Equal(50, casinoGroup.GetRollingCost());
            casinoGroup.SetNumberOfRoulette(3);
            // Three roulettes cost 50, 75 and 100, so 225 in total.
            Assert.Equal(50 + 75 + 100, casinoGroup.GetRollingCost());
            casinoGroup.AddCasinoTicket(3);
            Assert.Equal(0, casinoGroup.GetRollingCost());

            // the draw the roll makes (RouletteController.Roll → CasinoGroup.RandomReward): each reward by its ratio
            List<CasinoRewardDefinition> round = casinoGroup.GetRewards(1);
            int[] drawn = new int[round.Count];
            // 20000 draws keep the spread small: for a 20% reward the standard deviation of the
            // share is about 0.0028, so the 0.015 margin is roughly five of them.
            for (int i = 0; i < 20000; i++)
            {
                drawn[casinoGroup.RandomReward(round)]++;
            }
            // The ratios are weights that need not sum to 1, so each expected share is its ratio
            // over the round's total.
            float total = round.Sum(r => r.ratio);
            for (int i = 0; i < round.Count; i++)
            {
                Assert.InRange(drawn[i] / 20000f, round[i].ratio / total - 0.015f, round[i].ratio / total + 0.015f);
            }

            // the detail button shows each round's odds in percent
            Field<Button>(casino, "mBtnDetail").onClick.Invoke();
            Player.Step(0.1f);
            CasinoRatioDetailPopup popup = Assert.IsType<CasinoRatioDetailPopup>(casino.topPanel);
            RouletteRatiosUIGroup[] rounds = popup.GetComponentsInChildren<RouletteRatiosUIGroup>();
            // Four rounds because OpenCasino grew the popup's round groups to four.
            Assert.Equal(new[] { "ROUND 1", "ROUND 2", "ROUND 3", "ROUND 4" }, rounds.Select(g => Field<TextMeshProUGUI>(g, "mTxtGroup").text));
            IEnumerable<string> firstRound = rounds[0].GetComponentsInChildren<RouletteRewardRatio>().Select(r => Field<TextMeshProUGUI>(r, "mTxtRatio").text);
            // The first round's eight shares add up to 20+20+15+15+10+10+6+4 = 100.
            Assert.Equal(new[] { "5(20%)", "30(20%)", "20(15%)", "30(15%)", "1(10%)", "2(10%)", "1(6%)", "1(4%)" }, firstRound);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void CheckinClaimGivesTodaysReward()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mDailyCheckinPanel", "mRewardsPopup");
            DailyCheckinPanel panel = main.DailyCheckinPanel;
            Grow(panel, "mWeekDaysCard", 6); // the prefab's seven day cards (six in the week row)
            Player.Step(0.1f);

            // unlocked (a milestone's reward), the first day starts and its panel shows
            data.UnlockFeature(IDs.FEATURE_DAILY_GIFT);
            // Unlocking alone brings the panel up once a step has run; no button is pressed.
            Player.Step(0.1f);
            Assert.Same(panel, main.topPanel);
            Field<ExtButton>(panel, "mBtnClaim").onClick.Invoke();
            Player.Step(0.1f);

            // day 1 of the first week: 50 bricks
            Assert.Equal(50, data.currencyGroup.GetNumberValue(CurrencyId.BRICK));
            Assert.True(data.checkinGroup.ClaimedRewardToday);
            Assert.IsType<RewardsPopup>(main.topPanel);
            // After the claim, the claim button is hidden rather than disabled.
            Assert.False(Field<ExtButton>(panel, "mBtnClaim").gameObject.activeSelf);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void CheckinIsClaimedOnceADayAndTheDayTimerStartsTheNext()
        {
            GameData data = StartGame();
            Player.Step(0.1f);
            List<int> days = new List<int>();
            RGame.addListener<StartNewDayEvent>(e => days.Add(e.dailyCheckinCount));
            data.UnlockFeature(IDs.FEATURE_DAILY_GIFT);
            // Three roulettes before the day turns, so the reset to one at the next day shows.
            data.casinoGroup.SetNumberOfRoulette(3);
            Assert.NotNull(data.checkinGroup.ClaimTodayReward());

            // a second claim the same day gives nothing
            Assert.Null(data.checkinGroup.ClaimTodayReward());
            Assert.Equal(50, data.currencyGroup.GetNumberValue(CurrencyId.BRICK));

            // a day later (the day timer runs out): day 2, its reward claimable (20 gems), the casino back to one roulette
            data.checkinGroup.dailyTimerTask.passSeconds(CheckinGroup.secondsOfDay);
            Player.Step(0.1f);
            Assert.Equal(new[] { 1, 2 }, days);
            // The timer restarted with the new day; the two seconds of slack cover the step taken
            // since then.
            Assert.InRange(data.checkinGroup.GetRemainSecondsOfDay(), CheckinGroup.secondsOfDay - 2, CheckinGroup.secondsOfDay);
            Assert.Equal(1, data.casinoGroup.NumberOfRoulettes);
            Assert.NotNull(data.checkinGroup.ClaimTodayReward());
            // No gems were held before, so this is day 2's reward alone.
            Assert.Equal(20, data.currencyGroup.GetNumberValue(CurrencyId.GEM));

            // claimed every day: the first week (circle 0), then the weekly circle (1), which starts again on day 15
            for (int day = 3; day <= 15; day++)
            {
                data.checkinGroup.dailyTimerTask.passSeconds(CheckinGroup.secondsOfDay);
                Player.Step(0.1f);
                Assert.NotNull(data.checkinGroup.ClaimTodayReward());
            }
            CheckinRewardDefinition claimed = data.checkinGroup.GetTodayCheckinRewardData().baseData;
            Assert.Equal(new[] { 1, 1 }, new[] { claimed.circle, claimed.day });
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void AchievementClaimGivesItsRewardAndSetsTheNextTarget()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mChallengePanel", "mRewardsPopup");
            PrepareChallenges(main.ChallengePanel);
            Player.Step(0.1f);
            int claimable = 0;
            RGame.addListener<HasClaimableChallengeEvent>(e => claimable++);

            // "go home" once (prestige): the achievement counting it reaches its first target
            RGame.raiseEvent(new GoHomeEvent());
            Field<ExtButton>(UIControlHUD.instance, "mBtnObjectivePanel").onClick.Invoke();
            Player.Step(0.1f);
            Assert.Same(main.ChallengePanel, main.topPanel);
            AchievementData achievement = data.challengeGroup.GetAchievement(2);
            ExtButton claim = Field<ExtButton>(Row(main.ChallengePanel, 2), "mBtnClaim");
            Assert.True(claim.enabledExt);
            claim.onClick.Invoke();
            Player.Step(0.1f);

            Assert.Equal(100, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
            // The first target was 1; claiming it moves the achievement to 2, with one go home
            // counted so far.
            Assert.Equal(2, achievement.CurrentTarget);
            Assert.Equal("1/2", achievement.GetCurrentProgressText());
            Assert.False(claim.enabledExt);

            // going home again reaches the next target, and the HUD is told again
            RGame.raiseEvent(new GoHomeEvent());
            Assert.True(achievement.CanClaim());
            // Counted once for each target reached: after the first go home and again after the
            // second.
            Assert.Equal(2, claimable);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void DailyQuestClaimGivesItsReward()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mChallengePanel", "mRewardsPopup");
            ChallengePanel panel = main.ChallengePanel;
            PrepareChallenges(panel);
            Player.Step(0.1f);
            data.UnlockFeature(IDs.FEATURE_DAILY_QUEST);

            // the courier's or the king's ultimate's quest (one at least is drawn): its count reached by the events it counts
            List<QuestData> quests = data.challengeGroup.GetActivatedQuests();
            // The quest's place in this list is its row's index in the daily tab, which is what
            // Row looks up.
            int index = quests.FindIndex(IsCourierOrUltimateQuest);
            QuestData quest = quests[index];
            for (int i = 0; i < quest.currentNeed; i++)
            {
                RaiseCountedEvent(quest.baseData.countType);
            }
            Field<ExtButton>(UIControlHUD.instance, "mBtnObjectivePanel").onClick.Invoke();
            Field<Tab>(panel, "mTabDailyQuest").isOn = true;
            Player.Step(0.1f);
            Field<ExtButton>(Row(panel, index), "mBtnClaim").onClick.Invoke();
            Player.Step(0.1f);

            // the reward grows with the difficulty drawn: x1, x2, x3
            int reward = quest.baseData.rewardAmount * ((int)quest.currentDiff + 1);
            Assert.Equal(reward, data.currencyGroup.GetNumberValue(quest.baseData.rewardId));
            Assert.True(quest.finished);
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void QuestCountsOnlyItsEventsIsClaimedOnceAndIsDrawnAgainEachDay()
        {
            GameData data = StartGame();
            List<QuestData> completed = new List<QuestData>();
            int claimable = 0;
            RGame.addListener<QuestCompletedEvent>(e => completed.Add(e.data));
            RGame.addListener<HasClaimableChallengeEvent>(e => claimable++);
            data.UnlockFeature(IDs.FEATURE_DAILY_QUEST);

            // six quests a day: two easy, two normal, two hard
            List<QuestData> quests = data.challengeGroup.GetActivatedQuests();
            Assert.Equal(new[] { 2, 2, 2 }, new[] { QuestData.Difficulty.Easy, QuestData.Difficulty.Normal, QuestData.Difficulty.Hard }.Select(d => quests.Count(q => q.currentDiff == d)));

            // it counts its own events only (not the heroes' ultimates, say)
            QuestData quest = quests.First(IsCourierOrUltimateQuest);
            RaiseCountedEvent(IDs.COUNT_HERO_ULTIMATE);
            Assert.Equal(0, quest.currentCount);
            // Starting from 1 leaves the count one short of its need, so neither the claim nor the
            // HUD event has come yet.
            for (int i = 1; i < quest.currentNeed; i++)
            {
                RaiseCountedEvent(quest.baseData.countType);
            }
            Assert.False(quest.CanClaim());
            Assert.Equal(0, claimable);
            RaiseCountedEvent(quest.baseData.countType);
            Assert.True(quest.CanClaim());
            Assert.Equal(1, claimable);

            Assert.NotNull(quest.Claim());
            // A claimed quest gives nothing the second time.
            Assert.Null(quest.Claim());
            Assert.Equal(new[] { quest }, completed);

            // changing a quest is switched off in this version: the quests stay as drawn
            Assert.False(data.challengeGroup.CanChangeQuest());
            data.challengeGroup.ChangeQuest(quests[0]);
            Assert.Equal(quests, data.challengeGroup.GetActivatedQuests());
            Assert.Equal(0, data.challengeGroup.changeQuestCount);

            // a new day draws six quests afresh, counting from zero and telling again when one is done; the save keeps those six only
            RGame.raiseEvent(new StartNewDayEvent(2, false));
            Assert.Equal(6, data.challengeGroup.GetActivatedQuests().Count);
            Assert.All(data.challengeGroup.GetActivatedQuests(), q => Assert.Equal(0, q.currentCount));
            Assert.DoesNotContain(data.challengeGroup.GetActivatedQuests(), q => q.finished);
            List<QuestData> nextDay = data.challengeGroup.GetActivatedQuests();
            // The day's fresh draw may or may not contain the same quest; if it doesn't, any quest
            // these events can finish is taken instead.
            quest = nextDay.Contains(quest) ? quest : nextDay.First(IsCourierOrUltimateQuest);
            for (int i = 0; i < quest.currentNeed; i++)
            {
                RaiseCountedEvent(quest.baseData.countType);
            }
            Assert.True(quest.CanClaim());
            Assert.Equal(2, claimable);
            // The restarted game reads the save, so it holds the six quests of the second day
            // only.
            data = Restart();
            Assert.Equal(6, data.challengeGroup.GetActivatedQuests().Count);
        }

        [Fact]
        public void MilestoneClaimedInItsPopupUnlocksTheShop()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene("mMileStonePopup", "mRewardsPopup");
            Player.Step(0.1f);
            List<int> unlocked = new List<int>();
            RGame.addListener<FeatureUnlockedEvent>(e => unlocked.Add(e.feature));

            // stage 5 reached: the popup shows the milestones of stages 3 and 5 (stage 2's, unseen, is claimed at once)
            data.gamePlayGroup.OnNormalStageReached(5);
            Player.Step(0.1f);
            MilestonePopup popup = main.MileStonePopup;
            Assert.Same(popup, main.topPanel);
            // The popup works through the milestones in stage order: 3 first, then 5 after the
            // first claim.
            Assert.Equal("3", Field<TextMeshProUGUI>(popup, "mTxtStage").text);
            Field<Button>(popup, "mBtnClaim").onClick.Invoke();
            Assert.Equal("5", Field<TextMeshProUGUI>(popup, "mTxtStage").text);
            Field<Button>(popup, "mBtnClaim").onClick.Invoke();
            // Half a second for the last claim's popup to give way to what follows.
            Player.Step(0.5f);

            Assert.True(data.shopItemGroup.Unlocked);
            // Of the milestones at stages 2, 3 and 5, only one unlocks a feature: the shop.
            Assert.Equal(new[] { IDs.FEATURE_SHOP }, unlocked);
            Assert.NotSame(popup, main.topPanel);
            Assert.All(data.challengeGroup.GetMilestones().Take(3), m => Assert.True(m.finished));
            Assert.Equal(0, Player.ErrorCount);
        }

        [Fact]
        public void MilestoneRewardsUnlockTheirFeatures()
        {
            GameData data = StartGame();
            List<int> unlocked = new List<int>();
            RGame.addListener<FeatureUnlockedEvent>(e => unlocked.Add(e.feature));

            // Stage 40 makes every milestone that unlocks a feature breakable.
            data.gamePlayGroup.OnNormalStageReached(40);
            foreach (MilestoneData milestone in data.challengeGroup.GetBreakableMilestones())
            {
                milestone.Claim();
            }

            // Sorted, because claim order need not follow feature ids; a feature unlocked twice
            // would appear twice and fail the match.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, unlocked.OrderBy(f => f));
            Assert.True(data.shopItemGroup.Unlocked);
            Assert.True(data.casinoGroup.Unlocked);
            Assert.True(data.gamePlayGroup.prestigeUnlocked);
            Assert.True(data.petsGroup.unlocked);
            Assert.True(data.arenaGroup.IsModeUnlocked((int)ARENA_MODE.DUNGEON));
            // the check-in starts its first day, the daily quests are drawn
            Assert.True(data.checkinGroup.Unlocked);
            Assert.Equal(1, data.checkinGroup.DailyCheckinCount);
            Assert.True(data.challengeGroup.UnlockedDailyQuest);
            Assert.Equal(6, data.challengeGroup.GetActivatedQuests().Count);
        }

        // Quests whose events no achievement counts.
        private static bool IsCourierOrUltimateQuest(QuestData pQuest)
        {
            return pQuest.baseData.countType == IDs.COUNT_CHICKEN_CATCHED || pQuest.baseData.countType == IDs.COUNT_KING_ULTIMATE;
        }

        private static void RaiseCountedEvent(int pCountType)
        {
            // Any other count type raises nothing, so only quests counting these three events can
            // be driven to their target here.
            switch (pCountType)
            {
                case IDs.COUNT_CHICKEN_CATCHED:
                    RGame.raiseEvent(new CourierCatchedEvent());
                    break;
                case IDs.COUNT_KING_ULTIMATE:
                    RGame.raiseEvent(new UseSpecialAttackEvent());
                    break;
                case IDs.COUNT_HERO_ULTIMATE:
                    RGame.raiseEvent(new CharacterUseSkillEvent());
                    break;
            }
        }

        // The scene the start finds (GameTest.BuildScene) with the panels named, and a camera.
        private static MainPanel BuildScene(params string[] pPanels)
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            return BuildScene(DEPTH, pPanels);
        }

        // As the casino's prefab holds them: four roulettes, each following its wheel (a prefab with the roulette
        // controller), and four rounds in the odds popup. Then the HUD's free-spin button opens the casino.
        private static CasinoPanel OpenCasino(MainPanel pMain)
        {
            CasinoPanel casino = pMain.CasinoPanel;
            RouletteFollower[] followers = new RouletteFollower[4];
            for (int i = 0; i < followers.Length; i++)
            {
                followers[i] = Build<RouletteFollower>(DEPTH);
                followers[i].transform.SetParent(casino.transform, false);
                followers[i].gameObject.SetActive(true);
                // The follower's prefab field is declared on UIFollower, and reflection through
                // the derived type doesn't find a base class's private field, hence the explicit
                // type.
                Set(followers[i], typeof(UIFollower), "mNonUIFollowerPrefab", Build<RouletteController>(DEPTH).gameObject);
            }
            Set(casino, typeof(CasinoPanel), "mRoulleteAttachers", followers);
            Grow(Field<CasinoRatioDetailPopup>(casino, "mRatiosPopupPrefab"), "mRouletteGroups", 4);
            Field<ExtButton>(UIControlHUD.instance, "mBtnFreeSpinNotification").onClick.Invoke();
            Player.Step(0.1f);
            Assert.Same(casino, pMain.topPanel);
            return casino;
        }

        private static IEnumerable<RouletteController> Roulettes(CasinoPanel pCasino)
        {
            // Each follower's controller, in follower order, so index 0 is the first wheel.
            return Field<RouletteFollower[]>(pCasino, "mRoulleteAttachers").Select(f => Field<RouletteController>(f, "rouletteController"));
        }

        // The prefab's list: a scroll rect whose content holds the row the list copies (260 high, as the panel scrolls
        // by), in a view that shows every row of a tab.
        private static void PrepareChallenges(ChallengePanel pPanel)
        {
            OptimizedVerticalScrollView view = Field<OptimizedVerticalScrollView>(pPanel, "mScrollView");
            ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.viewport = (RectTransform)view.transform;
            // 4000 high holds about fifteen rows of 260 (4000 / 260 ≈ 15.4), so every row of a tab
            // is laid out and can be found by Row.
            scroll.viewport.sizeDelta = new Vector2(1000, 4000);
            scroll.content = NewChild(view.transform, "Content");
            ChallengeInfo row = Build<ChallengeInfo>(DEPTH);
            row.transform.SetParent(scroll.content, false);
            ((RectTransform)row.transform).sizeDelta = new Vector2(1000, 260);
            row.gameObject.SetActive(true);
        }

        private static ChallengeInfo Row(ChallengePanel pPanel, int pIndex)
        {
            // Single fails if the row for pIndex is missing or appears twice among the laid-out
            // items.
            return Field<OptimizedVerticalScrollView>(pPanel, "mScrollView").GetListItem().Cast<ChallengeInfo>().Single(r => r.GetIndex() == pIndex);
        }

        /// <summary>
        /// pField must be declared on pType itself; otherwise GetField returns null and SetValue
        /// throws.
        /// </summary>
        private static void Set(object pOwner, Type pType, string pField, object pValue)
        {
            pType.GetField(pField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(pOwner, pValue);
        }
    }
}
