/*
 * Keeps one persisted progress count for a single count type and updates it from game events.
 * ActiveCounter subscribes or unsubscribes the one handler that matches countType. Each handler
 * rechecks countType, because several types share an event, and then does one of two things.
 * Event-counting types add to the count. Snapshot types recompute the value from current hero,
 * building, pet or artifact state through SetCount. Changes fire onProgressChanged, which the
 * owning quest listens to. ManualCheck recomputes the snapshot types without waiting for events.
 */
using ralderix;
using System;

namespace BraleVex
{
    /// <summary>
    /// The owning quest supplies countType at construction, then supplies the target and threshold
    /// through SetTarget.
    /// </summary>
    public class ProgressCounterData : DataGroup
    {
        /// <summary>
        /// Type of counter.
        /// </summary>
        /// <see cref="QuestData.EventType"/>
        public int countType;
        /// <summary>
        /// Int version.
        /// </summary>
        public int conditionNumber;
        /// <summary>
        /// BigNumber version.
        /// It should be same with <see cref="conditionNumber"/>, regard it as cache for <see cref="BigNumberAlpha"/> only.
        /// </summary>
        public BigNumberAlpha conditionNumberBig;
        /// <summary>
        /// Target Id.
        /// </summary>
        public int targetId;

        /// <summary>
        /// The int counter used by every handler except gold, persisted through the group.
        /// </summary>
        private IntegerData mCurrentCount; 
        /// <summary>
        /// A separate big-number counter, filled only by the gold handler and the big AddCount
        /// overload. It is never synchronized with mCurrentCount.
        /// </summary>
        private BigNumberData mCurrentCountBig;
        /// <summary>
        /// Multicast callback fired after the count changes. Subscribers attach and detach with +=
        /// and -=.
        /// </summary>
        public Action onProgressChanged;

        /// <summary>
        /// Reads the persisted int counter. CurrentCountBig reads the separate big counter, so the
        /// two can differ.
        /// </summary>
        public int CurrentCount { get { return mCurrentCount.getValue(); } }
        public BigNumberAlpha CurrentCountBig { get { return mCurrentCountBig.GetValue(); } }
        /// <summary>
        /// Resolves the game data singleton on each access. The handlers below read hero, building,
        /// pet, artifact and skin groups through it.
        /// </summary>
        private GameData GameData { get { return GameData.getInstance(); } }
        public ProgressCounterData(int pId, int pCountType) : base(pId)
        {
            countType = pCountType;
            mCurrentCount = addData(new IntegerData(0));
            mCurrentCountBig = addData(new BigNumberData(1));
        }

        /// <summary>
        /// Updates only targetId and conditionNumber, leaving conditionNumberBig as it was. The
        /// threshold-counting handlers compare against conditionNumber, so this must run before
        /// they fire.
        /// </summary>
        public void SetTarget(int pTargetId, int pConditionNumber)
        {
            targetId = pTargetId;
            conditionNumber = pConditionNumber;
        }
        /// <summary>
        /// Leaves conditionNumber untouched, so int-based threshold checks keep their previous
        /// value.
        /// </summary>
        public void SetTarget(int pTargetId, BigNumberAlpha pConditionNumberBig)
        {
            targetId = pTargetId;
            conditionNumberBig = pConditionNumberBig;
        }

        /// <summary>
        /// Notifies subscribers even when pValue is zero.
        /// </summary>
        public void AddCount(int pValue)
        {
            mCurrentCount.addValue(pValue);
            if(onProgressChanged != null)
            {
                onProgressChanged.Invoke();
            }
        }

        /// <summary>
        /// Adds to the big counter only; CurrentCount is unaffected.
        /// </summary>
        public void AddCount(BigNumberAlpha pValue)
        {
            mCurrentCountBig.AddValue(pValue);
            if (onProgressChanged != null)
            {
                onProgressChanged.Invoke();
            }
        }

        /// <summary>
        /// Returns without writing or notifying when the value is unchanged, so repeated snapshot
        /// recomputation fires onProgressChanged only on real changes.
        /// </summary>
        public void SetCount(int pValue)
        {
            if(mCurrentCount.getValue() == pValue)
            {
                return;
            }
            mCurrentCount.setValue(pValue);
            if (onProgressChanged != null)
            {
                onProgressChanged.Invoke();
            }
        }

