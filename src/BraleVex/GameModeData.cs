/*
 * Keeps one game mode's saved state as child data of a DataGroup: the current wave, the equipped
 * hero ids, the equipped king id, the run's start time in Unix seconds and a boss-leave flag. Wave
 * changes go through setCurrentWave, which saves the wave and, on a change of stage, clears the
 * flag, calls the onStageChanged delegate and then the OnStageChanged hook. The virtual rule
 * methods give defaults that subclasses override, and the rest of the class reads them: equipHero
 * is capped by getTotalHeroCanEquip, resetGame uses the starting levels and base currency, and the
 * power-up and artifact getters check their enable flags. Shared game state comes from the
 * GameData singleton.
 */
using System;
using System.Collections.Generic;
using ralderix;

namespace BraleVex
{
    /// <summary>
    /// A game mode and its saved progress: the current wave (ten waves a stage, the tenth a boss), the heroes
    /// and the king equipped, when the run started. The virtual rules are the normal game's; a mode such as
    /// DungeonGameMode overrides them.
    /// </summary>
    public class GameModeData : DataGroup
    {
        /// <summary>
        /// The line-up cap: getTotalHeroCanEquip never returns more than this.
        /// </summary>
        private const int MAX_HEROES_EQUIPPED = 4;
        /// <summary>
        /// Read only by the default getGameModeDuration.
        /// </summary>
        private const int BOSS_FIGHT_SECONDS = 30;

        private IntegerData mCurrentWave;
        private IntArrayString mEquippedHeroes;
        private IntegerData mEquippedKing;
        private LongData mStartSeconds;
        private BoolData mBossLeave;

        /// <summary>
        /// Called with the new stage only when setCurrentWave crosses a stage boundary, before the
        /// OnStageChanged hook.
        /// </summary>
        public Action<int> onStageChanged;

        public int currentStage
        {
            get { return getCurrentStage(); }
        }

        public GameModeData(int pId) : base(pId)
        {
            mCurrentWave = addData(new IntegerData(0, 1));
            mEquippedHeroes = addData(new IntArrayString(1, -1));
            // -1 marks no king; NormalGameMode.postLoad equips the first unlocked leader while the
            // id is below 0.
            mEquippedKing = addData(new IntegerData(2, -1));
            mStartSeconds = addData(new LongData(3));
            mBossLeave = addData(new BoolData(4));
        }

        protected GameData gameData
        {
            // Looked up on every access, so subclasses always read the current singleton.
            get { return GameData.getInstance(); }
        }

        #region Rules (the normal game's)

        // one slot per unlocked hero (the line-up grows as heroes unlock), up to the most the field holds
        public virtual int getTotalHeroCanEquip()
        {
            // With 2 heroes unlocked this gives 2 slots; with 6 unlocked it gives 4.
            return Math.Min(gameData.heroesGroup.getTotalHeroUnlocked(), MAX_HEROES_EQUIPPED);
        }

        public virtual bool isOfflineGoldEnable() { return true; }
        public virtual bool isArtifactEnable() { return true; }
        public virtual bool showObjective() { return true; }
        public virtual bool isPowerUpEnable() { return true; }
        public virtual bool isPrestigeEnable() { return true; }
        // no last stage
        public virtual int getMaxGameModeStage() { return -1; }
        public virtual int getEnemyLevelPerStage() { return 1; }
        // seconds to beat a boss
        public virtual int getGameModeDuration() { return BOSS_FIGHT_SECONDS; }
        public virtual int getStartingHeroLevel() { return 1; }
        public virtual int getStartingKingLevel() { return 1; }
        public virtual int getStartingEnemyLevel() { return 1; }
        public virtual int getBaseCurrencyId() { return IDs.CURRENCY_GOLD; }
        /// <summary>
        /// The base rules define no extra rule values, so every id reads 0.
        /// </summary>
        public virtual float getRuleValue(int pId) { return 0; }
        /// <summary>
        /// GetPowerUps passes this id to the shop, so the base game id is this data's own id.
        /// </summary>
        public virtual int getGameId() { return getId(); }

