using System;
using System.IO;
using ralderix;
using UnityEngine;
using Xunit;

namespace BraleVex.Tests
{
    // The start (GameBattleInit) as the player runs it: it builds GameData from the shipped data files, keeps
    // the timers going, and saves on quit, so the next run finds what the last one left.
    public class GameDataTests : GameTest
    {
        [Fact]
        public void TheStartBuildsTheGameAndTheNextRunFindsItsSave()
        {
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            GameData data;
            try
            {
                data = StartGame();
                Player.Run(1f);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(0, Player.ErrorCount);
            Assert.DoesNotContain("Error", log.ToString());
            Assert.DoesNotContain("Not Found file", log.ToString());
            Assert.Same(data.gamePlayGroup.GameModeManager.NormalGame, data.CurrentGameMode());

            int gems = data.currencyGroup.GetNumberValue(CurrencyId.GEM);
            data.currencyGroup.addGem(25);
            data.UnlockFeature(IDs.FEATURE_PET);
            data.addData(new IntegerData(99, 0)).setValue(7); // a value nothing saves but the quit
            GameData again = Restart();
            IntegerData back = again.addData(new IntegerData(99, 0));
            back.load();

            Assert.NotSame(data, again);
            Assert.Equal(gems + 25, again.currencyGroup.GetNumberValue(CurrencyId.GEM));
            Assert.True(again.petsGroup.unlocked);
            Assert.Equal(7, back.getValue());
        }
    }
}
