/*
 * Checks that values saved in the ralderix data tree come back after a restart, and that its
 * timers finish by the wall clock while the game is closed. buildTree makes a root group whose
 * children each have a fixed id, then calls load and postLoad. After restart, building the tree
 * again with the same ids reads back what root.save wrote. Each timer's finish listener runs
 * inside RGame.update and gets a remainder that is negative once the end time has passed. A second
 * test traces BigNumberAlpha arithmetic through its "K", "M" and "aa" style display strings.
 */
using System.Threading;
using BraleVex;
using ralderix;
using UnityEngine;
using Xunit;

namespace BraleVex.Tests
{
    // The ralderix framework as the game's data classes use it: the saved data tree, its timers, BigNumberAlpha.
    public class RalderixTests : GameTest
    {
        public RalderixTests()
        {
            // buildTree takes its timer manager from RGame.getInstance(), so a game must exist
            // before any test body runs.
            new RGame();
        }

        // A new run of the game: a new RGame, and PlayerPrefs read again from the file on disk.
        private static void restart()
        {
            NewRun();
            new RGame();
        }

        /// <summary>
        /// The ids 1 to 4 must match between builds, because load finds each child's saved value by
        /// its id. load runs before postLoad.
        /// </summary>
        private static DataGroup buildTree(out TicketData pTicket, out TimerTask pTimer, out CurrencyGroup pCurrencies)
        {
            DataGroup root = new DataGroup(1);
            pCurrencies = root.addData(new CurrencyGroup(2));
            pTicket = root.addData(new TicketData(3, 10, 1, 2));
            pTimer = root.addData(new TimerTask(4, RGame.getInstance().getTimerTaskManager()));
            root.load();
            root.postLoad();
            return root;
        }

        [Fact]
        public void SavedTreeComesBackAfterRestartAndItsTimersFinishByTheClock()
        {
            TicketData ticket;
            TimerTask timer;
            CurrencyGroup currencies;
            DataGroup root = buildTree(out ticket, out timer, out currencies);
            currencies.addGem(7);
            currencies.addHoly(BigNumberAlpha.Pow(10, 20));
            // Paying 2.5ab out of 10^20 leaves what later displays as "97.5ab", so 10^20 shows as
            // 100ab.
            Assert.True(currencies.payHoly(new BigNumberAlpha(2.5, "ab")));
            ticket.Unlock();
            Assert.True(ticket.Pay(1)); // 2 -> 1, and the one-second refill timer starts
            timer.start(1);
            root.save();

            // 2.1 seconds is past both the ticket's one-second refill and the timer started with
            // 1.
            Thread.Sleep(2100); // the game is closed past both end times
            restart();
            root = buildTree(out ticket, out timer, out currencies);
            Assert.Equal(7, currencies.GetNumberValue(CurrencyId.GEM));
            Assert.Equal("97.5ab", currencies.GetDisplay(2));
            Assert.True(ticket.UnlocUed);
            Assert.Equal(1, ticket.Quantity);
            // After the restart the overdue timer still reports running; only the next update
            // finishes it.
            Assert.True(timer.isRunning());
            // Starting at 1 means a listener that never ran fails the "<= -1" check below.
            long remain = 1;
            timer.setTaskFinishListener((pTask, pRemainSeconds) => remain = pRemainSeconds);

            RGame.getInstance().update();
            Assert.Equal(2, ticket.Quantity); // refilled by the timer's listener
            Assert.True(remain <= -1, "overdue seconds come as a negative remainder");
            Assert.False(timer.isRunning());

            // passSeconds brings the end nearer; the next update finishes it
            int calls = 0;
            timer.setTaskFinishListener((pTask, pRemainSeconds) => { calls++; remain = pRemainSeconds; });
            timer.start(600);
            // Passing all 600 seconds leaves a remainder of at most 0, so one update fires the
            // listener exactly once.
            timer.passSeconds(600);
            RGame.getInstance().update();
            Assert.Equal(1, calls);
            Assert.True(remain <= 0);

            // a subtree whose saving is turned off keeps the saved progress (a dungeon run)
            root.save();
            // The quantity of 2 is saved first. With internal saving off, paying down to 0 and
            // saving again leaves 2 on disk.
            ticket.setInternalSaveEnable(false);
            ticket.Pay(2);
            root.save();
            restart();
            buildTree(out ticket, out timer, out currencies);
            Assert.Equal(2, ticket.Quantity);
        }

        [Fact]
        public void BigNumberAlphaArithmeticComparisonAndDisplay()
        {
            // 1.5K plus 500 is 2000, which shows as "2K". Subtracting 2500 then gives -500, which
            // shows with no suffix.
            BigNumberAlpha gold = new BigNumberAlpha(1.5, "K");
            gold.Add(BigNumberAlpha.Create(500));
            Assert.Equal("2K", gold.GetKKKString());
            gold.Subtract(new BigNumberAlpha(2500));
            Assert.Equal("-500", gold.GetKKKString());
            Assert.True(gold.CompareTo(0) < 0);

            BigNumberAlpha big = BigNumberAlpha.Pow(10, 15) * 2.5;
            Assert.Equal("2.5aa", big.GetKKKString());
            Assert.True(big > new BigNumberAlpha(999, "T"));
            Assert.Equal("1.23M", new BigNumberAlpha(1234567).GetKKKString());
            // 999999.999 rounds up to the next unit, so it shows as "1M".
            Assert.Equal("1M", new BigNumberAlpha(999999.999).GetKKKString());
            // 100 times 100 is 10000, and 10000 divided by 200 is 50.
            Assert.Equal(50, new BigNumberAlpha(100).Multiply(100).Divide(new BigNumberAlpha(200)).ToInt());
            Assert.Equal(0, (big / big - BigNumberAlpha.One).CompareTo(0));
            // A value written by GetString(true) and read back by Create shows the same display
            // string.
            Assert.Equal(big.GetKKKString(), BigNumberAlpha.Create(big.GetString(true)).GetKKKString());
            Assert.Equal("x2K + 500", Utils.formatString("x{0} + {1}", new BigNumberAlpha(2000), new BigNumberAlpha(500)));
        }
    }
}
