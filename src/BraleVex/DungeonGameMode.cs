/*
 * Configures a game mode whose hero slots, stage count, levels, duration and waves all come from
 * the attached DungeonData, so DungeonData must be set before any of these overrides run.
 * startGame turns off internal saving for the skill tree, leaders and heroes groups, prestiges
 * them, levels them to the starting levels, clears currency 12 and resets the game. endGame clears
 * the same currency and reloads normal-mode data.
 */
using UnityEngine;

namespace BraleVex
{
	public class DungeonGameMode : GameModeData
	{
		public DungeonData DungeonData { get; set; }

		public DungeonGameMode (int pId) : base (pId) {
			
		}

		/*
		 * Override Region
		 */ 

		public override int getTotalHeroCanEquip () {
			return DungeonData.baseData.numberOfHeroes;
		}

		public override bool isOfflineGoldEnable() {return false;}
		public override bool isArtifactEnable() {return false;}
		public override bool showObjective() {return false;}
		public override bool isPowerUpEnable() {return true;}
		public override bool isPrestigeEnable() {return false;}

		public override int getMaxGameModeStage()
		{
			return DungeonData.baseData.numberOfStage;
		}

		public override int getEnemyLevelPerStage()
		{
			return DungeonData.baseData.levelPerStage;
		}

		public override int getGameModeDuration()
		{
			return DungeonData.baseData.time;
		}

		public override int getStartingHeroLevel()
		{
			return DungeonData.baseData.startingHeroLevel;
		}

		public override int getStartingKingLevel()
		{
			return DungeonData.baseData.startingKingLevel;
		}

		public override int getStartingEnemyLevel()
		{
			return DungeonData.baseData.startingEnemyLevel;
		}

		public override WaveData getWaveData(int pWave)
		{
			return DungeonData.getWaveData (pWave);
		}

		public override int getBaseCurrencyId () {
			return 12;
		}

		public override void startGame () {
			GameData gameData = GameData.getInstance ();

			// Internal saving is disabled first, so it is already off when the prestige and
			// level-up calls below change these groups.
			gameData.skillTreeGroup.setInternalSaveEnable (false);
			gameData.leadersGroup.setInternalSaveEnable (false);
			gameData.heroesGroup.setInternalSaveEnable (false);
			
			// Prestige comes before the level-ups below, so the level-ups start from the prestiged
			// state.
			gameData.skillTreeGroup.prestige ();
			gameData.leadersGroup.prestige ();
			gameData.heroesGroup.prestige ();

			// A starting level L becomes unit level (L - 1) * 10 + 1, so starting level 3 gives
			// level 21 and starting level 1 gives level 1.
			gameData.leadersGroup.levelUpAllUnlockHeroToLevel ((getStartingKingLevel () - 1) * 10 + 1);
			gameData.heroesGroup.levelUpAllUnlockHeroToLevel ((getStartingHeroLevel () - 1) * 10 + 1);

			gameData.currencyGroup.ClearCurrency (12);
			resetGame (false);
		}

		public override void endGame () {
			GameData gameData = GameData.getInstance ();
			// Clears the same currency that startGame cleared before handing back to the normal
			// mode's data.
			gameData.currencyGroup.ClearCurrency (12);
			gameData.gamePlayGroup.GameModeManager.NormalGame.reloadNormalModeData ();
		}

		/// <summary>
		/// A rule id listed in the dungeon's rules takes its value from the arena group's battle
		/// rule with that id; any other id falls back to the base mode's value.
		/// </summary>
		public override float getRuleValue (int pId) {
			var rules = DungeonData.baseData.rules;
			for (int i = 0; i < rules.Length; ++i) {
				var rule = rules [i];
				if (rule == pId) {
					return GameData.getInstance ().arenaGroup.GetBattleRule (pId).value;
				}
			}

			return base.getRuleValue (pId);
		}

		public override int getGameId () {
			return 1;
		}

		public override int getMaxOfflineSeconds () {
			return -1;
		}
	}
}