        /// <summary>
        /// Subscribes (true) or unsubscribes (false) exactly one handler chosen by countType, and
        /// ignores any countType that is not listed. Both switches must map each type to the same
        /// event and handler, or a deactivated counter keeps listening. Several types share a
        /// handler: 10 and 100, 12 and 102, 13 and 101, 14 and 103, and the three artifact types.
        /// </summary>
        public void ActiveCounter(bool pValue)
        {
            if(pValue)
            {
                switch (countType)
                {
                    case QuestData.EventType.FINISHED_ANY_QUEST:
                        RGame.addListener<QuestCompletedEvent>(OnQuestCompleted);
                        break;
                    case QuestData.EventType.STAGE_REACHED:
                        RGame.addListener<StageChangeEvent>(OnStageChanged);
                        break;
                    case QuestData.EventType.GO_HOME:
                        RGame.addListener<GoHomeEvent>(OnWentHome);
                        break;
                    case QuestData.EventType.CATCH_COURIER:
                        RGame.addListener<CourierCatchedEvent>(OnCourierCatched);
                        break;
                    case QuestData.EventType.KILL_ENEMY:
                        RGame.addListener<EnemyKilledEvent>(OnEnemyKilled);
                        break;
                    case QuestData.EventType.EQUIPMENT_BROKEN:
                        RGame.addListener<EquipmentBrokenEvent>(OnEquipmentBroken);
                        break;
                    case QuestData.EventType.EQUIPMENT_CRAFTED:
                        RGame.addListener<EquipmentCraftedEvent>(OnEquipmentCrafted);
                        break;
                    case QuestData.EventType.CHARACTER_USED_SKILLS:
                        RGame.addListener<CharacterUseSkillEvent>(OnCharacterUseSkill);
                        break;
                    case QuestData.EventType.USE_SPECIAL_ATTACK:
                        RGame.addListener<UseSpecialAttackEvent>(OnUseSpecialAttack);
                        break;
                    case QuestData.EventType.CHARACTER_HEALED:
                        RGame.addListener<CharacterHealEvent>(OnCharacterHeal);
                        break;
                    // Among the literal codes, 10, 12 and 13 count items at or above
                    // conditionNumber and 14 counts unlocked pets. Codes 100 to 103 report one
                    // target's value, or the highest value when no target is set.
                    case 10:
                        RGame.addListener<BuildingRankUpEvent>(OnBuildingRanklUp);
                        break;
                    case QuestData.EventType.GIFT_RECEIVED:
                        RGame.addListener<ReceivedGiftEvent>(OnReceviedGift);
                        break;
                    case 12:
                        RGame.addListener<CharacterRarirtyChangedEvent>(OnHeroRarityUp);
                        break;
                    case 13:
                        RGame.addListener<CharacterRankUpEvent>(OnHeroRankUp);
                        break;
                    case 100:
                        RGame.addListener<BuildingRankUpEvent>(OnBuildingRanklUp);
                        break;
                    case 101:
                        RGame.addListener<CharacterRankUpEvent> (OnHeroRankUp);
                        break;
                    case 102:
                        RGame.addListener<CharacterRarirtyChangedEvent>(OnHeroRarityUp);
                        break;
                    case 103:
                        RGame.addListener<PetRankUpEvent>(OnPetRankUp);
                        break;
                    case 14:
                        RGame.addListener<PetRankUpEvent>(OnPetRankUp);
                        break;
                    case QuestData.EventType.ARTIFACT_USE:
                        RGame.addListener<RollArtifactEvent>(OnRollArtifact);
                        break;
                    case QuestData.EventType.UNLOCK_ANY_SKIN:
                        RGame.addListener<UnlockSkinEvent>(OnUnlockSkin);
                        break;
                    case QuestData.EventType.ARTIFACT_ROLL_COUNT:
                        RGame.addListener<RollArtifactEvent>(OnRollArtifact);
                        break;
                    case QuestData.EventType.OPEN_CHEST:
                        RGame.addListener<OpenChestEvent>(OnOpenChest);
                        break;
                    case QuestData.EventType.OPEN_COIN_POT:
                        RGame.addListener<OpenHiddenObject>(OnOpenHiddenObject);
                        break;
                    case QuestData.EventType.CRITICAL_DEAL:
                        RGame.addListener<DoCritHitEvent>(OnDoCritHit);
                        break;
                    case QuestData.EventType.SPENT_GOLD:
                        RGame.addListener<CurrencyChangeEvent>(OnGoldChanged);
                        break;
                    case QuestData.EventType.ARCHIVED_EQUIPMENT:
                        RGame.addListener<EquipmentArchivedEvent>(OnEquipmentAchived);
                        break;
                    case QuestData.EventType.ARTIFACT_MYTH:
                        RGame.addListener<RollArtifactEvent>(OnRollArtifact);
                        break;
                    case QuestData.EventType.UNLOCK_ANY_CHARACTER:
                        RGame.addListener<CharacterUnlockedEvent>(OnCharacterUnlocked);
                        break;
                }
            }
            else
            {
                // Mirrors the subscribe switch case by case, with the same event type and handler
                // for each countType.
                switch (countType)
                {
                    case QuestData.EventType.FINISHED_ANY_QUEST:
                        RGame.removeListener<QuestCompletedEvent>(OnQuestCompleted);
                        break;
                    case QuestData.EventType.STAGE_REACHED:
                        RGame.removeListener<StageChangeEvent>(OnStageChanged);
                        break;
                    case QuestData.EventType.GO_HOME:
                        RGame.removeListener<GoHomeEvent>(OnWentHome);
                        break;
                    case QuestData.EventType.CATCH_COURIER:
                        RGame.removeListener<CourierCatchedEvent>(OnCourierCatched);
                        break;
                    case QuestData.EventType.KILL_ENEMY:
                        RGame.removeListener<EnemyKilledEvent>(OnEnemyKilled);
                        break;
                    case QuestData.EventType.EQUIPMENT_CRAFTED:
                        RGame.removeListener<EquipmentCraftedEvent>(OnEquipmentCrafted);
                        break;
                    case QuestData.EventType.EQUIPMENT_BROKEN:
                        RGame.removeListener<EquipmentBrokenEvent>(OnEquipmentBroken);
                        break;
                    case QuestData.EventType.CHARACTER_USED_SKILLS:
                        RGame.removeListener<CharacterUseSkillEvent>(OnCharacterUseSkill);
                        break;
                    case QuestData.EventType.USE_SPECIAL_ATTACK:
                        RGame.removeListener<UseSpecialAttackEvent>(OnUseSpecialAttack);
                        break;
                    case QuestData.EventType.CHARACTER_HEALED:
                        RGame.removeListener<CharacterHealEvent>(OnCharacterHeal);
                        break;
                    case 10:
                        RGame.removeListener<BuildingRankUpEvent>(OnBuildingRanklUp);
                        break;
                    case QuestData.EventType.GIFT_RECEIVED:
                        RGame.removeListener<ReceivedGiftEvent>(OnReceviedGift);
                        break;
                    case 12:
                        RGame.removeListener<CharacterRarirtyChangedEvent>(OnHeroRarityUp);
                        break;
                    case 13:
                        RGame.removeListener<CharacterRankUpEvent>(OnHeroRankUp);
                        break;
                    case 100:
                        RGame.removeListener<BuildingRankUpEvent>(OnBuildingRanklUp);
                        break;
                    case 101:
                        RGame.removeListener<CharacterRankUpEvent>(OnHeroRankUp);
                        break;
                    case 102:
                        RGame.removeListener<CharacterRarirtyChangedEvent>(OnHeroRarityUp);
                        break;
                    case 103:
                        RGame.removeListener<PetRankUpEvent>(OnPetRankUp);
                        break;
                    case 14:
                        RGame.removeListener<PetRankUpEvent>(OnPetRankUp);
                        break;
                    case QuestData.EventType.ARTIFACT_USE:
                        RGame.removeListener<RollArtifactEvent>(OnRollArtifact);
                        break;
                    case QuestData.EventType.UNLOCK_ANY_SKIN:
                        RGame.removeListener<UnlockSkinEvent>(OnUnlockSkin);
                        break;
                    case QuestData.EventType.ARTIFACT_ROLL_COUNT:
                        RGame.removeListener<RollArtifactEvent>(OnRollArtifact);
                        break;
                    case QuestData.EventType.OPEN_CHEST:
                        RGame.removeListener<OpenChestEvent>(OnOpenChest);
                        break;
                    case QuestData.EventType.OPEN_COIN_POT:
                        RGame.removeListener<OpenHiddenObject>(OnOpenHiddenObject);
                        break;
                    case QuestData.EventType.CRITICAL_DEAL:
                        RGame.removeListener<DoCritHitEvent>(OnDoCritHit);
                        break;
                    case QuestData.EventType.SPENT_GOLD:
                        RGame.removeListener<CurrencyChangeEvent>(OnGoldChanged);
                        break;
                    case QuestData.EventType.ARCHIVED_EQUIPMENT:
                        RGame.removeListener<EquipmentArchivedEvent>(OnEquipmentAchived);
                        break;
                    case QuestData.EventType.ARTIFACT_MYTH:
                        RGame.removeListener<RollArtifactEvent>(OnRollArtifact);
                        break;
                    case QuestData.EventType.UNLOCK_ANY_CHARACTER:
                        RGame.removeListener<CharacterUnlockedEvent>(OnCharacterUnlocked);
                        break;
                }
            }

        }

