/*
 * Drives the blacksmith and magic-room panels through button presses, then checks currencies, gear
 * stock, elements and artifact bonuses against the game data. Each panel test opens its scene
 * through OpenBlacksmith or OpenMagicRoom. These build the named panels and run one step of the
 * start chain, add the children the prefabs lack, unlock or raise the building, show the panel and
 * step once more. They then store Player.ErrorCount in mErrors, so each test's last check counts
 * only the errors its own presses add. The non-UI tests call the data groups directly, with no
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using BraleVex.UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Components;
using Xunit;

namespace BraleVex.Tests
{
    // The blacksmith (break gear into elements, craft gear from elements) and the magic room (buy an artifact
    // slot, roll an artifact, re-roll it) as the player uses them from their panels.
    public class BlacksmithArtifactTests : GameTest
    {
        private const int DEPTH = 6;
        /// <summary>
        /// Currency ids for GetNumberValue and GetValue; the ATT_ ids below are attribute ids read
        /// back through GetAttributeValue and the artifact bonus getters.
        /// </summary>
        private const int CRYSTAL = 3;
        private const int HOLY_DROP = 2;
        private const int ATT_ATTACK = 98;
        private const int ATT_HP = 99;
        private const int ATT_GOLD = 100;

        // The errors of the scene's other parts once it is open: a job adds none.
        private int mErrors;

        [Fact]
        public void BreakingGearPaysCrystalsAndGivesItsElements()
        {
            GameData data = StartGame();
            EquipmentData staff = data.equipmentGroup.GetEquipment(0);
            // Three pieces go into the staff's stock under key 2; breaking two of them leaves
            // GetStockNumber(2) at 1.
            staff.Add(2, 3);
            data.currencyGroup.addCrystal(100);
            BlacksmithPanel panel = OpenBlacksmith(data);

            panel.TabBreak.isOn = true;
            // the blacksmith of rank 1 has two slots: the third piece chosen stays out
            MaterialGearSlot gear = panel.GetMaterialGearSlot(0);
            // Each press picks one more piece. The third press finds both slots of rank 1 taken,
            // so only two pieces reach the break.
            Press(gear.BtnSelect);
            Press(gear.BtnSelect);
            Press(gear.BtnSelect);
            Press(panel.BtnBreak);

            // Two pieces at 20 crystals each: 100 − 40 = 60 left.
            Assert.Equal(100 - 2 * 20, data.currencyGroup.GetNumberValue(CRYSTAL));
            Assert.Equal(1, staff.GetStockNumber(2));
            // Each broken piece adds one element under the same key, so two pieces give 2.
            Assert.Equal(2, data.buildingGroup.blacksmithData.GetElementQuantity(2));
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void CraftingFromElementsPaysCrystalsAndShowsTheNewGear()
        {
            GameData data = StartGame();
            BuildingBlacksmithData blacksmith = data.buildingGroup.blacksmithData;
            // One element under key 1 and 30 crystals: enough for exactly one craft of that
            // element.
            blacksmith.AddElement(1, 1);
            data.currencyGroup.addCrystal(30);
            BlacksmithPanel panel = OpenBlacksmith(data);

            // one uncommon element is worth an uncommon gear and no more
            MaterialElementSlot uncommon = panel.GetMaterialElementSlots().First(s => s.gameObject.activeSelf && s.rarity == 1);
            Press(uncommon.BtnSelect);
            Press(panel.BtnCraft);

            // The craft costs 10 crystals, 30 − 10 = 20, and the element is used up.
            Assert.Equal(30 - 10, data.currencyGroup.GetNumberValue(CRYSTAL));
            Assert.Equal(0, blacksmith.GetElementQuantity(1));
            BlacksmithCraftResultPopup popup = Assert.IsType<BlacksmithCraftResultPopup>(panel.topPanel);
            // The crafted gear is the single equipment of type 0 holding one piece under key 1;
            // the popup must show its base name.
            EquipmentData crafted = data.equipmentGroup.GetEquipments(0).Single(e => e.GetStockNumber(1) == 1);
            Assert.Equal(crafted.baseData.Name, popup.mTxtName.text);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void BuyingAnArtifactSlotPaysGemsAndOpensTheNextOne()
        {
            GameData data = StartGame();
            ArtifactPanel panel = OpenMagicRoom(data, 2);
            data.currencyGroup.addGem(50);
            // At magic-lab rank 2 exactly one displayed slot is for sale; it is the one pressed.
            ArtifactSlotDisplay buyable = Slots(panel).Single(s => s.buyableSlot);

            Press(buyable.BtnBuySlot);

            // The 50 gems added match the first slot's price, so the purchase empties the balance.
            Assert.Equal(0, data.currencyGroup.GetNumberValue(1));
            Assert.Equal(3, data.artifactGroup.GetNormalArtifacts().Count);
            // The bought display now holds the newest normal slot's data, and a fresh buyable
            // display with no data appears after it.
            Assert.Same(data.artifactGroup.GetLastSlot(false), buyable.data);
            ArtifactSlotDisplay next = Slots(panel).Single(s => s.buyableSlot && s.data == null);
            Assert.Equal("60", ((BuyButtonTMP)next.BtnBuySlot).txtPrice.text);
            // The next slot costs 60, but with 0 gems its button stays off.
            Assert.False(next.BtnBuySlot.interactable);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void RollingAnArtifactPaysHolyDropsAndAddsItsBonus()
        {
            GameData data = StartGame();
            ArtifactPanel panel = OpenMagicRoom(data, 1);
            // A first roll costs 100 holy drops (see RollIsRefusedWithoutEnoughHolyDrops), so 150
            // leaves 50.
            data.currencyGroup.addHoly(new ralderix.BigNumberAlpha(150));
            ArtifactSlotDisplay first = Slots(panel).First(s => s.data != null && s.data.getId() == 0);

            Press(first.BtnRoll);
            Player.Run(1f);

            Assert.Same(panel.BuyArtifactPopup, panel.topPanel);
            Assert.Equal(50, data.currencyGroup.GetValue(HOLY_DROP).ToInt());
            // the first roll of the first artifact gives attack
            float attack = first.data.GetAttributeValue(ATT_ATTACK, true);
            Assert.True(attack > 0);
            // The rolled attack value reaches the heroes' artifact bonus unchanged.
            Assert.Equal(attack, data.artifactGroup.getHeroArtifactBonus().getAttribute(ATT_ATTACK));

            // back in the panel the next artifact is the one to roll, and the statistics tab lists the bonus
            Press(panel.BuyArtifactPopup.btnBack);
            Assert.True(Slots(panel).Single(s => s.data != null && s.data.getId() == 1).BtnRoll.gameObject.activeSelf);
            Assert.False(first.BtnRoll.gameObject.activeSelf);

            // the second gives gold, to the bounty of enemies and bosses alike
            data.currencyGroup.addHoly(new ralderix.BigNumberAlpha(1000));
            ArtifactSlotDisplay second = Slots(panel).Single(s => s.data != null && s.data.getId() == 1);
            Press(second.BtnRoll);
            Player.Run(1f);
            Press(panel.BuyArtifactPopup.btnBack);
            float gold = second.data.GetAttributeValue(ATT_GOLD, true);
            Assert.True(gold > 0);
            // Its gold attribute feeds both the normal-enemy and the boss bonus with the same
            // value.
            Assert.Equal(gold, data.artifactGroup.getNormalEnemyArtifactBonus().getAttribute(ATT_GOLD));
            Assert.Equal(gold, data.artifactGroup.getEnemyBossArtifactBonus().getAttribute(ATT_GOLD));
            // The statistics tab is switched on and given a step to lay out its lines before they
            // are read.
            Field<Toggle>(panel, "mBtnTabTotal").isOn = true;
            Player.Step(0.1f);
            Assert.Contains(panel.GetComponentsInChildren<AttributeStatDisplay>(), l => l.text.text.EndsWith(ralderix.Utils.formatUnit(attack, 3) + " Attack %"));
            Assert.Equal(mErrors, Player.ErrorCount);

            // After Restart the reloaded save still holds the first artifact's attack, so the roll
            // was persisted.
            data = Restart();
            Assert.Equal(attack, data.artifactGroup.GetNormalArtifacts()[0].GetAttributeValue(ATT_ATTACK, true));
        }

        [Fact]
        public void RerollingKeepsTheResultThePlayerChooses()
        {
            GameData data = StartGame();
            ArtifactPanel panel = OpenMagicRoom(data, 1);
            data.currencyGroup.addHoly(new ralderix.BigNumberAlpha(1000));
            ArtifactSlotDisplay first = Slots(panel).First(s => s.data != null && s.data.getId() == 0);
            ArtifactData artifact = first.data;
            // The first roll is applied straight on the data, so the info board's re-roll is the
            // next paid action.
            artifact.ApplyRollResult(artifact.Roll());
            // The balance and the roll cost are both read before the re-roll, so that the payment
            // can be checked exactly afterwards.
            ralderix.BigNumberAlpha holyDrops = new ralderix.BigNumberAlpha(data.currencyGroup.GetValue(HOLY_DROP));
            float cost = artifact.GetRollCost();

            // the first re-roll of the first artifact offers attack and HP: the new result chosen, the artifact
            // and the heroes' bonus take it, the roll is paid
            Press(first.BtnInfo);
            Player.Step(0.1f);
            Press(panel.InfoBoard.BtnReroll);
            Player.Step(0.1f);
            RerollArtifactPopup popup = panel.RerollArtifactPopup;
            Assert.Same(popup, panel.topPanel);
            ArtifactData.RollResult rolled = RollShown(popup);
            // Old, then new: the last choice before confirming is the one applied.
            Press(popup, "mBtnSelectOld");
            Press(popup, "mBtnSelectNew");
            Press(popup, "mBtnConfirm");
            Assert.Null(panel.topPanel);
            // The balance fell by exactly the cost read earlier.
            Assert.Equal(0, (holyDrops - cost).CompareTo(data.currencyGroup.GetValue(HOLY_DROP)));
            Assert.Equal(rolled.newQP, artifact.qualityPower);
            Assert.Equal(new[] { ATT_ATTACK, ATT_HP }, artifact.getAttributes().Select(a => a.id));
            // The HP attribute's new value, at index 1 of the shown result, reaches the heroes'
            // bonus.
            Assert.Equal(rolled.newAttributes[1].value, data.artifactGroup.getHeroArtifactBonus().getAttribute(ATT_HP));

            // the next one paid and the old result kept: the artifact stays as it was
            float power = artifact.qualityPower;
            Press(panel.InfoBoard.BtnReroll);
            Player.Step(0.1f);
            // A second re-roll shows a result object other than the first one.
            Assert.NotSame(rolled, RollShown(popup));
            Press(popup, "mBtnSelectOld");
            Press(popup, "mBtnConfirm");
            // One direct roll plus two re-rolls: rollCount 3. Keeping the old result still counts
            // the roll, and it leaves the power and attributes as they were.
            Assert.Equal(3, artifact.rollCount);
            Assert.Equal(power, artifact.qualityPower);
            Assert.Equal(new[] { ATT_ATTACK, ATT_HP }, artifact.getAttributes().Select(a => a.id));
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void BreakCostGoesByRarityAndNeedsTheCrystals()
        {
            GameData data = StartGame();
            BuildingBlacksmithData blacksmith = data.buildingGroup.blacksmithData;
            EquipmentData staff = data.equipmentGroup.GetEquipment(0);
            staff.Add(1, 1);
            staff.Add(4, 3);
            List<int> rarities = new List<int> { 1, 4 };
            List<int> counts = new List<int> { 1, 3 };

            // One piece of rarity 1 at 10 crystals and three of rarity 4 at 80 each: 10 + 240 =
            // 250.
            Assert.Equal(10 + 3 * 80, blacksmith.GetBreakCost(rarities, counts));
            // One crystal short of the 250 needed.
            data.currencyGroup.addCrystal(10 + 3 * 80 - 1);
            // A refused break returns false and changes nothing: the stock, the elements and the
            // crystals all stay as they were.
            Assert.False(blacksmith.Break(new List<int> { 0, 0 }, rarities, counts));
            Assert.Equal(3, staff.GetStockNumber(4));
            Assert.Equal(0, blacksmith.GetElementQuantity(4));
            Assert.Equal(10 + 3 * 80 - 1, data.currencyGroup.GetNumberValue(CRYSTAL));
        }

        [Fact]
        public void CraftChancesAddUpToAllAndGoByTheElementsValue()
        {
            GameData data = StartGame();
            BuildingBlacksmithData blacksmith = data.buildingGroup.blacksmithData;
            Dictionary<int, int>[] inputs =
            {
                new Dictionary<int, int> { { 1, 1 } },
                new Dictionary<int, int> { { 1, 2 } },
                new Dictionary<int, int> { { 2, 1 }, { 1, 1 } },
                new Dictionary<int, int> { { 3, 1 }, { 2, 2 } },
                new Dictionary<int, int> { { 4, 2 } },
            };
            foreach (Dictionary<int, int> elements in inputs)
            {
                float[] chances = blacksmith.GetCraftChances(elements);
                // For every input the five chances sum to 100 (within three decimals), and the
                // lowest rarity never comes out.
                Assert.Equal(100f, chances.Sum(), 3);
                Assert.Equal(0f, chances[0]);
            }
            // one uncommon (worth 3) makes an uncommon; two (worth 6) an uncommon or a rare alike
            Assert.Equal(new[] { 0f, 100f, 0f, 0f, 0f }, blacksmith.GetCraftChances(inputs[0]));
            Assert.Equal(new[] { 0f, 50f, 50f, 0f, 0f }, blacksmith.GetCraftChances(inputs[1]));
            // With no elements there are no chances (null), and a craft is refused.
            Assert.Null(blacksmith.GetCraftChances(new Dictionary<int, int>()));
            Assert.False(blacksmith.CanCraft(new Dictionary<int, int>()));
        }

        [Fact]
        public void ArtifactSlotPricesRiseUpToTheMagicLabCap()
        {
            GameData data = StartGame();
            ArtifactGroup artifacts = data.artifactGroup;
            // Rank 2 caps the normal slots at four.
            UpgradeMagicLab(data, 2);

            Assert.Equal(50, artifacts.GetNewSlotCost(false));
            // With no gems the purchase returns null.
            Assert.Null(artifacts.BuySlot(false));
            // 210 gems: 50 and 60 are spent on two slots, and the 100 left can't buy a third
            // because of the cap.
            data.currencyGroup.addGem(50 + 60 + 100);
            Assert.NotNull(artifacts.BuySlot(false));
            Assert.Equal(60, artifacts.GetNewSlotCost(false));
            Assert.NotNull(artifacts.BuySlot(false));

            // four slots at rank 2: no more are sold
            Assert.True(artifacts.IsMaxSlot(false));
            Assert.Null(artifacts.BuySlot(false));
            Assert.Equal(4, artifacts.GetNormalArtifacts().Count);
            Assert.Equal(100, data.currencyGroup.GetNumberValue(1));
            // The other kind of slot, selected by true, has its own price of 5000, untouched by
            // the normal purchases.
            Assert.Equal(5000, artifacts.GetNewSlotCost(true));
        }

        [Fact]
        public void RollIsRefusedWithoutEnoughHolyDrops()
        {
            GameData data = StartGame();
            data.currencyGroup.addHoly(new ralderix.BigNumberAlpha(99));
            ArtifactPanel panel = OpenMagicRoom(data, 1);
            ArtifactSlotDisplay first = Slots(panel).First(s => s.data != null && s.data.getId() == 0);

            // 99 drops against a cost of 100: the button is off, and Roll returns null without
            // unlocking the artifact or taking drops.
            Assert.Equal(100f, first.data.GetRollCost());
            Assert.False(first.BtnRoll.interactable);
            Assert.Null(first.data.Roll());
            Assert.False(first.data.IsUnlock());
            Assert.Equal(99, data.currencyGroup.GetValue(HOLY_DROP).ToInt());

            // one more drop and the button takes the press
            data.currencyGroup.addHoly(new ralderix.BigNumberAlpha(1));
            // The button's state follows the balance with no frame step in between.
            Assert.True(first.BtnRoll.interactable);
        }

        /// <summary>
        /// Opens the magic room at lab rank pRank, with four slot displays in each artifact row.
        /// </summary>
        private ArtifactPanel OpenMagicRoom(GameData pData, int pRank)
        {
            MainPanel main = OpenScene("mArtifactPanel", "mBuyArtifactPopup", "mRerollArtifactPopup", "mCreateArtifactFXTempPanel");
            UpgradeMagicLab(pData, pRank);
            // Scroll contents are added to the artifact panel before it is shown.
            AddScrollContents(main.ArtifactPanel);
            // a row of the prefab holds four slots
            foreach (ArtifactRow row in main.ArtifactPanel.GetComponentsInChildren<ArtifactRow>(true))
            {
                for (int i = 0; i < 4; i++)
                {
                    ArtifactSlotDisplay slot = Build<ArtifactSlotDisplay>(DEPTH);
                    slot.transform.SetParent(row.transform, false);
                    row.artifactSlots.Add(slot);
                }
            }
            // Shown, stepped once, and then the error count is taken as the baseline for the
            // test's last check.
            main.ShowMagicRoomPanel();
            Player.Step(0.1f);
            mErrors = Player.ErrorCount;
            return main.ArtifactPanel;
        }

        // The magic lab (its room opens from rank 1) built up to pRank as the player does it (the castle and the
        // tavern it needs first), each upgrade finished at once with gems.
        private static void UpgradeMagicLab(GameData pData, int pRank)
        {
            BuildingData lab = pData.buildingGroup.magicLabData;
            BuildingData castle = pData.buildingGroup.castleData;
            // Castle, tavern, castle, then one lab upgrade per rank. Take(3 + pRank) gives four
            // raises for rank 1 and all five for rank 2.
            foreach (BuildingData building in new[] { castle, pData.buildingGroup.tavernData, castle, lab, lab }.Take(3 + pRank))
            {
                Raise(pData, building);
            }
            // Guards the order above: the lab must reach exactly pRank.
            Assert.Equal(pRank, lab.rank);
        }

        private BlacksmithPanel OpenBlacksmith(GameData pData)
        {
            // Opens the blacksmith with its gear list made usable and the building unlocked before
            // the panel is shown.
            MainPanel main = OpenScene("mBlackSmithPanel", "mCraftedPopupPrefab");
            // the gear list of the prefab: a scroll view with one gear row as its template
            OptimizedVerticalScrollView gears = main.BlackSmithPanel.GetComponentInChildren<OptimizedVerticalScrollView>(true);
            // The scroll view gets a ScrollRect whose content child holds one MaterialGearSlot,
            // from which the list builds its rows.
            ScrollRect scroll = gears.gameObject.AddComponent<ScrollRect>();
            scroll.content = NewChild(gears.transform, "Content");
            Build<MaterialGearSlot>(DEPTH).transform.SetParent(scroll.content, false);
            InBox(Field<Component>(main.BlackSmithPanel, "mTxtMessage"));
            // The blacksmith is unlocked before ShowBlackSmithPanel.
            pData.buildingGroup.blacksmithData.Unlock();
            main.ShowBlackSmithPanel();
            Player.Step(0.1f);
            mErrors = Player.ErrorCount;
            return main.BlackSmithPanel;
        }

        // The home scene (GameTest.BuildScene) with the panels named, then the start's Init/Ready chain.
        private static MainPanel OpenScene(params string[] pPanels)
        {
            MainPanel main = BuildScene(DEPTH, pPanels);
            // One step runs the Init/Ready chain for the newly built scene.
            Player.Step(0.1f);
            return main;
        }

        private static List<ArtifactSlotDisplay> Slots(ArtifactPanel pPanel)
        {
            // Keeps only the displays whose row is set, which leaves out any display without one.
            return pPanel.GetComponentsInChildren<ArtifactSlotDisplay>().Where(s => s.row != null).ToList();
        }

        private static ArtifactData.RollResult RollShown(RerollArtifactPopup pPopup)
        {
            // Reads the popup's private mRollResult, the result it is showing.
            return Field<ArtifactData.RollResult>(pPopup, "mRollResult");
        }

        private static void Press(Component pOwner, string pButton)
        {
            // Presses a button held in a private field of pOwner, looked up by its field name.
            Press(Field<Button>(pOwner, pButton));
        }
    }
}
