using System;
using System.Reflection;
using BraleVex.UI;
using ralderix;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BraleVex.Tests
{
    // The tavern's and the throne's jobs (heroes' gear, rank, rarity and skins; leaders' skins; pets) entered at the
    // buttons the player presses, on the game as the start builds it.
    public class HeroTests : GameTest
    {
        private const int DEPTH = 7;
        private const int DRYAD = 0;
        private const int MUSKETEER = 1;
        private const int FROG = 0;

        private int mErrors; // errors of the scene's start, before the job

        // The settings outlive a run: the art a scene gave them goes (the shipped settings list none).
        public override void Dispose()
        {
            GeneralSetting.instance.heroesDataAssets.Clear();
            GeneralSetting.instance.leadersDataAssets.Clear();
            GeneralSetting.instance.petsDataAssets.Clear();
            base.Dispose();
        }

        [Fact]
        public void UpgradeButtonLevelsTheSelectedGearPieceUpForCrystals()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            EquipmentData staff = data.equipmentGroup.GetEquipment(0);
            data.currencyGroup.addCrystal(200);
            main.ShowTavernPanel();
            Player.Step(0.1f);

            // the tavern opens on the first hero's gear, its first piece selected; the game hides this button at its
            // Start, its handler is pressed as the button would
            Assert.Same(data.heroesGroup.getHero(DRYAD), main.TavernPanel.selectedHero);
            Field<BuyButtonTMP>(main.TavernPanel.ContentItem, "mBtnUpgrade").onClick.Invoke();

            Assert.Equal(2, staff.Rank);
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
            Assert.Equal("Lv.2", Field<TMPro.TextMeshProUGUI>(Slot(main, 0), "mTxtLevel").text);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void CraftPopupMakesAPieceOfTheNextRarityFromThreeBelow()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            Rank(data, DRYAD, 2);
            Evolve(data, DRYAD);
            EquipmentData staff = data.equipmentGroup.GetEquipment(0);
            staff.Add(Rarity.SNOW, 2); // three uncommon staffs in all
            data.currencyGroup.addCrystal(300);
            main.ShowTavernPanel();
            Player.Step(0.1f);

            Press(Field<ExtButton>(Slot(main, 0), "mBtnCraft"));
            Player.Step(0.1f);
            UpgradeItemPopup popup = main.TavernPanel.ContentItem.CraftPopup;
            Assert.Same(popup, main.TavernPanel.topPanel);
            Press(popup.ButtonCraft);

            Assert.Equal(1, staff.GetStockNumber(Rarity.FIRE));
            Assert.Equal(0, staff.GetStockNumber(Rarity.SNOW));
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void EquipHigherButtonPutsOnTheBestPieceTheHeroMayWear()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            EquipmentData staff = data.equipmentGroup.GetEquipment(0);
            staff.Add(Rarity.SNOW, 1); // a piece from the blacksmith or a chest
            main.ShowTavernPanel();
            Player.Step(0.1f);

            Press(Slot(main, 0).BtnEquipHigher);

            Assert.Equal(Rarity.SNOW, staff.GetCurrentRarity());
            Assert.Equal(5f, dryad.GetAttributeValue(203));
            Assert.False(Slot(main, 0).BtnEquipHigher.gameObject.activeSelf);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void EvolveButtonRaisesTheRarityWhenEveryGearIsOfIt()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            Wear(data, DRYAD, Rarity.SNOW);
            data.currencyGroup.addCrystal(dryad.GetEvoleCost());
            int raised = 0;
            RGame.addListener<CharacterRarirtyChangedEvent>(e => raised++);
            main.ShowTavernPanel();
            Player.Step(0.1f);

            Press(Field<BuyButtonTMP>(main.TavernPanel.ContentItem, "mBtnEnvole"));

            Assert.Equal(1, dryad.rarity);
            Assert.Equal(1, raised);
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void RankUpButtonSpendsTheCardsAndCrystals()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            Raise(data, data.buildingGroup.tavernData);
            dryad.collectCard(2);
            data.currencyGroup.addCrystal(10);
            int raised = 0;
            RGame.addListener<CharacterRankUpEvent>(e => raised++);
            main.ShowTavernPanel();
            Player.Step(0.1f);
            main.TavernPanel.TabRank.isOn = true;
            Player.Step(0.1f);

            Press(main.TavernPanel.TabRankContent.BtnRankUp);

            Assert.Equal(2, dryad.rank);
            Assert.Equal(0, dryad.collected);
            Assert.Equal(1, raised);
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
            Assert.False(main.TavernPanel.TabRankContent.BtnRankUp.interactable);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void SkinEquipButtonBuysAHeroSkinForGemsAndPutsItOn()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            HeroData musketeer = data.heroesGroup.getHero(MUSKETEER);
            musketeer.collectCard(1);
            SkinData gold = data.skinGroup.GetHeroSkin(MUSKETEER, 4);
            data.currencyGroup.addGem(gold.GetCost());
            int unlocked = 0;
            RGame.addListener<UnlockSkinEvent>(e => unlocked++);
            main.ShowTavernPanel();
            Player.Step(0.1f);
            Press(HeroSlot(main, musketeer).GetButton());
            Field<Tab>(main.TavernPanel, "mTabSkin").isOn = true;
            Player.Step(0.1f);
            TavernHeroSkin tab = main.TavernPanel.GetSkinTabContent();
            BuyButtonTMP equip = Field<BuyButtonTMP>(tab, "mBtnEquip");

            Press(SkinSlot(tab, gold).GetSelectButton());
            Assert.Equal("300", equip.txtPrice.text);
            Press(equip);

            Assert.Equal(300, gold.GetCost());
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(1, unlocked);
            Assert.Same(gold, musketeer.GetEquipedSkin());
            Assert.False(equip.interactable);

            // the skin it had on is put on again for nothing
            SkinData common = data.skinGroup.GetHeroSkin(MUSKETEER, 3);
            Press(SkinSlot(tab, common).GetSelectButton());
            Press(equip);
            Assert.Same(common, musketeer.GetEquipedSkin());
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void LeaderSkinEquipButtonOpensTheShopForABundlesSkinAndBuysTheGoldenOne()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            data.UnlockFeature(IDs.FEATURE_SHOP);
            LeaderData king = data.leadersGroup.GetLeaders()[0];
            SkinData gold = data.skinGroup.GetLeaderSkin(0, 3);
            SkinData royal = data.skinGroup.GetLeaderSkin(0, 4);
            data.currencyGroup.addGem(500 + royal.GetCost());
            main.ShowCastlePanel();
            Player.Step(0.1f);
            Field<Tab>(main.LeaderPanel, "mTabSkin").isOn = true;
            Player.Step(0.1f);
            LeaderPanelSkin tab = Field<LeaderPanelSkin>(main.LeaderPanel, "mContentSkin");
            BuyButtonTMP equip = Field<BuyButtonTMP>(tab, "mBtnEquip");

            // the royal skin is sold in a shown bundle: the shop opens instead, nothing is paid
            Press(SkinSlot(tab, royal).GetSelectButton());
            Assert.Equal("SHOP", equip.txtPrice.text);
            Press(equip);
            Player.Step(0.1f);
            Assert.IsType<ShopPanel>(main.topPanel);
            Assert.False(royal.Unlocked);
            Assert.Equal(500 + royal.GetCost(), data.currencyGroup.GetNumberValue(CurrencyId.GEM));

            main.topPanel.Back();
            Player.Step(0.1f);
            Press(SkinSlot(tab, gold).GetSelectButton());
            Press(equip);
            Assert.True(gold.Unlocked);
            Assert.Same(gold, king.GetEquipedSkin());
            Assert.Equal(royal.GetCost(), data.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void PetUseButtonUnlocksThenEquipsThenTakesOffThePet()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            data.UnlockFeature(IDs.FEATURE_PET);
            PetData frog = data.petsGroup.GetPet(FROG);
            LeaderData king = frog.leaderData;
            frog.Collect(frog.baseData.totalPieces);
            int changes = 0;
            RGame.addListener<PetEquipChange>(e => changes++);
            PetPopUp popup = OpenPet(main, frog);
            ExtButton use = Field<ExtButton>(popup, "mButtonUse");

            Press(use);
            Assert.True(frog.IsUnlocked());
            Assert.Equal(-1, king.getEquippedPetId());
            Press(use);
            Assert.Equal(FROG, king.getEquippedPetId());
            Assert.True(king.GetAttributeValue(167) > 0);
            Press(use);
            Assert.Equal(-1, king.getEquippedPetId());
            Assert.Equal(2, changes);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void PetFeedButtonSpendsFoodAndRanksThePetUpOnEnough()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            data.UnlockFeature(IDs.FEATURE_PET);
            PetData frog = data.petsGroup.GetPet(FROG);
            frog.Unlock();
            int ranked = 0;
            RGame.addListener<PetRankUpEvent>(e => ranked++);
            PetPopUp popup = OpenPet(main, frog);
            BuyButtonTMP feed = Field<BuyButtonTMP>(popup, "mButtonFeed");
            Assert.False(feed.interactable); // no food
            data.currencyGroup.addFood(250); // the mine's food comes in while the popup is open

            Press(feed);
            Press(feed);
            Assert.Equal(1, frog.rank);
            Assert.Equal(200, frog.totalFeedingValue);
            Assert.Equal("2", feed.txtPrice.text); // what is left to the next rank
            Press(feed);

            Assert.Equal(2, frog.rank);
            Assert.Equal(0, frog.totalFeedingValue);
            Assert.Equal(48, data.currencyGroup.food);
            Assert.Equal(1, ranked);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void TavernShowsAHerosStatsAndSkillsAndALockedHeroLocked()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            main.ShowTavernPanel();
            Player.Step(0.1f);
            TavernPanel tavern = main.TavernPanel;
            Assert.Equal("TAVERN (LV.1)", Field<TMPro.TextMeshProUGUI>(tavern, "mTxtPanelTitle").text);

            Field<Tab>(tavern, "mTabStat").isOn = true;
            Assert.NotEmpty(Field<TavernHeroStat>(tavern, "mContentStat").GetComponentsInChildren<StatLine>());
            Field<Tab>(tavern, "mTabSkill").isOn = true;
            Press(Field<TavernHeroSkill>(tavern, "mContentSkill").btnSkillsIcon[0]);
            Player.Step(0.1f);
            SkillDetailPopup detail = tavern.topPanel as SkillDetailPopup;
            Assert.NotNull(detail);
            Assert.Equal("HEALING FAIRIES", Field<TMPro.TextMeshProUGUI>(detail, "mTxtName").text);

            // a hero not met yet: its name, its tabs shut
            HeroData witch = data.heroesGroup.getHero(2);
            Press(HeroSlot(main, witch).GetButton());
            Assert.Same(witch, tavern.selectedHero);
            Assert.Equal("Witch", Field<TMPro.TextMeshProUGUI>(tavern, "mTxtHeroName").text);
            Assert.True(Field<GameObject>(tavern, "mLockLayer").activeSelf);
            Assert.False(tavern.TabRank.enabled);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void ThroneShowsTheLeadersTheirPetsAndStats()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            main.ShowCastlePanel();
            Player.Step(0.1f);
            LeaderPanel leaders = main.LeaderPanel;
            Assert.Equal("King", leaders.selectedLeader.getName());
            Assert.Equal(2, Field<ScrollRect>(leaders, "mPetsScrollView").content.GetComponentsInChildren<PetSlotDisplay>().Length); // frog, bird
            Assert.True(Field<GameObject>(leaders, "mLockFeatureLayer").activeSelf); // pets come with a feature

            Field<Tab>(leaders, "mTabStat").isOn = true;
            Assert.NotEmpty(Field<LeaderPanelStat>(leaders, "mContentStat").GetComponentsInChildren<StatLine>());
            foreach (LeaderSlotDisplay slot in Field<ScrollRect>(leaders, "mKingsScrollView").content.GetComponentsInChildren<LeaderSlotDisplay>())
            {
                if (slot.data.getId() == 1)
                {
                    Press(slot.GetSelectButton());
                }
            }
            Assert.Equal("Queen", leaders.selectedLeader.getName());
            Assert.True(Field<GameObject>(leaders, "mLockCharacterLayer").activeSelf);
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void GearCostsCrystalsByRankAndCraftingTakesThreePiecesBelow()
        {
            GameData data = StartGame();
            EquipmentData staff = data.equipmentGroup.GetEquipment(0);
            Assert.Equal(200, staff.GetUpgradeCost());
            data.currencyGroup.addCrystal(499);
            Assert.True(staff.Upgrade());
            Assert.Equal(300, staff.GetUpgradeCost());
            Assert.False(staff.Upgrade()); // 299 crystals left
            Assert.Equal(2, staff.Rank);

            // crafting an uncommon-to-rare piece costs 300 crystals and three uncommon pieces
            staff.Add(Rarity.SNOW, 2);
            Assert.Equal(300, staff.GetCraftFromPiecesCost(Rarity.FIRE));
            Assert.False(staff.CanCraftFromPiecesDirectly(Rarity.FIRE));
            staff.Add(Rarity.SNOW, 1);
            Assert.False(staff.CanCraftFromPiecesDirectly(Rarity.FIRE)); // one crystal short
            data.currencyGroup.addCrystal(1);
            Assert.True(staff.CraftFromPieces(Rarity.FIRE));
            Assert.Equal(0, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));

            // a rare piece is worn from the hero's second rank and first evolution on
            Rank(data, DRYAD, 2);
            Assert.Equal(Rarity.COMMON, staff.GetHighestRarity(true));
            Evolve(data, DRYAD);
            Assert.Equal(Rarity.FIRE, staff.GetHighestRarity(true));
        }

        [Fact]
        public void RankUpTakesCardsCrystalsAndATavernAboveTheHero()
        {
            GameData data = StartGame();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            Assert.Equal(new[] { 2, 3, 4 }, new[] { dryad.getNextTargetOfRank(1), dryad.getNextTargetOfRank(2), dryad.getNextTargetOfRank(3) });
            Assert.Equal(10, dryad.GetRankUpCost());
            dryad.collectCard(2);
            data.currencyGroup.addCrystal(10);
            Assert.False(dryad.RankUp()); // the tavern is at rank 1
            Raise(data, data.buildingGroup.tavernData);
            dryad.collectCard(-1);
            Assert.True(dryad.RankUp());
            Assert.Equal(2, dryad.rank);

            dryad.collectCard(3);
            Raise(data, data.buildingGroup.castleData);
            Raise(data, data.buildingGroup.tavernData);
            Assert.Equal(15, dryad.GetRankUpCost());
            Assert.False(dryad.RankUp()); // no crystals
            data.currencyGroup.addCrystal(14);
            Assert.False(dryad.RankUp());
            Assert.Equal(2, dryad.rank);
            Assert.Equal(3, dryad.collected);
            Assert.Equal(14, data.currencyGroup.GetNumberValue(CurrencyId.CRYSTAL));
        }

        [Fact]
        public void EvolvingTakesEveryGearOfTheNextRarityAndCrystals()
        {
            GameData data = StartGame();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            Assert.Equal(15, dryad.GetEvoleCost());
            data.currencyGroup.addCrystal(15);
            EquipmentData staff = dryad.GetGear(0);
            staff.Add(Rarity.SNOW, 1);
            dryad.EquipHighestGear(staff);
            Assert.False(dryad.Evolve()); // the armour and the charm are common
            Wear(data, DRYAD, Rarity.SNOW);
            data.currencyGroup.addCrystal(-1);
            Assert.False(dryad.Evolve()); // a crystal short
            data.currencyGroup.addCrystal(1);
            Assert.True(dryad.Evolve());
            Assert.Equal(1, dryad.rarity);
            Assert.Equal(22, dryad.GetEvoleCost());
        }

        [Fact]
        public void DryadsSkinsComeWithTheSecondRarityAndTheThirdRank()
        {
            GameData data = StartGame();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            SkinData forest = data.skinGroup.GetHeroSkin(DRYAD, 1);
            SkinData elder = data.skinGroup.GetHeroSkin(DRYAD, 2);
            Rank(data, DRYAD, 2);
            Evolve(data, DRYAD);
            Assert.False(forest.Unlocked);
            Evolve(data, DRYAD);
            Assert.True(forest.Unlocked);
            Assert.Same(forest, dryad.GetEquipedSkin());
            Assert.False(elder.Unlocked);
            Rank(data, DRYAD, 3);
            Assert.True(elder.Unlocked);
            Assert.Same(elder, dryad.GetEquipedSkin());
            Assert.False(forest.Buy()); // won by playing, never sold
        }

        [Fact]
        public void SkinsForSaleAreRefusedWhenShortAndThoseWonByPlayingAreNotSold()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            HeroData dryad = data.heroesGroup.getHero(DRYAD);
            data.currencyGroup.addGem(299);
            main.ShowTavernPanel();
            Player.Step(0.1f);
            Field<Tab>(main.TavernPanel, "mTabSkin").isOn = true;
            TavernHeroSkin tab = main.TavernPanel.GetSkinTabContent();
            BuyButtonTMP equip = Field<BuyButtonTMP>(tab, "mBtnEquip");
            Press(SkinSlot(tab, data.skinGroup.GetHeroSkin(DRYAD, 2)).GetSelectButton());
            Assert.False(equip.interactable); // the third rank's skin

            HeroData musketeer = data.heroesGroup.getHero(MUSKETEER);
            musketeer.collectCard(1);
            Press(HeroSlot(main, musketeer).GetButton());
            SkinData gold = data.skinGroup.GetHeroSkin(MUSKETEER, 4);
            Press(SkinSlot(tab, gold).GetSelectButton());
            Assert.False(equip.interactable); // 299 of 300 gems
            Assert.False(gold.Buy());
            data.currencyGroup.addGem(1);
            Assert.True(equip.interactable);

            // a pet's skin is sold the same way; the pet puts it on
            PetData frog = data.petsGroup.GetPet(FROG);
            SkinData prince = data.skinGroup.GetPetSkin(FROG, 4);
            Assert.True(prince.Buy());
            frog.EquipSkin(prince.getId());
            Assert.Same(prince, frog.GetEquipedSkin());
            Assert.False(gold.Buy());
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        [Fact]
        public void PetsUnlockWithAllTheirCardsAndRankUpOnGrowingMeals()
        {
            GameData data = StartGame();
            MainPanel main = BuildScene();
            data.UnlockFeature(IDs.FEATURE_PET);
            PetData frog = data.petsGroup.GetPet(FROG);
            frog.Collect(9);
            PetPopUp popup = OpenPet(main, frog);
            Assert.False(Field<ExtButton>(popup, "mButtonUse").interactable); // 9 of 10 cards
            frog.Collect(5);
            Assert.Equal(10, frog.totalCollectedCard);
            Assert.True(frog.CanUnlock());

            frog.Unlock();
            Assert.Equal(new[] { 202, 304 }, new[] { LogicGeneral.CalcFoodToUpgradePet(2), LogicGeneral.CalcFoodToUpgradePet(3) });
            Assert.Equal(202, frog.GetNextRequiredFood());
            Assert.False(frog.Feed(1)); // no food
            data.currencyGroup.addFood(506);
            Assert.True(frog.Feed(506));
            Assert.Equal(2, frog.rank); // a meal ranks up once; what is over counts toward the next
            Assert.Equal(304, frog.totalFeedingValue);
            Assert.True(frog.CanRankUp());
            Assert.Equal(mErrors, Player.ErrorCount);
        }

        // The scene the start finds (tutorials, transition overlay, HUD, main panel with the tavern and the throne's
        // panels), filled as the prefabs are: every model has its Spine graphic and its art, the tavern shows a
        // hero's three gear slots, its rank tab the three gears' previews and its skill tab a button per skill; a
        // requirement's text sits in a box of its own, a list's items in its content.
        private MainPanel BuildScene()
        {
            FinishTutorials(GameData.getInstance());
            GeneralSetting setting = GeneralSetting.instance;
            for (int i = 0; i < 8; i++)
            {
                setting.heroesDataAssets.Add((SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset)));
                setting.leadersDataAssets.Add((SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset)));
                setting.petsDataAssets.Add((SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset)));
            }
            MainPanel main = BuildScene(DEPTH, new[] { "mHeroesPanel", "mKingsPanel", "mPopupItem", "mPetPopUpPrefab", "skillDetailPopup", "mShopPanel", "mFlashMarket" }, root =>
            {
                if (root is MainPanel prefab)
                {
                    FinishMainPanel(prefab);
                }
            });
            Player.Step(0.1f);
            mErrors = Player.ErrorCount;
            return main;
        }

        private static void FinishMainPanel(MainPanel pMain)
        {
            pMain.PowerUpWidget.gameObject.SetActive(false); // a prefab the panel spawns
            TavernPanel tavern = pMain.TavernPanel;
            AddSkeletons(pMain);
            foreach (Component panel in new Component[] { tavern, pMain.LeaderPanel })
            {
                ToggleGroup tabs = panel.gameObject.AddComponent<ToggleGroup>();
                foreach (FieldInfo field in panel.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (field.FieldType == typeof(Tab))
                    {
                        ((Tab)field.GetValue(panel)).group = tabs;
                    }
                }
            }
            Grow(tavern.ContentItem, "mGearSlots", 3);
            InBox(Field<Component>(tavern.ContentItem, "mTxtRequirement"));
            InBox(Field<Component>(tavern.TabRankContent, "mTxtMessage"));
            Grow(tavern.TabRankContent, "mImgNewGearsRarityBg", 3);
            Grow(tavern.TabRankContent, "mImgNewGearsIcon", 3);
            TavernHeroSkill skills = Field<TavernHeroSkill>(tavern, "mContentSkill");
            foreach (string field in new[] { "btnSkillsIcon", "imgLockIcons", "imgSkillBorders", "imgJoints" })
            {
                Grow(skills, field, 11);
            }
            AddScrollContents(pMain);
        }

        private static EquipmentSlotDisplay Slot(MainPanel pMain, int pSlot)
        {
            return Field<EquipmentSlotDisplay[]>(pMain.TavernPanel.ContentItem, "mGearSlots")[pSlot];
        }

        private static HeroSlotDisplay HeroSlot(MainPanel pMain, HeroData pHero)
        {
            return pMain.TavernPanel.GetHeroSlot(pHero);
        }

        // The button of a skin in a skins tab's rows.
        private static SkinSlotDisplay SkinSlot(Component pTab, SkinData pSkin)
        {
            foreach (SkinSlotDisplay slot in pTab.GetComponentsInChildren<SkinSlotDisplay>())
            {
                if (Field<SkinData>(slot, "mSkinData") == pSkin)
                {
                    return slot;
                }
            }
            return null;
        }

        // The throne's panel, its pet tab, and the pet's slot pressed.
        private static PetPopUp OpenPet(MainPanel pMain, PetData pPet)
        {
            pMain.ShowCastlePanel();
            Player.Step(0.1f);
            foreach (PetSlotDisplay slot in pMain.LeaderPanel.GetComponentsInChildren<PetSlotDisplay>())
            {
                if (slot.petData == pPet)
                {
                    Press(slot.mBtnSelect);
                }
            }
            Player.Step(0.1f);
            PetPopUp popup = pMain.LeaderPanel.topPanel as PetPopUp;
            Assert.NotNull(popup);
            return popup;
        }

        // The hero ranked up to pRank with the cards and crystals it takes, the tavern (and the throne it needs)
        // raised as far.
        private static void Rank(GameData pData, int pHero, int pRank)
        {
            HeroData hero = pData.heroesGroup.getHero(pHero);
            BuildingGroup buildings = pData.buildingGroup;
            while (hero.rank < pRank)
            {
                if (buildings.castleData.rank < hero.rank)
                {
                    Raise(pData, buildings.castleData);
                }
                if (buildings.tavernData.rank <= hero.rank)
                {
                    Raise(pData, buildings.tavernData);
                }
                hero.collectCard(hero.getNextTarget());
                pData.currencyGroup.addCrystal(hero.GetRankUpCost());
                Assert.True(hero.RankUp());
            }
        }

        // Every gear of the hero at pRarity, as the blacksmith or a chest gives it, and worn.
        private static void Wear(GameData pData, int pHero, int pRarity)
        {
            HeroData hero = pData.heroesGroup.getHero(pHero);
            foreach (EquipmentData gear in hero.GetAllGears())
            {
                gear.Add(pRarity, 1);
                hero.EquipHighestGear(gear);
            }
        }

        // The hero's next rarity, with the gear and crystals it takes.
        private static void Evolve(GameData pData, int pHero)
        {
            HeroData hero = pData.heroesGroup.getHero(pHero);
            Wear(pData, pHero, hero.rarity + 1);
            pData.currencyGroup.addCrystal(hero.GetEvoleCost());
            Assert.True(hero.Evolve());
        }
    }
}