        /// <summary>
        /// Recomputes the snapshot-style counters from current game state. The handlers called here
        /// ignore their argument apart from the artifact myth flag, which is why null events are
        /// passed. Each handler still checks countType, so only the matching one acts. An
        /// ARTIFACT_ROLL_COUNT counter gains one for each non-myth artifact event passed here.
        /// </summary>
        public void ManualCheck()
        {
            OnRollArtifact(new RollArtifactEvent(true));
            OnRollArtifact(new RollArtifactEvent(false));
            OnHeroRankUp(new CharacterRankUpEvent(null));
            OnHeroRarityUp(null);
            OnBuildingRanklUp(null);
            OnPetRankUp(null);
            OnCharacterUnlocked(null);
        }

        /// <summary>
        /// Adds the event's number, which can be more than one per event.
        /// </summary>
        private void OnEquipmentAchived(EquipmentArchivedEvent e)
        {
            if (countType == QuestData.EventType.ARCHIVED_EQUIPMENT)
            {          
                AddCount(e.number);
            }
        }

        /// <summary>
        /// Counts only currency id 0 with a positive change, added straight to the big counter. A
        /// change of -300, or any change in another currency, is ignored. onProgressChanged is not
        /// fired here and CurrentCount does not move.
        /// </summary>
        private void OnGoldChanged(CurrencyChangeEvent e)
        {
            if (countType != QuestData.EventType.SPENT_GOLD)
            {
                return;
            }
            if (e.currencyId != 0 || e.additionalValueBig.CompareTo(0f) <= 0)
            {
                return;
            }
            mCurrentCountBig.AddValue(e.additionalValueBig);
        }

