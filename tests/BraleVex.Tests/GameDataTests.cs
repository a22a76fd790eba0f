using System;
using System.IO;
using BraleVex;
using ralderix;
using Xunit;

namespace BraleVex.Tests
{
    // GameData built the way the start builds it (RGame first, then GameData from the shipped data files),
    // with the saved data in a folder of the test's own.
    [Collection("PlayerPrefs")]
    public class GameDataTests : IDisposable
    {
        private readonly string mDataDir;

        public GameDataTests()
        {
            mDataDir = Path.Combine(Path.GetTempPath(), "bralevex-gamedata-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDataDir);
            Environment.SetEnvironmentVariable(UnityEngine.Application.DATA_DIR_VARIABLE, mDataDir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(UnityEngine.Application.DATA_DIR_VARIABLE, null);
            Directory.Delete(mDataDir, true);
        }

        private static GameData StartGame()
        {
            new RGame();
            return new GameData();
        }

        [Fact]
        public void WhatIsSavedIsThereAfterGameDataIsBuiltAgain()
        {
            GameData data = StartGame();
            int gems = data.currencyGroup.GetNumberValue(CurrencyId.GEM);
            data.currencyGroup.addGem(25);
            data.UnlockFeature(IDs.FEATURE_PET);
            data.saveGame();

            GameData again = StartGame();

            Assert.NotSame(data, again);
            Assert.Same(again, GameData.getInstance());
            Assert.Equal(gems + 25, again.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.True(again.petsGroup.unlocked);
        }

        [Fact]
        public void BuildingFromTheShippedFilesLogsNoError()
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                GameData data = StartGame();
                Assert.NotNull(data.CurrentGameMode());
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.DoesNotContain("Error", log.ToString());
            Assert.DoesNotContain("Not Found file", log.ToString());
        }
    }
}