        public virtual WaveData getWaveData(int pWave)
        {
            return gameData.waveManager.getWaveData(pWave);
        }

        public virtual int getMaxOfflineSeconds()
        {
            // The normal game's offline cap is the castle's.
            return gameData.buildingGroup.castleData.GetMaxOfflineSeconds();
        }

        public virtual void startGame()
        {
        }

        public virtual void endGame()
        {
        }

        #endregion

        #region Progress

        public override void postLoad()
        {
            base.postLoad();
            // the first run starts with the first game
            if (mStartSeconds.getValue() <= 0)
            {
                // Without this, getPlaySeconds would read 0 until the first reset.
                mStartSeconds.setValue(GetNowSeconds());
            }
        }

        public int getCurrentWave()
        {
            return mCurrentWave.getValue();
        }

        public int getCurrentStage()
        {
            return LogicGeneral.calcStage(getCurrentWave());
        }

        public void setCurrentWave(int pWave)
        {
            // The wave and stage are read before the write so they can be compared with the new
            // ones.
            int previousWave = getCurrentWave();
            int previousStage = getCurrentStage();
            mCurrentWave.setValue(pWave);
            mCurrentWave.save();

            int stage = getCurrentStage();
            // The boss-leave flag is cleared here because a new stage starts fresh, with no boss
            // fight left behind.
            if (stage != previousStage)
            {
                mBossLeave.setValue(false);
                if (onStageChanged != null)
                {
                    onStageChanged(stage);
                }
                // The hook runs after the delegate; NormalGameMode uses it to record the highest
                // stage.
                OnStageChanged(previousStage, stage);
            }
            else if (pWave < previousWave && LogicGeneral.isBossWave(previousWave))
            {
                // back from the boss wave to the waves before it
                mBossLeave.setValue(true);
            }
        }

        /// <summary>
        /// Called with the previous stage and the new one; the default does nothing.
        /// </summary>
        protected virtual void OnStageChanged(int pPreviousStage, int pStage)
        {
        }

        public bool isBossNotPassed()
        {
            // True while the player sits on a boss wave, so the boss of this stage has not been
            // beaten yet.
            return LogicGeneral.isBossWave(getCurrentWave());
        }

        public bool isBossLeave()
        {
            return mBossLeave.getValue();
        }

        public float getPlaySeconds()
        {
            // For example, a start at 1000 and a current time of 1090 give 90; a start that is
            // unset gives 0.
            return mStartSeconds.getValue() > 0 ? GetNowSeconds() - mStartSeconds.getValue() : 0;
        }

        /// <summary>Starts the run again from wave 1; pResetCharacters also brings heroes and king back to the starting levels.</summary>
        public void resetGame(bool pResetCharacters)
        {
            if (pResetCharacters)
            {
                gameData.skillTreeGroup.prestige();
                // The level formula is (start - 1) * 10 + 1: a starting level of 1 gives level 1,
                // and 2 gives 11.
                gameData.leadersGroup.prestige().levelUpAllUnlockHeroToLevel((getStartingKingLevel() - 1) * 10 + 1);
                gameData.heroesGroup.prestige().levelUpAllUnlockHeroToLevel((getStartingHeroLevel() - 1) * 10 + 1);
                // Only the base currency is cleared, gold in the normal game; other currencies are
                // kept.
                gameData.currencyGroup.ClearCurrency(getBaseCurrencyId());
            }

            // The start time and flag are reset before setCurrentWave(1), and save() afterwards
            // stores them with the wave.
            mStartSeconds.setValue(GetNowSeconds());
            mBossLeave.setValue(false);
            setCurrentWave(1);
            save();
        }

        private static long GetNowSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        #endregion