        /// <summary>
        /// Adds one per critical hit. The countType check repeats the subscription filter, as in
        /// the other single-event handlers.
        /// </summary>
        private void OnDoCritHit(DoCritHitEvent e)
        {
            if (countType == QuestData.EventType.CRITICAL_DEAL)
            {
                AddCount(1);
            }
        }

        private void OnOpenHiddenObject(OpenHiddenObject e)
        {
            if (countType == QuestData.EventType.OPEN_COIN_POT)
            {
                AddCount(1);
            }
        }

        private void OnOpenChest(OpenChestEvent e)
        {
            if (countType == QuestData.EventType.OPEN_CHEST)
            {
                AddCount(1);
            }
        }

        /// <summary>
        /// Counts only TYPE_SKIN unlocks whose skin base data has an EventType other than -1. A
        /// skin lookup that returns null adds nothing.
        /// </summary>
        private void OnUnlockSkin(UnlockSkinEvent e)
        {
            if (countType != QuestData.EventType.UNLOCK_ANY_SKIN)
            {
                return;
            }
            if(e.skinType != CharacterSkinData.TYPE_SKIN)
            {
                return;
            }

            SkinData skinData = GameData.skinGroup.GetSkin(e.id, e.skinType);
            if (skinData != null
                && skinData.baseData.EventType != -1)
            {
                AddCount(1);
            }
        }

