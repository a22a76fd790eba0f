/*
 * Gathers static game-rule calculations: applying rewards to player data, weighted random picks,
 * predictive aiming, percentage and growth formulas, wave and stage numbering, power and gold
 * sums, offline gold and world choice. CollectReward reads each group from the GameData singleton
 * and changes the reward in place to record what was granted. calcOfflineGold chains the hero sums
 * and per-wave sums into a wave-by-wave simulation. calcWorld keeps two static fields between
 * calls, so its result depends on earlier calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ralderix;
using Utilities.Common;

namespace BraleVex
{
    public class LogicGeneral
    {
        /// <summary>
        /// Both fields start at -1, so the first calcWorld call always records a value. They are
        /// shared by every caller for the life of the process.
        /// </summary>
        private static int mLastStageSwitchWorld = -1;
        private static int mCurrentWorld = -1;

        /// <summary>
        /// Applies the rewards in list order and returns the same list. Entries can be changed in
        /// place, for example a random id resolved or a rarity defaulted. An entry for which
        /// CollectReward returned null stays in the list, though nothing was granted for it.
        /// </summary>
        public static List<RewardInfo> CollectRewards(List<RewardInfo> pRewards)
        {
            for (int i = 0; i < pRewards.Count; i++)
            {
                CollectReward(pRewards[i]);
            }
            return pRewards;
        }

        /// <summary>
        /// Dispatches on pReward.type to the matching group in GameData and returns the same
        /// object, updated to show what was granted. It returns null only when a hero, equipment or
        /// pet pick or lookup finds nothing, and that happens before anything is added. A type with
        /// no case changes nothing. An id of -1 asks for a random pick for hero cards, gear, full
        /// gear sets and pets.
        /// </summary>
        public static RewardInfo CollectReward(RewardInfo pReward)
        {
            GameData _gameData = GameData.getInstance();
            CurrencyGroup _currencyGroup = _gameData.currencyGroup;
            ShopItemGroup _shopItemGroup = _gameData.shopItemGroup;
            HeroesGroup _heroesGroup = _gameData.heroesGroup;
            int _type = pReward.type;
            switch (_type)
            {
                case RewardInfo.TYPE_CURRENCY:
                    {
                        // This path runs only for currency id 0 with no big amount. The gold
                        // becomes calcCurrentWaveGold times amount, so amount 3 gives three times
                        // that value, and the result is stored back on the reward.
                        if (pReward.id == 0 && pReward.bigAmount == null)
                        {
                            // Calculation for main currency is special, so we dont touch
                            pReward.bigAmount = GameManager.instance.calcCurrentWaveGold().Multiply(pReward.amount);
                        }
                        // A non-zero bigAmount takes precedence over amount; when bigAmount is
                        // absent or zero the int amount is used, and when both are zero nothing is
                        // added.
                        if (pReward.bigAmount != null && pReward.bigAmount.CompareTo(0) != 0)
                        {
                            _currencyGroup.addCurrency(pReward.id, pReward.bigAmount);
                        }
                        else if (pReward.amount != 0)
                        {
                            _currencyGroup.addCurrency(pReward.id, pReward.amount);
                        }
                    }
                    break;
                case RewardInfo.TYPE_CHEST:
                    _shopItemGroup.AddChestToStock(pReward.id, pReward.amount);
                    break;
                case RewardInfo.TYPE_HERO_CARD:
                    // A concrete id is granted directly; -1 picks a random hero, whose id is
                    // written back onto the reward before the cards are added.
                    if (pReward.id != -1)
                    {
                        _heroesGroup.AddHeroCard(pReward.id, pReward.amount);
                    }
                    else
                    {
                        HeroData _randomHero = _heroesGroup.GetRandomHero();
                        if (_randomHero == null)
                        {
                            return null;
                        }
                        pReward.id = _randomHero.getId();
                        _heroesGroup.AddHeroCard(pReward.id, pReward.amount);
                    }
                    break;
                case RewardInfo.TYPE_POWERUP_CHANCE:
                    _shopItemGroup.UnlockPowerUp(pReward.id);
                    break;
                case RewardInfo.TYPE_POWERUP:
                    _shopItemGroup.AddPowerUp(pReward.id, pReward.amount);
                    break;
                case RewardInfo.TYPE_POWERUP_DURATION:
                    _shopItemGroup.AddPowerUpDuration(pReward.id, pReward.amount);
                    break;
                case RewardInfo.TYPE_NORMAL_PACK:
                    _shopItemGroup.AddNormalPack(pReward.id, pReward.amount);
                    break;
                case RewardInfo.TYPE_BUNDLE_PACK:
                    _shopItemGroup.AddBundlePack(pReward.id, pReward.amount);
                    break;
                case RewardInfo.TYPE_FLASH_PACK:
                    _shopItemGroup.AddFlashPack(pReward.id, pReward.amount);
                    break;
                case RewardInfo.TYPE_GEAR:
                    {
                        // On -1 a random equipment is picked, otherwise it is looked up by id. The
                        // resolved id is written back, and a rarity of -1 becomes 1 before the
                        // items are added.
                        EquipmentData _equipment = null;
                        if (pReward.id == -1)
                        {
                            _equipment = _gameData.equipmentGroup.GetRandom();
                        }
                        else
                        {
                            _equipment = _gameData.equipmentGroup.GetEquipment(pReward.id);
                        }
                        if (_equipment == null)
                        {
                            return null; // Maybe reach max level, so exit
                        }
                        pReward.id = _equipment.getId();
                        if (pReward.rarity == -1) pReward.rarity = 1;
                        _equipment.Add(pReward.rarity, pReward.amount);
                    }
                    break;
                case RewardInfo.TYPE_FULL_GEAR_SET:
                    // Resolves the hero as gear does, at random on -1. It then adds amount at the
                    // given rarity to each entry of GetAllGears, and returns null if the hero or
                    // its list is missing.
                    HeroData _hero = null;
                    if (pReward.id == -1)
                    {
                        _hero = _heroesGroup.GetRandomHero();
                    }
                    else
                    {
                        _hero = _heroesGroup.getHero(pReward.id);
                    }
                    if (_hero == null)
                    {
                        return null; // Maybe reach max level, so exit
                    }
                    List<EquipmentData> _allEquipment = _hero.GetAllGears();
                    if (_allEquipment == null)
                    {
                        return null;
                    }
                    pReward.id = _hero.getId();
                    if (pReward.rarity == -1) pReward.rarity = 1;
                    foreach (EquipmentData equip in _allEquipment)
                    {
                        equip.Add(pReward.rarity, pReward.amount);
                    }
                    break;
                case RewardInfo.TYPE_PET:
                    // On -1 a random pet is picked, otherwise it is looked up by id; the resolved
                    // id is written back before Collect receives the amount.
                    PetData _pet = null;
                    if (pReward.id == -1)
                    {
                        _pet = _gameData.petsGroup.GetRandom();
                    }
                    else
                    {
                        _pet = _gameData.petsGroup.GetPet(pReward.id);
                    }
                    if (_pet == null)
                    {
                        return null; // Maybe reach max level, so exit
                    }
                    pReward.id = _pet.getId();
                    _pet.Collect(pReward.amount);
                    break;
                case RewardInfo.TYPE_UNLOCK_LEADER:
                    // An id of -1 unlocks nothing, and the reward is still returned rather than
                    // null.
                    if (pReward.id != -1)
                    {
                        _gameData.leadersGroup.UnlockLeader(pReward.id);
                    }
                    break;
                case RewardInfo.TYPE_UNLOCK_FEATURE:
                    _gameData.UnlockFeature(pReward.id);
                    break;
                case RewardInfo.TYPE_UNLOCK_BUILDING:
                    _gameData.buildingGroup.UnlockBuilding(pReward.id);
                    break;
                case RewardInfo.TYPE_UNLOCK_HERO_SKIN:
                    // Each skin case looks up the id under its own SkinType and skips unlocking
                    // when nothing is found; the reward is returned either way.
                    SkinData _heroSkin = _gameData.skinGroup.GetSkin(pReward.id, SkinType.HeroSkin);
                    if (_heroSkin != null)
                    {
                        _heroSkin.Unlock();
                    }
                    break;
                case RewardInfo.TYPE_UNLOCK_LEADER_SKIN:
                    SkinData _leaderSkin = _gameData.skinGroup.GetSkin(pReward.id, SkinType.LeaderSkin);
                    if (_leaderSkin != null)
                    {
                        _leaderSkin.Unlock();
                    }
                    break;
                case RewardInfo.TYPE_UNLOCK_PET_SKIN:
                    SkinData _petSkin = _gameData.skinGroup.GetSkin(pReward.id, SkinType.PetSkin);
                    if (_petSkin != null)
                    {
                        _petSkin.Unlock();
                    }
                    break;
            }
            return pReward;
        }

        /// <summary>
        /// Example: rank 3 gives 100*3 + 2^2 = 304, and rank 1 gives 101. Mathf.Pow's result is
        /// cast to int, so rank 0 gives 0 + (int)0.5 = 0.
        /// </summary>
        public static int CalcFoodToUpgradePet(int pRank)
        {
            return 100 * pRank + (int)Mathf.Pow(2.0f, pRank - 1); // pRank*100+2^(pRank - 1)
        }

        /// <summary>
        /// Pick a random number (index) from an array of number, each with its own chances/probalilities
        /// </summary>
        /// <param name="chances">array of chances/probabilties</param>
        /// <returns>number (index) picked</returns>
        public static int CalcRandomWithChances(float[] chances)
        {
            int result = 0;
            float total = 0;

            for (int i = 0; i < chances.Length; i++)
            {
                total += chances[i];
            }
            // Draws a point in [0, total] and returns the first index whose running sum exceeds
            // it. Example: chances {1, 3} give total 4, and a draw of 2.5 is passed only at index
            // 1 (sum 4). An empty or all-zero array, or a draw equal to total, leaves result at 0.
            float range = UnityEngine.Random.Range(0, total);

            float currentRange = 0;
            for (int i = 0; i < chances.Length; i++)
            {
                currentRange += chances[i];
                if (currentRange > range)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps an event to its currency. GetRelevantEvent below is the inverse over the same five
        /// pairs, and both return -1 for anything else.
        /// </summary>
        public static int GetRelevantCurrency(int pEventType)
        {
            switch (pEventType)
            {
                case GameEvent.EVENT_BUILDING: return CurrencyGroup.CURRENCY_CONSTRUCTION;
                case GameEvent.EVENT_BOOST_ADD_ATTACK_SPEED: return CurrencyGroup.CURRENCY_BOOSTER_ADD_ATTACK_SPEED;
                case GameEvent.EVENT_BOOST_ADD_ATTACK_DAMAGE: return CurrencyGroup.CURRENCY_BOOSTER_ADD_ATTACK_DAMAGE;
                case GameEvent.EVENT_BOOST_ADD_GOLD_PERCENT: return CurrencyGroup.CURRENCY_BOOSTER_ADD_GOLD_PERCENT;
                case GameEvent.EVENT_BOOST_ADD_SPEED: return CurrencyGroup.CURRENCY_BOOSTER_ADD_SPEED;
                default: return -1;
            }
        }

        public static int GetRelevantEvent(int pCurrency)
        {
            switch (pCurrency)
            {
                case CurrencyGroup.CURRENCY_CONSTRUCTION: return GameEvent.EVENT_BUILDING;
                case CurrencyGroup.CURRENCY_BOOSTER_ADD_ATTACK_SPEED: return GameEvent.EVENT_BOOST_ADD_ATTACK_SPEED;
                case CurrencyGroup.CURRENCY_BOOSTER_ADD_ATTACK_DAMAGE: return GameEvent.EVENT_BOOST_ADD_ATTACK_DAMAGE;
                case CurrencyGroup.CURRENCY_BOOSTER_ADD_GOLD_PERCENT: return GameEvent.EVENT_BOOST_ADD_GOLD_PERCENT;
                case CurrencyGroup.CURRENCY_BOOSTER_ADD_SPEED: return GameEvent.EVENT_BOOST_ADD_SPEED;
                default: return -1;
            }
        }

        /// <summary>
        /// Returns a random id without granting anything: hero cards and full gear sets both draw a
        /// hero, gear draws equipment, and pets draw a pet. Other types, or an empty draw, give -1,
        /// which CollectReward itself reads as a request for a random pick.
        /// </summary>
        public static int GetRandomRewardId(int pRewardType)
        {
            GameData _gameData = GameData.getInstance();
            switch (pRewardType)
            {
                case RewardInfo.TYPE_HERO_CARD:
                    HeroData _heroData = _gameData.heroesGroup.GetRandomHero();
                    if (_heroData == null) return -1;
                    return _heroData.getId();
                case RewardInfo.TYPE_GEAR:
                    EquipmentData _equipData = _gameData.equipmentGroup.GetRandom();
                    if (_equipData == null) return -1;
                    return _equipData.getId();
                case RewardInfo.TYPE_PET:
                    PetData _petData = _gameData.petsGroup.GetRandom();
                    if (_petData == null) return -1;
                    return _petData.getId();
                case RewardInfo.TYPE_FULL_GEAR_SET:
                    HeroData _heroData2 = _gameData.heroesGroup.GetRandomHero();
                    if (_heroData2 == null) return -1;
                    return _heroData2.getId();
            }
            return -1;
        }

        public static Vector2 getEllipseRange(float pRange)
        {
            return new Vector2(pRange, pRange * 0.5f);
        }

        /// <summary>
        /// Both arguments are ints, so Unity's integer overload runs, giving a whole number from 1
        /// to 4 (the maximum is exclusive) widened to float.
        /// </summary>
        static float PredictiveAimWildGuessAtImpactTime()
        {
            return UnityEngine.Random.Range(1, 5);
        }

        /// <summary>
        /// Builds a quadratic in the impact time from the distance d, the target speed |v| and the
        /// cosine between the target's velocity and the target-to-muzzle direction: a = s^2 -
        /// |v|^2, b = 2 d |v| cos, c = -d^2. It outputs a firing velocity and the chosen time. It
        /// returns false whenever it falls back to a guessed time, and then the velocity is
        /// rescaled to projectileSpeed.
        /// </summary>
        public static bool predictiveAim(Vector3 muzzlePosition, float projectileSpeed, Vector3 targetPosition, Vector3 targetVelocity, float gravity, out Vector3 projectileVelocity, out float pTime, float pPersonalScale = -1)
        {
            // Equal points give no direction, so a random direction at full speed with time 0 is
            // returned as a hit.
            if (muzzlePosition == targetPosition)
            {
                projectileVelocity = projectileSpeed * (UnityEngine.Random.rotation * Vector3.forward);
                pTime = 0;
                return true;
            }

            float projectileSpeedSquared = projectileSpeed * projectileSpeed;
            float targetSpeedSquared = targetVelocity.sqrMagnitude;
            float targetSpeed = Mathf.Sqrt(targetSpeedSquared);
            Vector3 displacement = muzzlePosition - targetPosition;
            float displacementSquared = displacement.sqrMagnitude;
            float displacementDistance = Mathf.Sqrt(displacementSquared);
            Vector3 displacementDirection = displacement;
            displacementDirection.Normalize();
            Vector3 targetVelocityDirection = targetVelocity;
            targetVelocityDirection.Normalize();
            float projectileTargetRelativeSpeed = Vector3.Dot(displacementDirection, targetVelocityDirection);
            bool intersectionAtPresentPossible = true;
            float impactTime;
            // When the speeds match, a is about zero and the equation reduces to b t + c = 0,
            // giving t = d / (2 |v| cos). A non-positive cosine gives no positive time, so the
            // guess is used.
            if (Mathf.Approximately(projectileSpeedSquared, targetSpeedSquared))
            {
                if (projectileTargetRelativeSpeed > 0)
                {
                    impactTime = 0.5f * displacementDistance / (targetSpeed * projectileTargetRelativeSpeed);
                }
                else
                {
                    intersectionAtPresentPossible = false;
                    impactTime = PredictiveAimWildGuessAtImpactTime();
                }
            }
            else
            {
                float a = projectileSpeedSquared - targetSpeedSquared;
                float b = 2f * displacementDistance * targetSpeed * projectileTargetRelativeSpeed;
                float c = -displacementSquared;
                float discriminant = b * b - 4f * a * c;
                if (discriminant < 0)
                {
                    intersectionAtPresentPossible = false;
                    impactTime = PredictiveAimWildGuessAtImpactTime();
                }
                else
                {
                    // Both roots are scaled by personalScale, which is 0.95 unless a positive
                    // override is passed, before one is chosen.
                    float personalScale = pPersonalScale > 0 ? pPersonalScale : 0.95f;
                    float sqrtDiscriminant = Mathf.Sqrt(discriminant);
                    float t1 = personalScale * (-b + sqrtDiscriminant) / a;
                    float t2 = personalScale * (-b - sqrtDiscriminant) / a;
                    // The smaller root is preferred, with the larger as fallback when the smaller
                    // is not positive; if neither is positive, the guess is used.
                    impactTime = Mathf.Min(t1, t2);
                    if (impactTime < Mathf.Epsilon)
                    {
                        impactTime = Mathf.Max(t1, t2);
                    }
                    if (impactTime < Mathf.Epsilon)
                    {
                        intersectionAtPresentPossible = false;
                        impactTime = PredictiveAimWildGuessAtImpactTime();
                    }
                }
            }
            // -displacement runs from muzzle to target, so this is the target velocity plus the
            // offset to the target's current position spread over impactTime.
            projectileVelocity = targetVelocity - displacement / impactTime;
            if (!intersectionAtPresentPossible)
            {
                projectileVelocity = projectileSpeed * projectileVelocity.normalized;
            }

            // With non-zero gravity, 0.5 * gravity * impactTime is added upward, with its length
            // capped at 1000.5 times projectileSpeed. pTime receives the same impactTime either
            // way.
            if (!Mathf.Approximately(gravity, 0))
            {
                Vector3 gravityVector = gravity * Vector3.down;
                Vector3 compensation = 0.5f * gravityVector * impactTime;
                float gravityMaxSpeed = 1000.5f * projectileSpeed;
                if (compensation.magnitude > gravityMaxSpeed)
                {
                    compensation = gravityMaxSpeed * compensation.normalized;
                }
                projectileVelocity -= compensation;
            }
            pTime = impactTime;
            return intersectionAtPresentPossible;
        }

        public static float calcPercentage(float pCurrentValue, float pPercentage)
        {
            return pCurrentValue * pPercentage / 100f;
        }

        public static BigNumberAlpha calcPercentage(BigNumberAlpha pCurrentValue, BigNumberAlpha pPercentage)
        {
            return pCurrentValue * pPercentage / 100f;
        }

        /// <summary>
        /// A non-positive percentage returns a newly constructed BigNumberAlpha, and exactly 100
        /// returns pCurrentValue itself without arithmetic. Other values go through the
        /// BigNumberAlpha overload, so 15 on 200 gives 30.
        /// </summary>
        public static BigNumberAlpha calcPercentage(BigNumberAlpha pCurrentValue, float pPercentage)
        {
            if (pPercentage <= 0) return new BigNumberAlpha();
            BigNumberAlpha _retVal = pCurrentValue;
            if (pPercentage != 100)
            {
                _retVal = calcPercentage(pCurrentValue, BigNumberAlpha.Create(pPercentage));
            }
            return _retVal;
        }

        /// <summary>
        /// Ten waves per stage, counted from 1: waves 1 to 10 are stage 1, wave 11 starts stage 2,
        /// and wave 25 is stage 3.
        /// </summary>
        public static int calcStage(int pWave)
        {
            return ((pWave - 1) / 10) + 1;
        }

        /// <summary>
        /// Gives the position within the stage in tenths: wave 13 gives 0.3, wave 20 gives 1.0, and
        /// wave 21 gives 0.1.
        /// </summary>
        public static float calcStageProgress(int pCurrentWave)
        {
            return (((pCurrentWave - 1) % 10) + 1) / 10f;
        }

        /// <summary>
        /// Progress reaches 1 only on the last wave of a stage, so waves 10, 20, 30 and so on
        /// count.
        /// </summary>
        public static bool isBossWave(int pCurrentWave)
        {
            return calcStageProgress(pCurrentWave) >= 1;
        }

        /// <summary>
        /// Returns the last wave of the stage that holds currentWave. Example: wave 23 gives 22/10
        /// = 2, then 2*10 + 10 = 30. The division is integer before floorToInt, and the clamp makes
        /// low or negative inputs give 10.
        /// </summary>
        public static int calcBossWave(int currentWave)
        {
            int _range = 10;
            int _stage = MathUtils.floorToInt(((currentWave - 1) / _range));
            if (_stage < 0) _stage = 0;
            return (_stage * _range) + 1 + _range - 1;
        }

        /// <summary>
        /// Multiplies the base attribute by (1 + pItemBonus), pUpgradeGrowth^(level-1),
        /// pLevelGrowth^(bigLevel-1), pRankGrowth^(rank-1) and (1 + pArtifactBonus). The bonuses
        /// are fractions, so 0.2 adds 20%. Each power becomes 1 when its exponent is below 1 or its
        /// growth is not positive. Example with the defaults: base 10, level 3, getBigLevel
        /// returning 1 and rank 2 give 10 * 1.6^2 * 1.5 = 38.4. A base of 0 or less gives 0.
        /// </summary>
        public static BigNumberAlpha getValue(IHeroData pData,
                                                         int pAttId,
                                                         int pLevel,
                                                         int pRank,
                                                         float pItemBonus = 0,
                                                         float pArtifactBonus = 0,
                                                         float pLevelGrowth = 6f,
                                                         float pUpgradeGrowth = 1.6f,
                                                         float pRankGrowth = 1.5f)
        {
            int _level = pLevel;
            int _levelBigMilestone = pData.getBigLevel(_level);
            float _originalValue = pData.GetAttributeValue(pAttId);
            if (_originalValue > 0)
            {
                float _levelGrowth = pLevelGrowth;
                float _upgradeGrowth = pUpgradeGrowth;
                float _rankGrowth = pRankGrowth;
                BigNumberAlpha _levelMilestoneBuff = _levelBigMilestone > 1 && _levelGrowth > 0 ? BigNumberAlpha.Pow(_levelGrowth, _levelBigMilestone - 1) : BigNumberAlpha.One;
                BigNumberAlpha _upgradeBuff = (_level > 1 && _upgradeGrowth > 0) ? BigNumberAlpha.Pow(_upgradeGrowth, _level - 1) : BigNumberAlpha.One;
                BigNumberAlpha _rankBuff = (pRank > 1 && _rankGrowth > 0) ? BigNumberAlpha.Pow(_rankGrowth, pRank - 1) : BigNumberAlpha.One;
                float _itemBonusPercent = pItemBonus + 1;
                float _artifactsBonusPercent = pArtifactBonus + 1;
                return (new BigNumberAlpha(_originalValue)) * _itemBonusPercent
                                                            * _upgradeBuff
                                                            * _levelMilestoneBuff
                                                            * _rankBuff
                                                            * _artifactsBonusPercent; ;
            }
            return new BigNumberAlpha(0);
        }

        /// <summary>
        /// Counts milestone blocks from 1: level 25 with milestone 10 gives 3, level 10 gives 1,
        /// and level 11 gives 2.
        /// </summary>
        public static int getBigLevel(int pLevel, int pLevelMilestone)
        {
            return (((pLevel - 1) / pLevelMilestone) + 1);
        }

        /// <summary>
        /// True when attribute 2, or else attribute 149, exists with a positive value.
        /// </summary>
        public static bool hasMelee(IHeroData pData)
        {
            Attribute _attr = pData.GetAttribute(2);
            if (_attr != null && _attr.value > 0)
            {
                return true;
            }
            _attr = pData.GetAttribute(149);
            if (_attr != null && _attr.value > 0)
            {
                return true;
            }
            return false;
        }

        public static bool hasRange(IHeroData pData)
        {
            Attribute _attr = pData.GetAttribute(5);
            return _attr != null && _attr.value > 0;
        }

        /// <summary>
        /// True when the next level falls into a higher big level than the current one, according
        /// to pData's own getBigLevel.
        /// </summary>
        public static bool isReachLevelMilestone(IHeroData pData)
        {
            return pData.getBigLevel(pData.getLevel() + 1) > pData.getBigLevel(pData.getLevel());
        }

        /// <summary>
        /// Reads the x and y components and weights the y difference by 3 (9 once squared).
        /// Example: dx 3 and dy 1 give sqrt(9 + 9), about 4.24.
        /// </summary>
        public static float getBattleDistance(Vector3 p1, Vector3 p2)
        {
            float _dx = p2.x - p1.x;
            float _dz = p2.y - p1.y;
            return MathUtils.sqrt(_dx * _dx + _dz * _dz * 9); // Ratio z /x = 3
        }
        /// <summary>
        /// The bonus is in percent: 100 with 25 gives 125, and -50 halves the value. With 0 the
        /// input is returned unchanged; the float overload below works the same way.
        /// </summary>
        public static BigNumberAlpha calcBuffValue(BigNumberAlpha pOrignValue, float pBonusPercentage)
        {
            if (pBonusPercentage != 0) return pOrignValue * (1 + (pBonusPercentage / 100));
            return pOrignValue;
        }

        public static float calcBuffValue(float pOrignValue, float pBonusPercentage)
        {
            if (pBonusPercentage != 0) return pOrignValue * (1 + (pBonusPercentage / 100));
            return pOrignValue;
        }

        /// <summary>
        /// Scales stage^1.5 so that stage 30 gives 200; stage 120 gives 200 * 4^1.5 = 1600. A stage
        /// of 0 or less gives 0.
        /// </summary>
        public static float calcResetHolyDrop(long pStage)
        {
            if (pStage > 0)
            {
                float _progress = pStage / 30f;
                return 200 * MathUtils.pow(_progress, 1.5f);
            }
            return 0;
        }

        /// <summary>
        /// Sums, over spawn entries with positive quantity, each enemy's power at pStage times its
        /// quantity; the stage is passed where the unit methods take a level. calcWaveHp and
        /// calcWaveGold repeat this loop for hit points and bounty.
        /// </summary>
        public static BigNumberAlpha calcWavePower(WaveData pData, UnitGroup pGroup, int pStage)
        {
            BigNumberAlpha _wavePower = BigNumberAlpha.Zero;
            List<EnemyWaveInfo> _spawns = pData.getSpawnsData();
            for (int i = 0; i < _spawns.Count; i++)
            {
                EnemyWaveInfo _enemyInfo = _spawns[i];
                int _quantity = _enemyInfo.quantity;
                if (_quantity > 0)
                {
                    BigNumberAlpha _enemyPower = pGroup.getUnitById(_enemyInfo.enemyId).calcPowerByLevel(pStage);
                    _wavePower = _wavePower + (_enemyPower * _quantity);
                }
            }
            return _wavePower;
        }

        public static BigNumberAlpha calcWaveHp(WaveData pData, UnitGroup pGroup, int pStage)
        {
            BigNumberAlpha _hp = BigNumberAlpha.Zero;
            List<EnemyWaveInfo> _spawns = pData.getSpawnsData();
            for (int i = 0; i < _spawns.Count; i++)
            {
                EnemyWaveInfo _enemyInfo = _spawns[i];
                int _quantity = _enemyInfo.quantity;
                if (_quantity > 0)
                {
                    CharacterData _enemy = pGroup.getUnitById(_enemyInfo.enemyId);
                    _hp = _hp + (_enemy.getHeroData().getHpByLevel(pStage) * _quantity);
                }
            }
            return _hp;
        }

        public static BigNumberAlpha calcWaveGold(WaveData pData, UnitGroup pGroup, int pStage)
        {
            BigNumberAlpha _gold = BigNumberAlpha.Zero;
            List<EnemyWaveInfo> _spawns = pData.getSpawnsData();
            for (int i = 0; i < _spawns.Count; i++)
            {
                EnemyWaveInfo _enemyInfo = _spawns[i];
                int _quantity = _enemyInfo.quantity;
                if (_quantity > 0)
                {
                    CharacterData _enemy = pGroup.getUnitById(_enemyInfo.enemyId);
                    _gold = _gold + (_enemy.calcBountyByLevel(pStage) * _quantity);
                }
            }
            return _gold;
        }
        /// <summary>
        /// Sums over the equipped heroes. A positive pSpecLevel replaces each hero's own level, so
        /// every hero is valued at that one level; calcHeroAtk follows the same pattern.
        /// </summary>
        public static BigNumberAlpha calcHeroPower(GameModeData pData, UnitGroup pGroup, int pSpecLevel = -1)
        {
            BigNumberAlpha _heroPower = BigNumberAlpha.Zero;
            int _count = pData.getTotalEquippedHeroes();
            for (int i = 0; i < _count; i++)
            {
                int _heroId = pData.getEquippedHeroIdAt(i);
                CharacterData _hero = pGroup.getUnitById(_heroId);
                _heroPower = _heroPower + _hero.calcPowerByLevel(pSpecLevel > 0 ? pSpecLevel : _hero.getHeroData().getLevel());
            }
            return _heroPower;
        }

        public static BigNumberAlpha calcHeroAtk(GameModeData pData, UnitGroup pGroup, int pSpecLevel = -1)
        {
            BigNumberAlpha _heroAtk = BigNumberAlpha.Zero;
            int _count = pData.getTotalEquippedHeroes();
            for (int i = 0; i < _count; i++)
            {
                int _heroId = pData.getEquippedHeroIdAt(i);
                CharacterData _hero = pGroup.getUnitById(_heroId);
                _heroAtk = _heroAtk + _hero.calcAtkByLevel(pSpecLevel > 0 ? pSpecLevel : _hero.getHeroData().getLevel());
            }
            return _heroAtk;
        }

        /// <summary>
        /// Simulates waves one by one from pSpecWave, or from the current wave. Each wave costs 20
        /// s plus the longer of enemy HP over hero attack and enemy power over hero power, and it
        /// earns that wave's gold. The loop stops once hero power is not above twice the wave's
        /// power or the seconds left do not cover the wave. Returns null if hero attack or power is
        /// not positive.
        /// </summary>
        public static BigNumberAlpha calcOfflineGold(float pOfflineSeconds, GameModeData pGameMode, UnitGroup pHerogroup, UnitGroup pEnemyGroup, int pSpecHeroLevel = -1, int pSpecWave = -1)
        {
            // Calc offline time
            BigNumberAlpha _offlineSecond = BigNumberAlpha.Create(pOfflineSeconds);
            BigNumberAlpha _timxePerRound = BigNumberAlpha.Create(20); // 20s
                                                                       // Calc hero power:
            int _simTime = pSpecWave > 0 ? pSpecWave : pGameMode.getCurrentWave();
            BigNumberAlpha _goldCollection = null;
            BigNumberAlpha _goldPerWave = BigNumberAlpha.Zero;
            BigNumberAlpha _heroAtk = calcHeroAtk(pGameMode, pHerogroup, pSpecHeroLevel);
            BigNumberAlpha _heroPower = calcHeroPower(pGameMode, pHerogroup, pSpecHeroLevel);
            if (_heroAtk.CompareTo(0) > 0 && _heroPower.CompareTo(0) > 0)
            {
                _goldCollection = BigNumberAlpha.Zero;
                BigNumberAlpha _timePerWave;
                while (true)
                {
                    WaveData _waveData = GameData.getInstance().waveManager.getWaveData(_simTime);
                    int _stage = LogicGeneral.calcStage(_simTime);
                    // Calculating time to kill
                    BigNumberAlpha _enemiesHP = LogicGeneral.calcWaveHp(_waveData, pEnemyGroup, _stage);
                    BigNumberAlpha _enemiesPower = LogicGeneral.calcWavePower(_waveData, pEnemyGroup, _stage);
                    _goldPerWave = LogicGeneral.calcWaveGold(_waveData, pEnemyGroup, _stage);
                    BigNumberAlpha _timeToKillHp = _enemiesHP / _heroAtk;
                    BigNumberAlpha _timeToKillPower = _enemiesPower / _heroPower;
                    BigNumberAlpha _timeToKill = _timeToKillHp.CompareTo(_timeToKillPower) >= 0 ? _timeToKillHp : _timeToKillPower;
                    _timePerWave = _timxePerRound + _timeToKill;
                    // Check condition:
                    BigNumberAlpha _powerHpRatio = _enemiesPower * 2f;
                    if (_heroPower.CompareTo(_powerHpRatio) > 0 && _offlineSecond.CompareTo(_timePerWave) >= 0)
                    {
                        _offlineSecond -= _timePerWave;
                        _goldCollection += _goldPerWave;
                        _simTime++;
                    }
                    else
                    {
                        break;
                    }
                }
                // Leftover seconds earn a share of the last computed wave, the one that stopped
                // the loop. Example: 100 s with 30 s waves worth 10 gold clears 3 waves for 30
                // gold, and the remaining 10 s add 10 * 10 / 30, about 3.3.
                if (_offlineSecond.CompareTo(BigNumberAlpha.Zero) > 0)
                {
                    _goldCollection = _goldCollection + _goldPerWave * _offlineSecond / _timePerWave;
                }
            }
            return _goldCollection;
        }

        /// <summary>
        /// Below stage 120 the world is stage / 40 in integer division: stages 1 to 39 give 0, 40
        /// to 79 give 1, and 80 to 119 give 2. From stage 120 on, a new world is drawn each time
        /// the stage lands in a different 40-stage block from the last recorded switch. If the draw
        /// equals the current world it is bumped by one, wrapping past 2 to 0. Within a block the
        /// previous world stays, and the first call at 120 or above always draws.
        /// </summary>
        public static int calcWorld(int pWave)
        {
            int _oldWorld = mCurrentWorld;
            int _stage = LogicGeneral.calcStage(pWave);
            int _driftStage = 120;
            if (_stage >= _driftStage)
            {
                int _oldWorldId = MathUtils.floorToInt(mLastStageSwitchWorld / 40);
                int _newWorldId = MathUtils.floorToInt(_stage / 40);
                if (_oldWorldId != _newWorldId)
                {
                    mLastStageSwitchWorld = _stage;
                    _oldWorld = MathUtils.random(0, 2); // Lottery here
                    if (_oldWorld == mCurrentWorld)
                    {
                        _oldWorld++;
                        if (_oldWorld > 2) _oldWorld = 0;
                    }
                }
            }
            else
            {
                _oldWorld = MathUtils.floorToInt(_stage / 40);
            }
            // Recording the stage on every change gives later calls the block to compare against.
            if (mCurrentWorld != _oldWorld)
            {
                mLastStageSwitchWorld = _stage;
                mCurrentWorld = _oldWorld;
            }
            return _oldWorld;
        }
    }
}