        #region Line-up

        public int getTotalEquippedHeroes()
        {
            return mEquippedHeroes.getTotalValues();
        }

        public int getEquippedHeroIdAt(int pIndex)
        {
            return mEquippedHeroes.getValueAt(pIndex);
        }

        public bool isHeroEquipped(int pHeroId)
        {
            return mEquippedHeroes.containValue(pHeroId);
        }

        public int getIndexOfHeroInEquippedList(int pHeroId)
        {
            return mEquippedHeroes.getIndexOf(pHeroId);
        }

        /// <summary>Puts the hero into the next free slot.</summary>
        public void equipHero(int pHeroId)
        {
            // This does nothing if the hero is already equipped or every slot is full.
            if (!isHeroEquipped(pHeroId) && getTotalEquippedHeroes() < getTotalHeroCanEquip())
            {
                mEquippedHeroes.addValue(pHeroId);
                mEquippedHeroes.save();
            }
        }

        /// <summary>Puts the hero into slot pSlot, in place of the one there.</summary>
        public void equipHero(int pSlot, int pHeroId)
        {
            // A slot past the end falls back to appending: with 2 equipped, slot 3 adds the hero
            // at index 2, if the checks above allow it.
            if (pSlot < getTotalEquippedHeroes())
            {
                mEquippedHeroes.setValueAt(pSlot, pHeroId);
                mEquippedHeroes.save();
            }
            else
            {
                equipHero(pHeroId);
            }
        }

        public void equipKing(int pKingId)
        {
            // The id is stored and saved as given; no unlock check is made here.
            mEquippedKing.setValue(pKingId);
            mEquippedKing.save();
        }

        public int getEquippedKingId()
        {
            return mEquippedKing.getValue();
        }

        public bool HasUpgradableHero()
        {
            int currencyId = getBaseCurrencyId();
            List<IHeroData> characters = new List<IHeroData>();
            for (int i = 0; i < getTotalEquippedHeroes(); i++)
            {
                characters.Add(gameData.heroesGroup.getHero(getEquippedHeroIdAt(i)));
            }
            // The equipped king is checked together with the heroes; a lookup that returns null,
            // as for the -1 no-king id, is skipped below.
            characters.Add(gameData.leadersGroup.GetLeader(getEquippedKingId()));

            foreach (IHeroData character in characters)
            {
                // This returns true as soon as any hero or the king can pay for a level-up at its
                // current level in the mode's base currency.
                if (character != null && gameData.currencyGroup.CanPay(currencyId, character.getLevelUpCost(character.getLevel())))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Power-ups and artifacts

        private List<PowerUpData> GetPowerUps()
        {
            // A new list is fetched on each call, so every getter below queries the shop again;
            // when power-ups are disabled the list is empty.
            return isPowerUpEnable() ? gameData.shopItemGroup.GetPowerups(false, getGameId()) : new List<PowerUpData>();
        }

        public int getTotalPowerUps()
        {
            return GetPowerUps().Count;
        }

        public PowerUpData getPowerUpByIndex(int pIndex)
        {
            List<PowerUpData> powerUps = GetPowerUps();
            // An index outside the list returns null instead of throwing.
            return pIndex >= 0 && pIndex < powerUps.Count ? powerUps[pIndex] : null;
        }

        public PowerUpData getPowerUpById(int pId)
        {
            // Returns null when no power-up has this id.
            return GetPowerUps().Find(p => p.getId() == pId);
        }

        public ArtifactGroup getArtifactManager()
        {
            // Null when artifacts are disabled, and getArtifactValue then reads 0.
            return isArtifactEnable() ? gameData.artifactGroup : null;
        }

        public float getArtifactValue(int pAttributeId)
        {
            ArtifactGroup artifacts = getArtifactManager();
            return artifacts != null ? artifacts.GetAttributeValue(pAttributeId) : 0;
        }

        #endregion
    }
}