        /// <summary>
        /// Non-myth events set ARTIFACT_USE to the number of used slots and add one to
        /// ARTIFACT_ROLL_COUNT. Myth events set ARTIFACT_MYTH to CountUsedSlot(true). Any other
        /// count type is unaffected.
        /// </summary>
        private void OnRollArtifact(RollArtifactEvent e)
        {
            if (!e.isMyth)
            {
                if (countType == QuestData.EventType.ARTIFACT_USE)
                {
                    int count = GameData.artifactGroup.CountUsedSlot();
                    SetCount(count);
                }
                else if (countType == QuestData.EventType.ARTIFACT_ROLL_COUNT)
                {
                    AddCount(1);
                }
            }
            else if (countType == QuestData.EventType.ARTIFACT_MYTH)
            {
                int count = GameData.artifactGroup.CountUsedSlot(true);
                SetCount(count);
            }
        }

        private void OnStageChanged(StageChangeEvent e)
        {
            if(countType == QuestData.EventType.STAGE_REACHED)
            {
                // Only forward movement counts, by the number of stages gained: 12 to 15 adds 3,
                // while 15 to 10 or 15 to 15 adds nothing.
                if (e.currentStage <= e.previousStage)
                {
                    return;
                }
                AddCount(e.currentStage - e.previousStage);
            }
        }

        private void OnWentHome(GoHomeEvent e)
        {
            if (countType == QuestData.EventType.GO_HOME)
            {
                AddCount(1);
            }
        }

        private void OnCourierCatched(CourierCatchedEvent e)
        {
            if (countType == QuestData.EventType.CATCH_COURIER)
            {
                AddCount(1);
            }
        }

        private void OnQuestCompleted(QuestCompletedEvent e)
        {
            // Only TYPE_NORMAL quests count, so completing a TYPE_FIXED quest does not advance
            // this counter.
            if (countType == QuestData.EventType.FINISHED_ANY_QUEST
                && e.data.baseData.type == QuestData.TYPE_NORMAL)
            {
                AddCount(1);
            }
        }

        private void OnEnemyKilled(EnemyKilledEvent e)
        {
            // A targetId of -1 accepts any enemy; otherwise only kills whose id equals targetId
            // count.
            if (countType == QuestData.EventType.KILL_ENEMY)
            {
                //check if need special enemy
                if(targetId == -1 || e.id == targetId)
                {
                    AddCount(1);
                }
            }
        }

        private void OnEquipmentBroken(EquipmentBrokenEvent e)
        {
            if (countType == QuestData.EventType.EQUIPMENT_BROKEN)
            {
                int number = 0;
                // Sums every entry: breakNumbers [2, 0, 3] adds 5. An empty list still calls
                // AddCount(0), which notifies.
                foreach (int broken in e.breakNumbers)
                {
                    number += broken;
                }

                AddCount(number);
            }
        }

        private void OnEquipmentCrafted(EquipmentCraftedEvent e)
        {
            if (countType == QuestData.EventType.EQUIPMENT_CRAFTED)
            {
                AddCount(1);
            }
        }

        private void OnCharacterUseSkill(CharacterUseSkillEvent e)
        {
            if (countType == QuestData.EventType.CHARACTER_USED_SKILLS)
            {
                AddCount(1);
            }
        }

        private void OnUseSpecialAttack(UseSpecialAttackEvent e)
        {
            if (countType == QuestData.EventType.USE_SPECIAL_ATTACK)
            {
                AddCount(1);
            }
        }
    
        private void OnCharacterHeal(CharacterHealEvent e)
        {
            if (countType == QuestData.EventType.CHARACTER_HEALED)
            {
                AddCount(1);
            }
        }

        /// <summary>
        /// Type 13 counts heroes whose rank is at least conditionNumber: ranks [1, 4, 6] with
        /// conditionNumber 4 give 2. Type 101 reports the target hero's rank, or, when targetId is
        /// -1, the highest rank among all heroes (0 if there are none).
        /// </summary>
        private void OnHeroRankUp(CharacterRankUpEvent e)
        {
            if (countType == 13)
            {
                int number = 0;
                foreach (HeroData hero in GameData.heroesGroup.GetHeroes())
                {
                    if (hero.rank >= conditionNumber)
                    {
                        ++number;
                    }
                }
                SetCount(number);
            }
            else if (countType == 101)
            {
                HeroData hero;
                if(targetId != -1)
                {
                    hero = GameData.heroesGroup.getHero(targetId);
                    SetCount(hero.rank);
                }
                else
                {
                    int highestRank = 0;
                    foreach (HeroData h in GameData.heroesGroup.GetHeroes())
                    {
                        if (h.rank > highestRank)
                        {
                            highestRank = h.rank;
                        }
                    }
                    SetCount(highestRank);
                }
            }
        }

