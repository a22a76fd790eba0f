/*
 * Runs one battle at a time for the current GameModeData. Awake builds the pools and one UnitGroup
 * per side from GameData. startGame then frees the pools, fills the ally slots through
 * refreshEquip and spawns the mode's saved wave. Each frame Update ticks the pools, the clock, the
 * mode's power-ups and the slots, and updateWave moves on through nextWave once the wave's enemy
 * list has emptied. nextWave either spawns the following wave or ends a dungeon. The king's fall
 * (onTowerDestroy) or prestige sets the over state and restarts through ieRestart after a pause;
 * battle work in Update happens only in the running state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BraleVex.UI;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// The battle of the "Game" scene: the king and the heroes of the current game mode (spawned by the slots
    /// of AlliesEquipManager through PoolsManager), the waves of enemies (GameModeData.getWaveData), the
    /// boss fight, defeat, the end of a dungeon and prestige. Ticks what it owns each frame.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// The values of mGameState; only RUNNING is public, for callers of isGameState.
        /// </summary>
        private const int GAME_STATE_NONE = 0;
        public const int GAME_STATE_RUNNING = 1;
        private const int GAME_STATE_OVER = 2;

        // the slot of the wave data (WaveData) that holds the stage's boss
        private const int ENEMY_BOSS_SLOT = 4;
        /// <summary>
        /// Pause between a wave's last enemy leaving the list and nextWave; updateWave counts it
        /// down with the game delta.
        /// </summary>
        private const float SECONDS_BEFORE_NEXT_WAVE = 1f;
        /// <summary>
        /// Wait before ieRestart calls startGame again; WaitForSeconds runs on Unity's scaled time.
        /// </summary>
        private const float SECONDS_BEFORE_RESTART = 2f;
        /// <summary>
        /// Vertical band the characters stand in: allies take one of four lanes inside it, enemies
        /// a y spread over it.
        /// </summary>
        private const float GROUND_MIN_Y = -3.5f;
        private const float GROUND_MAX_Y = 0.5f;

        /// <summary>
        /// Set in Awake, and cleared in OnDestroy only while it still points at this object, so
        /// destroying an older manager doesn't clear a newer one.
        /// </summary>
        public static GameManager instance;

        public CameraFollower cameraFollower;
        public GameTimerController gameTimerController;

        [SerializeField]
        private PoolsManager mPoolsManager;
        [SerializeField]
        private TapController mTapController;
        [SerializeField]
        private Transform mBackgroundView;

        /// <summary>
        /// Set by startGame; refreshEquip and calcCurrentWaveGold fall back on GameData's current
        /// mode while it is null.
        /// </summary>
        private GameModeData mGameMode;
        private int mGameState = GAME_STATE_NONE;

        /// <summary>
        /// Built once in Awake: the data of each hero, king and enemy, looked up by id when
        /// spawning and when counting gold.
        /// </summary>
        private UnitGroup mHeroUnits, mKingUnits, mEnemyUnits;
        /// <summary>
        /// Ids of the enemies flagged as bosses, in enemiesGroup's order; spawnEnemy picks one of
        /// them per stage.
        /// </summary>
        private List<int> mBossIds;
        private AlliesEquipManager mAlliesEquipManager;
        private GameCharacterController mKing;

        private WaveData mCurrentWave;
        /// <summary>
        /// The current wave's enemies still alive. WaveData.spawn fills it, updateWave and
        /// onEnemyRemovedFromList prune it, and the wave ends when it is empty.
        /// </summary>
        private List<GameCharacterController> mWaveEnemies = new List<GameCharacterController>();
        /// <summary>
        /// Allies spawned since the last frame, whose spawn events Update raises together.
        /// </summary>
        private List<GameCharacterController> mSpawnedAllies = new List<GameCharacterController>();
        /// <summary>
        /// True once a wave put at least one enemy on the field, so an empty list before or between
        /// spawns doesn't count as a won wave.
        /// </summary>
        private bool mWaveSpawned;
        private float mSecondsToNextWave;

        private BackgroundController mBackground;
        /// <summary>
        /// With no background yet, refreshBackground builds one whatever world is asked.
        /// </summary>
        private int mBackgroundWorld = -1;

        // the scene sets the parts below; without it (no scene content) the battle makes its own pools and clock
        private void Awake()
        {
            instance = this;
            if (mPoolsManager == null)
            {
                // A pools manager made here takes the shared PrefabCollection and parents its
                // characters to this object.
                mPoolsManager = gameObject.AddComponent<PoolsManager>();
                mPoolsManager.prefabCollection = PrefabCollection.instance;
                mPoolsManager.battleView = transform;
            }
            if (gameTimerController == null)
            {
                gameTimerController = gameObject.AddComponent<GameTimerController>();
            }
            // The pools must exist before any startGame; createPools keeps this manager so it can
            // call back onEnemyRemovedFromList.
            mPoolsManager.createPools(this);
            createUnits();
            // Paired with the removeListener in OnDestroy.
            RGame.addListener<CharacterLevelUpEvent>(onCharacterLevelUp);
        }

        private void OnDestroy()
        {
            RGame.removeListener<CharacterLevelUpEvent>(onCharacterLevelUp);
            if (instance == this)
            {
                instance = null;
            }
        }

        private void createUnits()
        {
            // Each hero, king and enemy of GameData becomes a CharacterData in its group; enemies
            // flagged as bosses also record their id.
            GameData gameData = GameData.getInstance();
            mHeroUnits = new UnitGroup();
            foreach (HeroData hero in gameData.heroesGroup.GetHeroes())
            {
                mHeroUnits.addData(CharacterData.create(hero));
            }
            mKingUnits = new UnitGroup();
            foreach (LeaderData king in gameData.leadersGroup.GetLeaders())
            {
                mKingUnits.addData(CharacterData.create(king));
            }
            mEnemyUnits = new UnitGroup();
            mBossIds = new List<int>();
            foreach (EnemyData enemy in gameData.enemiesGroup.getEnemies())
            {
                mEnemyUnits.addData(CharacterData.create(enemy));
                if (enemy.isBoss())
                {
                    mBossIds.Add(enemy.getId());
                }
            }
        }

        #region Game flow

        /// <summary>Builds the battle of pMode from its saved progress: line-up, wave, timer.</summary>
        public void startGame(GameModeData pMode)
        {
            // Stops a queued ieRestart or ieSpawnWave, so a pending restart can't run startGame a
            // second time.
            StopAllCoroutines();
            mGameMode = pMode;
            setGameState(GAME_STATE_NONE);
            // Every bullet, ally and enemy goes back to its pool before the new line-up. Effects
            // are freed only when InGameFxManager exists, since freeAllFx calls it directly.
            mPoolsManager.freeAllBullet();
            mPoolsManager.freeAllAllies();
            mPoolsManager.freeAllEnemies();
            if (InGameFxManager.getInstance())
            {
                mPoolsManager.freeAllFx();
            }
            mKing = null;
            mWaveEnemies.Clear();
            mWaveSpawned = false;
            // Dropping the equip manager makes refreshEquip build fresh slots for this mode.
            mAlliesEquipManager = null;
            refreshEquip(true);
            if (mTapController)
            {
                mTapController.init(this);
                mTapController.resetTap();
            }

            // In a normal game the clock runs only on a boss wave: spawnWave starts or stops it,
            // and the check after the spawn stops it again when the saved wave is not a boss wave.
            gameTimerController.stopCooldown();
            if (!isNormalGame())
            {
                // a dungeon is a race against its clock
                gameTimerController.startCooldown(mGameMode.getGameModeDuration());
            }

            // Running is set before the spawn and before BattleInitializedEvent, so the listeners
            // see a running game.
            setGameState(GAME_STATE_RUNNING);
            spawnWave(true);
            showOfflineGold();
            RGame.raiseEvent(new BattleInitializedEvent());
            if (isNormalGame() && !LogicGeneral.isBossWave(mGameMode.getCurrentWave()))
            {
                gameTimerController.stopCooldown();
            }
        }

        public void setGameState(int pState)
        {
            mGameState = pState;
            // Going over also stops the clock's cooldown, whatever mode is running.
            if (pState == GAME_STATE_OVER)
            {
                gameTimerController.stopCooldown();
            }
        }

        public bool isGameState(int pState)
        {
            return mGameState == pState;
        }

        public bool isGameRunning()
        {
            return mGameState == GAME_STATE_RUNNING;
        }

        private bool isNormalGame()
        {
            return mGameMode.getGameId() == IDs.MODE_NORMAL;
        }

        private void Update()
        {
            // The offline clock takes real time and ticks even with no battle running. Everything
            // after it uses GameProperties' game delta, which need not equal Time.deltaTime.
            float realDelta = Time.deltaTime;
            float gameDelta = GameProperties.getInstance().getGameTimeDelta();
            GameData.getInstance().offlineGroup.onManagedUpdated(realDelta);
            if (!isGameRunning())
            {
                return;
            }

            mPoolsManager.onManagedUpdate(gameDelta);
            gameTimerController.onManagedUpdated(gameDelta);
            int powerUps = mGameMode.getTotalPowerUps();
            for (int i = 0; i < powerUps; i++)
            {
                mGameMode.getPowerUpByIndex(i).onManagedUpdated(gameDelta);
            }
            // Checked again because the ticks above can change the state; the slots and the wave
            // are then left alone.
            if (isGameRunning())
            {
                mAlliesEquipManager.update(gameDelta);
                // the allies spawned together are announced once all stand: an ally's aura reaches those spawned before it
                mSpawnedAllies.ForEach(c => RGame.raiseEvent(new GameCharacterSpawn(c)));
                mSpawnedAllies.Clear();
                updateWave(gameDelta);
            }
        }

        /// <summary>Back to wave 1 with the heroes, the king and the skills at their starting levels; holy drops are the caller's.</summary>
        public void prestige()
        {
            // A mode without prestige ignores the call entirely.
            if (!mGameMode.isPrestigeEnable())
            {
                return;
            }
            if (GiftManager.instance)
            {
                GiftManager.instance.Prestige();
            }
            GameData.getInstance().playTrackingGroup.CountPrestige();
            // The stage is read before resetGame(true) so that StageChangeEvent carries both the
            // new and the old stage.
            int previousStage = mGameMode.getCurrentStage();
            mGameMode.resetGame(true);
            RGame.raiseEvent(new GoHomeEvent());
            RGame.raiseEvent(new StageChangeEvent(mGameMode.getCurrentStage(), previousStage));
            // the new run starts after a pause: the caller hands out the old run's reward first
            setGameState(GAME_STATE_OVER);
            StartCoroutine(ieRestart());
        }

        /// <summary>The line-up of the current mode into the slots: pNewGame fills them afresh, else only changed slots are swapped.</summary>
        public void refreshEquip(bool pNewGame)
        {
            // Falls back on GameData's current mode when called before startGame sets one.
            GameModeData mode = mGameMode != null ? mGameMode : GameData.getInstance().CurrentGameMode();
            int heroes = mode.getTotalEquippedHeroes();
            if (mAlliesEquipManager == null)
            {
                // a slot for every hero of the game: the line-up can grow while the battle runs
                mAlliesEquipManager = new AlliesEquipManager(this, Math.Max(heroes, GameData.getInstance().heroesGroup.GetHeroes().Count));
            }

            // Slot 0 is the king's; each slot first drops the null entries of characters that had
            // no prefab, then is equipped.
            int total = mAlliesEquipManager.getMaxAlliesType();
            for (int i = 0; i < total; i++)
            {
                // a slot whose character had no prefab holds nothing to swap out
                mAlliesEquipManager.getSlotByIndex(i).mManageList.RemoveAll(c => c == null);
            }
            mAlliesEquipManager.equipAllies(0, mKingUnits.getUnitById(mode.getEquippedKingId()), pNewGame);
            for (int i = 1; i < total; i++)
            {
                // Slot i takes the hero equipped at i - 1, or null past the equipped count. For
                // example, with 3 equipped heroes and 5 slots, slots 1 to 3 get heroes 0 to 2 and
                // slot 4 gets null.
                CharacterData hero = i - 1 < heroes ? mHeroUnits.getUnitById(mode.getEquippedHeroIdAt(i - 1)) : null;
                mAlliesEquipManager.equipAllies(i, hero, pNewGame);
            }
            // the hero bar shows the slots as they now stand
            RGame.raiseEvent(new HeroEquipChangeEvent());
        }

        private void showOfflineGold()
        {
            OfflineGroup offline = GameData.getInstance().offlineGroup;
            // Nothing is shown when the mode has offline gold off or no offline time passed.
            float seconds = offline.getOfflineSeconds(true);
            if (!mGameMode.isOfflineGoldEnable() || seconds <= 0)
            {
                return;
            }
            // A negative max means no cap. For example, with a max of 3600 and 5000 s offline, the
            // gold is counted for 3600 s.
            int maxSeconds = mGameMode.getMaxOfflineSeconds();
            if (maxSeconds >= 0 && seconds > maxSeconds)
            {
                seconds = maxSeconds;
            }
            BigNumberAlpha gold = LogicGeneral.calcOfflineGold(seconds, mGameMode, mHeroUnits, mEnemyUnits);
            // No popup when the calculation returns null or no MainPanel is up.
            if (gold != null && MainPanel.instance)
            {
                MainPanel.instance.ShowOfflinePopup(gold, mGameMode.getCurrentStage());
            }
        }

        // a hero or the king levelled up with gold fights on with the stats of the new level
        private void onCharacterLevelUp(CharacterLevelUpEvent pEvent)
        {
            // A LeaderData event means the king, any other the equipped hero with that id. The
            // data check skips a controller now showing a different character.
            GameCharacterController character = pEvent.hero is LeaderData ? mKing : getHero(pEvent.hero.getId());
            if (character && character.getData().getHeroData() == pEvent.hero)
            {
                // Handing the controller its own data again makes it take the new level's stats.
                character.setData(character.getData(), true);
            }
        }

        #endregion

        #region Waves

        private void spawnWave(bool pJumpStage)
        {
            // Wave and stage come from the mode's saved progress; the wave's world picks both the
            // enemies' config and the background.
            int wave = mGameMode.getCurrentWave();
            int stage = mGameMode.getCurrentStage();
            bool bossWave = LogicGeneral.isBossWave(wave);
            int world = LogicGeneral.calcWorld(wave);
            GameData.getInstance().enemiesGroup.setEnemyConfig(getEnemyLevel(mGameMode), world);
            refreshBackground(world);

            mCurrentWave = mGameMode.getWaveData(wave);
            mCurrentWave.spawn(this, mWaveEnemies, bossWave);
            // With no enemies spawned the flag stays false, and updateWave does not advance the
            // wave.
            mWaveSpawned = mWaveEnemies.Count > 0;
            mSecondsToNextWave = SECONDS_BEFORE_NEXT_WAVE;
            if (mWaveSpawned && mKing)
            {
                // the king marches on to the wave
                mKing.setStandingPosition(getBattlePoint(mKing.transform.position.y));
            }

            // The boss is a spawn whose enemyId is the boss slot. In a normal game, only such a
            // spawn on a boss wave number starts the clock.
            bool hasBoss = mCurrentWave.getSpawnsData().Exists(e => e.enemyId == ENEMY_BOSS_SLOT);
            if (isNormalGame())
            {
                if (bossWave && hasBoss)
                {
                    gameTimerController.startCooldown(mGameMode.getGameModeDuration());
                }
                else
                {
                    gameTimerController.stopCooldown();
                }
            }
            // pJumpStage is true on a stage change and on the spawn from startGame.
            RGame.raiseEvent(new WaveChangeEvent(wave, stage, pJumpStage, hasBoss));
        }

        private static int getEnemyLevel(GameModeData pMode)
        {
            // Level = starting level + (stage - 1) * levels per stage. For example, start 5 with 3
            // per stage gives 5 + 3 * 3 = 14 on stage 4.
            return pMode.getStartingEnemyLevel() + (pMode.getCurrentStage() - 1) * pMode.getEnemyLevelPerStage();
        }

        private Vector3 getBattlePoint(float pY)
        {
            // The x of the first listed wave enemy, or the camera's right edge when there are
            // none, at the given height.
            return new Vector3(mWaveEnemies.Count > 0 ? mWaveEnemies[0].transform.position.x : cameraFollower.getRightEdgeX(), pY);
        }

        // the wave is won when every enemy it spawned is dead or gone
        private void updateWave(float pSecondsElapsed)
        {
            // Drops enemies that were deactivated or are no longer alive, whichever way they left.
            mWaveEnemies.RemoveAll(e => !e.gameObject.activeSelf || !e.getCharacterState().isAlive());
            // The pause counts only after a spawned wave has emptied. For example, with a delta of
            // 0.25 the next wave comes on the fourth empty frame (1 - 4 * 0.25 = 0).
            if (mWaveSpawned && mWaveEnemies.Count == 0)
            {
                mSecondsToNextWave -= pSecondsElapsed;
                if (mSecondsToNextWave <= 0)
                {
                    // Cleared first so one emptied wave can't call nextWave twice; spawnWave sets
                    // it again.
                    mWaveSpawned = false;
                    nextWave();
                }
            }
        }

        private void nextWave()
        {
            int wave = mGameMode.getCurrentWave();
            int nextWave = wave + 1;
            // after leaving the boss, the wave before it comes again until the player fights the boss
            if (!LogicGeneral.isBossWave(wave) && LogicGeneral.isBossWave(nextWave) && mGameMode.isBossLeave())
            {
                nextWave = wave;
            }
            int previousStage = mGameMode.getCurrentStage();
            int maxStage = mGameMode.getMaxGameModeStage();
            // A mode with a positive max stage ends with progress 1 once the next wave's stage
            // would pass it. Zero or less means the waves go on.
            if (maxStage > 0 && LogicGeneral.calcStage(nextWave) > maxStage)
            {
                endDungeon(1f);
                return;
            }
            mGameMode.setCurrentWave(nextWave);
            int stage = mGameMode.getCurrentStage();
            if (stage != previousStage)
            {
                RGame.raiseEvent(new StageChangeEvent(stage, previousStage));
            }
            // The new wave is marked as a stage jump only when the stage changed.
            spawnWave(stage != previousStage);
        }

        public void startFightBossNow()
        {
            if (!isGameRunning())
            {
                return;
            }
            // Jumps to the boss wave that calcBossWave gives for the current wave, then respawns.
            mGameMode.setCurrentWave(LogicGeneral.calcBossWave(mGameMode.getCurrentWave()));
            restartWave();
        }

        public void leaveBossFight()
        {
            if (!isGameRunning())
            {
                return;
            }
            int wave = mGameMode.getCurrentWave();
            // Only a boss wave steps back one wave; any other wave restarts as it is.
            if (LogicGeneral.isBossWave(wave))
            {
                mGameMode.setCurrentWave(wave - 1);
            }
            restartWave();
        }

        // the wave comes again on the next frame, after the button that asked for it
        private void restartWave()
        {
            // The list and the flag are cleared with the pool, so updateWave doesn't take the
            // freed wave as won before the respawn.
            mPoolsManager.freeAllEnemies();
            mWaveEnemies.Clear();
            mWaveSpawned = false;
            StartCoroutine(ieSpawnWave());
        }

        private IEnumerator ieSpawnWave()
        {
            yield return null;
            spawnWave(false);
        }

        public void onEnemyRemovedFromList(GameCharacterController pEnemy)
        {
            // Called by PoolsManager when an enemy leaves its alive list, so the wave list follows
            // it.
            mWaveEnemies.Remove(pEnemy);
        }

        /// <summary>A side lost its king (or the boss clock ran out): a dungeon ends, the normal game starts the wave again, off the boss.</summary>
        public void onTowerDestroy(GameCharacterType pType)
        {
            // Only the allies' loss counts, and only while running, so a second call after the
            // game is over does nothing.
            if (!isGameRunning() || pType != GameCharacterType.ALLIES)
            {
                return;
            }
            if (!isNormalGame())
            {
                DungeonGameMode dungeon = (DungeonGameMode)mGameMode;
                // Dungeon progress is the stages cleared over the total. For example, falling on
                // stage 3 of 5 gives (3 - 1) / 5 = 0.4.
                endDungeon((dungeon.getCurrentStage() - 1) / (float)dungeon.getMaxGameModeStage());
                return;
            }
            setGameState(GAME_STATE_OVER);
            int wave = mGameMode.getCurrentWave();
            // A loss on a boss wave steps back to the wave before it, so the restart is not on the
            // boss.
            if (LogicGeneral.isBossWave(wave))
            {
                mGameMode.setCurrentWave(wave - 1);
            }
            StartCoroutine(ieRestart());
        }

        private IEnumerator ieRestart()
        {
            yield return new WaitForSeconds(SECONDS_BEFORE_RESTART);
            startGame(mGameMode);
        }

        private void endDungeon(float pProgress)
        {
            setGameState(GAME_STATE_OVER);
            // The cast expects the mode to be a DungeonGameMode.
            DungeonGameMode dungeon = (DungeonGameMode)mGameMode;
            // Read before SetCompleted so the popup can tell whether this is the first clear.
            bool firstTime = !dungeon.DungeonData.IsCompleted;
            // Only full progress marks the dungeon completed; anything less just shows the result.
            if (pProgress >= 1)
            {
                dungeon.DungeonData.SetCompleted();
            }
            MainPanel.instance.ShowBattleResultPopup(dungeon.getGameId(), dungeon.DungeonData, pProgress, firstTime);
        }

        private void refreshBackground(int pWorld)
        {
            // The same world with a live background keeps it.
            if (pWorld == mBackgroundWorld && mBackground)
            {
                return;
            }
            mBackgroundWorld = pWorld;
            List<BackgroundController> backgrounds = isNormalGame() ? mPoolsManager.prefabCollection.backgrounds : mPoolsManager.prefabCollection.dungeonBackgrounds;
            if (mBackground)
            {
                Destroy(mBackground.gameObject);
            }
            if (backgrounds.Count > 0)
            {
                // The world wraps over the prefab list (world 7 with 3 backgrounds uses index 1).
                // The background is parented to mBackgroundView when one is set.
                mBackground = UIHelper.instantiate(backgrounds[pWorld % backgrounds.Count], mBackgroundView ? mBackgroundView : transform);
            }
        }

        #endregion

        #region Spawning

        /// <summary>Spawns the character of pSlot (the king in slot 0) behind the king; null when it has no prefab.</summary>
        public GameCharacterController spawnAllies(AlliesEquipSlot pSlot, bool pRespawn)
        {
            CharacterData data = pSlot.getData();
            PrefabCollection prefabs = mPoolsManager.prefabCollection;
            bool king = pSlot.isKingSlot();
            int id = data.getId();
            // An id at or past the prefab count has no prefab, so the slot gets null and
            // refreshEquip later drops it.
            if (id >= (king ? prefabs.getTotalKingsPrefab() : prefabs.getTotalAlliesPrefab()))
            {
                return null;
            }
            GameCharacterController character = king ? mPoolsManager.obtainKing(id) : mPoolsManager.obtainAllies(id);
            character.setData(data, true);

            // Slot index mod 4 picks one of four lanes, each centred in its quarter of the ground
            // band. For example, slot 1 gives -3.5 + 4 * 1.5 / 4 = -2.
            float laneY = GROUND_MIN_Y + (GROUND_MAX_Y - GROUND_MIN_Y) * (pSlot.getSlotIndex() % 4 + 0.5f) / 4;
            float leftEdgeX = cameraFollower.viewCamera.transform.position.x - cameraFollower.getSize().x * 0.5f;
            if (king)
            {
                mKing = character;
                // The king starts a quarter of the view in from the left edge and marches to the
                // battle point.
                character.transform.position = new Vector3(leftEdgeX + cameraFollower.getSize().x * 0.25f, laneY);
                character.setStandingPosition(getBattlePoint(laneY));
                spawnPet(character);
            }
            else
            {
                // heroes keep their place behind the king, the line-up spread within the quarter of the view the camera keeps
                // there; a respawned one comes in from the left
                Vector3 kingPosition = mKing ? mKing.transform.position : new Vector3(leftEdgeX, laneY);
                // For example, a view 20 wide with 4 equipped heroes puts slot 2 at 20 * 0.25 * 2
                // / 5 = 2 units behind the king. The link also keeps the height difference to the
                // king.
                float behind = cameraFollower.getSize().x * 0.25f * pSlot.getSlotIndex() / (mGameMode.getTotalEquippedHeroes() + 1);
                Vector3 link = new Vector3(-behind, laneY - kingPosition.y);
                character.transform.position = pRespawn ? new Vector3(leftEdgeX - 1, laneY) : kingPosition + link;
                character.setLinkStandingPosition(link);
                character.setStandingPosition(kingPosition + link);
            }
            character.setLane(pSlot.getSlotIndex());
            character.startGame();
            // Its spawn event waits for the next Update; see mSpawnedAllies.
            mSpawnedAllies.Add(character);
            return character;
        }

        private void spawnPet(GameCharacterController pKing)
        {
            LeaderData leader = GameData.getInstance().leadersGroup.GetLeader(pKing.getData().getId());
            // A pet id of -1 means no pet; ids past the pet prefab count are skipped as well.
            int petId = leader != null ? leader.getEquippedPetId() : -1;
            if (petId >= 0 && petId < mPoolsManager.prefabCollection.getTotalPetPrefabs())
            {
                PetController pet = mPoolsManager.obtainPet(petId);
                pet.king = pKing;
                pet.transform.position = pKing.transform.position;
                pet.startGame();
            }
        }

        /// <summary>Spawns an enemy of the wave slot pTypeId (the boss slot gives the stage's boss) ahead of the camera; null when it has no prefab.</summary>
        public GameCharacterController spawnEnemy(int pTypeId, bool pBossWave, int pIndex)
        {
            // The boss slot maps to the stage's boss, cycling through mBossIds (three bosses on
            // stage 5 give index (5 - 1) % 3 = 1). Any other type id is used as the enemy id.
            int id = pTypeId == ENEMY_BOSS_SLOT && mBossIds.Count > 0 ? mBossIds[(mGameMode.getCurrentStage() - 1) % mBossIds.Count] : pTypeId;
            GameCharacterController enemy = mPoolsManager.obtainEnemy(id);
            if (enemy == null)
            {
                return null;
            }
            enemy.setData(mEnemyUnits.getUnitById(id), true);
            // Enemies line up past the right edge, 0.8 apart by index; on a boss wave the boss
            // stands 2 further.
            float x = cameraFollower.getRightEdgeX() + 1 + pIndex * 0.8f + (pBossWave && pTypeId == ENEMY_BOSS_SLOT ? 2 : 0);
            // The y steps 0.37 of the band per index and wraps. For example, index 3 gives 1.11 %
            // 1 = 0.11, so y = -3.5 + 4 * 0.11 = -3.06.
            float y = GROUND_MIN_Y + (GROUND_MAX_Y - GROUND_MIN_Y) * ((pIndex * 0.37f) % 1f);
            Vector3 position = new Vector3(x, y);
            enemy.transform.position = position;
            enemy.setStandingPosition(position);
            enemy.setLane(pIndex);
            enemy.startGame();
            // Unlike allies, an enemy raises its spawn event at once.
            RGame.raiseEvent(new GameCharacterSpawn(enemy));
            return enemy;
        }

        #endregion

        #region Queries

        public PoolsManager getPoolsManager()
        {
            return mPoolsManager;
        }

        public AlliesEquipManager getAlliesEquipManager()
        {
            return mAlliesEquipManager;
        }

        public List<GameCharacterController> getAliveEnemies()
        {
            return mPoolsManager.getAliveEnemies();
        }

        public List<GameCharacterController> getAliveTroops()
        {
            return mPoolsManager.getAliveTroops();
        }

        /// <summary>The king of the side (the enemies have none).</summary>
        public GameCharacterController getMyTower(GameCharacterType pType)
        {
            return pType == GameCharacterType.ALLIES ? mKing : null;
        }

        public GameCharacterController getOpponentTower(GameCharacterType pType)
        {
            // So the enemies' opponent tower is the king, and the allies' opponent tower is null.
            return getMyTower(pType == GameCharacterType.ALLIES ? GameCharacterType.ENEMY : GameCharacterType.ALLIES);
        }

        /// <summary>The hero of that id on the field, if equipped and spawned.</summary>
        public GameCharacterController getHero(int pHeroId)
        {
            if (mAlliesEquipManager == null)
            {
                return null;
            }
            // Starts at 1 to skip the king's slot; returns that slot's controller as it stands.
            for (int i = 1; i < mAlliesEquipManager.getMaxAlliesType(); i++)
            {
                AlliesEquipSlot slot = mAlliesEquipManager.getSlotByIndex(i);
                if (slot.getData() != null && slot.getData().getId() == pHeroId)
                {
                    return slot.getCharacter();
                }
            }
            return null;
        }

        public CharacterData getHeroById(int pHeroId)
        {
            return mHeroUnits.getUnitById(pHeroId);
        }

        public CharacterData getKingById(int pKingId)
        {
            return mKingUnits.getUnitById(pKingId);
        }

        public GameCharacterController getNearestEnemyOf(GameCharacterType pType, Vector3 pPosition)
        {
            // Counts only the opponents that canBeTarget allows, measures distance in the xy
            // plane, and returns null when none qualify.
            List<GameCharacterController> opponents = pType == GameCharacterType.ALLIES ? getAliveEnemies() : getAliveTroops();
            GameCharacterController nearest = null;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < opponents.Count; i++)
            {
                GameCharacterController opponent = opponents[i];
                if (opponent.canBeTarget(pType))
                {
                    float distance = Vector2.Distance(opponent.transform.position, pPosition);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearest = opponent;
                    }
                }
            }
            return nearest;
        }

        public WaveData getCurrentEnemyWave()
        {
            return mCurrentWave;
        }

        /// <summary>The gold the enemies of the current wave drop.</summary>
        public BigNumberAlpha calcCurrentWaveGold()
        {
            GameModeData mode = GameData.getInstance().CurrentGameMode();
            // Uses the spawned wave if there is one, otherwise the saved wave of GameData's
            // current mode; the enemy level comes from that mode.
            WaveData wave = mCurrentWave != null ? mCurrentWave : mode.getWaveData(mode.getCurrentWave());
            return LogicGeneral.calcWaveGold(wave, mEnemyUnits, getEnemyLevel(mode));
        }

        #endregion
    }
}
