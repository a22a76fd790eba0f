using ralderix;

namespace BraleVex
{
    /// <summary>
    /// The game's data root: every group of the saved progress is a child of it. Building it reads the data
    /// files (Resources/Data), loads the save and runs postLoad. There is one at a time: a new GameData (made
    /// by the start, or by a test after pointing the save folder elsewhere) replaces the one before.
    /// </summary>
    public class GameData : DataGroup
    {
        // ids of the currencies (IDs.CURRENCY_*); the egg, the mix and the hero cards are only shown, never kept
        public const int CURRENCY_ID_GOLD = IDs.CURRENCY_GOLD;
        public const int CURRENCY_ID_GEM = IDs.CURRENCY_GEM;
        public const int CURRENCY_ID_HOLYDROP = IDs.CURRENCY_HOLYDROP;
        public const int CURRENCY_ID_CRISTAL = IDs.CURRENCY_CRYSTAL;
        public const int CURRENCY_ID_FOOD = IDs.CURRENCY_FOOD;
        public const int CURRENCY_ID_BRICK = IDs.CURRENCY_BRICK;
        public const int CURRENCY_ID_EGG = 21;
        public const int CURRENCY_ID_CARD_1_3 = 22;
        public const int CURRENCY_ID_CARD_2_4 = 23;
        public const int CURRENCY_ID_CARD_2_8 = 24;
        public const int CURRENCY_ID_CARD_3_7 = 25;
        public const int CURRENCY_ID_MIX = 26;

        /// <summary>The data files ship as plain JSON: nothing says how the original ones were encrypted.</summary>
        public class AssetEncryption
        {
            public string decryptValue(string pValue)
            {
                return pValue;
            }
        }

        public static readonly AssetEncryption assetEncryption = new AssetEncryption();

        private static GameData mInstance;

        /// <summary>
        /// The first call builds the root, and building it loads the save.
        /// </summary>
        public static GameData getInstance()
        {
            if (mInstance == null)
            {
                // The constructor stores itself in mInstance, so the new object need not be kept
                // here.
                new GameData();
            }
            return mInstance;
        }

        public CurrencyGroup currencyGroup;
        public Rarities rarities;
        public HeroesGroup heroesGroup;
        public EnemiesGroup enemiesGroup;
        public LeaderGroup leadersGroup;
        public PetsGroup petsGroup;
        public SkinGroup skinGroup;
        public EquipmentGroup equipmentGroup;
        public SkillTreeGroup skillTreeGroup;
        public BuildingGroup buildingGroup;
        public ShopItemGroup shopItemGroup;
        public ChallengeGroup challengeGroup;
        public CheckinGroup checkinGroup;
        public CasinoGroup casinoGroup;
        public ArtifactGroup artifactGroup;
        public TutFlowsGroup tutFlowsGroup;
        public PlayTrackingGroup playTrackingGroup;
        public BattleGroup arenaGroup;
        public OfflineGroup offlineGroup;
        public GamePlayGroup gamePlayGroup;
        public WaveManager waveManager;
        public GiftGroup giftGroup;
        private VersionManager mVersionManager;

        public GameData() : base(0)
        {
            // the groups below may reach the root through getInstance() while they are built
            mInstance = this;

            // Each child added here takes its own id, 0 to 18, used once.
            currencyGroup = addData(new CurrencyGroup(0));
            // Rarities, enemiesGroup, waveManager and giftGroup are not added with addData, so
            // they take no child id.
            rarities = new Rarities();
            heroesGroup = addData(new HeroesGroup(1));
            enemiesGroup = new EnemiesGroup();
            leadersGroup = addData(new LeaderGroup(2));
            petsGroup = addData(new PetsGroup(3));
            skinGroup = addData(new SkinGroup(4));
            equipmentGroup = addData(new EquipmentGroup(5));
            // reads heroesGroup and enemiesGroup
            skillTreeGroup = addData(new SkillTreeGroup(6, this));
            buildingGroup = addData(new BuildingGroup(7));
            shopItemGroup = addData(new ShopItemGroup(8));
            challengeGroup = addData(new ChallengeGroup(9));
            checkinGroup = addData(new CheckinGroup(10));
            casinoGroup = addData(new CasinoGroup(11));
            artifactGroup = addData(new ArtifactGroup(12));
            tutFlowsGroup = addData(new TutFlowsGroup(13));
            playTrackingGroup = addData(new PlayTrackingGroup(14));
            arenaGroup = addData(new BattleGroup(15));
            offlineGroup = addData(new OfflineGroup(16));
            mVersionManager = addData(new VersionManager(17));
            gamePlayGroup = addData(new GamePlayGroup(18));
            waveManager = new WaveManager();
            giftGroup = new GiftGroup();

            // Load runs only after every child is added, so each child can read its own part of
            // the save.
            load();
            // The version check reads what load brought in, so it cannot come earlier.
            if (mVersionManager.isSaveDataNeedToBeCleared())
            {
                resetData();
            }
            // Recorded after resetData, so a reset cannot undo it.
            mVersionManager.recordVersion();
            // Runs last, on data that is loaded, reset if needed and stamped with the version.
            postLoad();
        }

        public void saveGame()
        {
            save();
        }

        public GameModeData CurrentGameMode()
        {
            return gamePlayGroup.GameModeManager.currentGame;
        }

        /// <summary>Unlocks a feature (IDs.FEATURE_*), the reward of a milestone.</summary>
        public void UnlockFeature(int pFeatureId)
        {
            // An id not listed here unlocks nothing, yet the game is still saved and the event
            // still raised.
            switch (pFeatureId)
            {
                case IDs.FEATURE_SHOP:
                    shopItemGroup.UnlockFeature();
                    break;
                case IDs.FEATURE_DAILY_GIFT:
                    checkinGroup.UnlockFeature();
                    break;
                case IDs.FEATURE_PRESTIGE:
                    gamePlayGroup.prestigeUnlocked = true;
                    break;
                case IDs.FEATURE_PET:
                    petsGroup.UnlockFeature();
                    break;
                case IDs.FEATURE_DUNGEON_MODE:
                    arenaGroup.UnlockMode((int)ARENA_MODE.DUNGEON);
                    break;
                case IDs.FEATURE_CASINO:
                    casinoGroup.UnlockFeature();
                    break;
                case IDs.FEATURE_DAILY_QUEST:
                    challengeGroup.UnlockDailyQuest();
                    break;
            }
            // Saved before the event is raised, so listeners find the unlock already stored.
            saveGame();
            RGame.raiseEvent(new FeatureUnlockedEvent { feature = pFeatureId });
        }
    }
}