        /// <summary>
        /// Same pattern as OnHeroRankUp, applied to rarity. Type 12 counts heroes at or above
        /// conditionNumber; type 102 reports the target's rarity or the highest rarity.
        /// </summary>
        private void OnHeroRarityUp(CharacterRarirtyChangedEvent e)
        {
            if (countType == 12)
            {
                int number = 0;
                foreach (HeroData hero in GameData.heroesGroup.GetHeroes())
                {
                    if (hero.rarity >= conditionNumber)
                    {
                        ++number;
                    }
                }
                SetCount(number);
            }
            else if (countType == 102)
            {
                HeroData hero;
                if(targetId != -1)
                {
                    hero = GameData.heroesGroup.getHero(targetId);
                    SetCount(hero.rarity);
                }
                else
                {
                    int highestRarity = 0;
                    foreach(HeroData h in GameData.heroesGroup.GetHeroes())
                    {
                        if(h.rarity > highestRarity)
                        {
                            highestRarity = h.rarity;
                        }
                    }
                    SetCount(highestRarity);
                }
            }
        }

        private void OnReceviedGift(ReceivedGiftEvent e)
        {
            if (countType == QuestData.EventType.GIFT_RECEIVED)
            {
                AddCount(1);
            }
        }

        /// <summary>
        /// Type 10 counts buildings ranked at least conditionNumber. Type 100 reports the target
        /// building's rank, or the highest building rank when targetId is -1.
        /// </summary>
        private void OnBuildingRanklUp(BuildingRankUpEvent e)
        {
            if (countType == 10)
            {
                int number = 0;
                foreach(BuildingData building in GameData.buildingGroup.GetBuildings())
                {
                    if(building.rank >= conditionNumber)
                    {
                        ++number;
                    }
                }
                SetCount(number);
            }
            else if (countType == 100)
            {
                BuildingData building;
                if (targetId != -1)
                {
                    building = GameData.buildingGroup.GetBuildingById(targetId);
                    SetCount(building.rank);
                }
                else
                {
                    int highestRank = 0;
                    foreach (BuildingData b in GameData.buildingGroup.GetBuildings())
                    {
                        if (b.rank > highestRank)
                        {
                            highestRank = b.rank;
                        }
                    }
                    SetCount(highestRank);
                }
            }
        }

        /// <summary>
        /// Type 14 counts unlocked pets and does not read conditionNumber. Type 103 reports the
        /// target pet's rank, or the highest pet rank when targetId is -1.
        /// </summary>
        private void OnPetRankUp(PetRankUpEvent e)
        {
            if(countType == 14)
            {
                int number = 0;
                foreach (PetData pet in GameData.petsGroup.GetPets())
                {
                    if(pet.IsUnlocked())
                    {
                        ++number;
                    }
                }
                SetCount(number);
            }
            else if (countType == 103)
            {
                PetData pet;
                if(targetId != -1)
                {
                    pet = GameData.petsGroup.GetPet(targetId);
                    SetCount(pet.rank);
                }
                else
                {
                    int highestRank = 0;
                    foreach (PetData p in GameData.petsGroup.GetPets())
                    {
                        if (p.rank > highestRank)
                        {
                            highestRank = p.rank;
                        }
                    }
                    SetCount(highestRank);
                }
            }
        }

        /// <summary>
        /// Recounts unlocked heroes from scratch each time, so the value is a total rather than the
        /// number of unlock events seen.
        /// </summary>
        private void OnCharacterUnlocked(CharacterUnlockedEvent e)
        {
            if(countType == QuestData.EventType.UNLOCK_ANY_CHARACTER)
            {
                int count = 0;
                var all = GameData.heroesGroup.GetHeroes();
                for (int i = 0; i < all.Count; ++i)
                {
                    if (all[i].isUnlocked())
                    {
                        ++count;
                    }
                }
                SetCount(count);
            }
        }
    }
}
