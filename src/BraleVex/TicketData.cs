/*
 * Per-mode ticket counter stored as a DataGroup with a quantity, a refill timer and an unlocked
 * flag. While unlocked, each finished countdown adds one ticket until the maximum is reached, at
 * which point the timer stops. Paying below the maximum restarts it. While locked, the quantity
 * and remaining time read as zero and add and pay do nothing.
 */
using ralderix;

namespace BraleVex
{
    public class TicketData : DataGroup
    {
        private IntegerData mQuantity;
        private TimerTask mRevTimer;
        private int mRevCountdown;
        private int mMaxTicket;
        
        private BoolData mUnlocked;

        public int Quantity
        {
            get
            {
                // Returns zero while locked, whatever value is stored.
                if (!mUnlocked.getValue()) return 0;
                return mQuantity.getValue();
            }
        }

        public long RemainTime
        {
            get
            {
                if (!mUnlocked.getValue()) return 0;
                return mRevTimer.getRemainSeconds();
            }
        }

        public bool UnlocUed
        {
            get
            {
                return mUnlocked.getValue();
            }
        }

        public TicketData(int pId, int pMaxTicket, int pRevCountdown, int pStarterNumber) : base(pId)
        {
            // Child ids 0, 1 and 2 key the three stored values. pStarterNumber is the initial
            // quantity.
            mQuantity = this.addData<IntegerData>(new IntegerData(0, pStarterNumber));
            mRevTimer = this.addData<TimerTask>(new TimerTask(1, RGame.getInstance().getTimerTaskManager(), false));
            mUnlocked = this.addData<BoolData>(new BoolData(2));

            mMaxTicket = pMaxTicket;
            mRevCountdown = pRevCountdown;
        }

        public override void postLoad()
        {
            base.postLoad();
            // Locked data gets no timer or listener after loading. Unlock attaches the listener
            // later.
            if (!mUnlocked.getValue()) return;
            if (!mRevTimer.isRunning())
            {
                // Starts the timer even at the maximum. When it ends, Add(1) clamps the quantity
                // and stops the timer again.
                mRevTimer.start(mRevCountdown);
            }

            mRevTimer.setTaskFinishListener((TimerTask task, long remainSeconds) =>
            {
                Add(1);
            });
        }

        public void Add(int pAmount)
        {
            if (!mUnlocked.getValue()) return;
            mQuantity.addValue(pAmount);
            // With a maximum of 3 and a quantity of 2, Add(2) gives 4, which is clamped to 3, and
            // the timer stops. Any result below the maximum keeps the timer going or starts it.
            if (mQuantity.getValue() >= mMaxTicket)
            {
                mQuantity.setValue(mMaxTicket);
                mRevTimer.stop();
            }
            else if (!mRevTimer.isRunning())
            {
                mRevTimer.start(mRevCountdown);
            }
            // The event carries the requested amount, not the change after clamping.
            RGame.raiseEvent(new TicketChangedEvent(getId(), pAmount));
        }

        public bool Pay(int pAmount)
        {
            if (!mUnlocked.getValue()) return false;
            if (CanPay(pAmount))
            {
                // Paying through Add with a negative amount lets a drop below the maximum start
                // the refill timer.
                Add(-pAmount);
                return true;
            }

            return false;
        }

        public bool CanPay(int pAmount)
        {
            if (!mUnlocked.getValue()) return false;
            return mQuantity.getValue() >= pAmount;
        }

        public TicketData Unlock()
        {
            mUnlocked.setValue(true);
            // Unlock attaches the refill listener but does not start the timer. The next Add below
            // the maximum, or the next postLoad, starts it.
            mRevTimer.setTaskFinishListener((TimerTask task, long remainSeconds) =>
            {
                Add(1);
            });

            return this;
        }
    }
}
