/*
 * Runs one timed miner per mine type on a building. When a miner's timer finishes, the current
 * rank's mining rate is added to a stored total, and CollectMinedResource turns that total into
 * currency and restarts the timer. The building rank selects the entry of every per-rank array and
 * also sets how many miners are unlocked, counted from the front of MINE_TYPES. Upgrade saves each
 * timer's remaining seconds and stops the timers. ResumeMining restarts them when the upgrade is
 * cancelled or completes, and CheckAvailableMiners starts idle miners after loading or an upgrade.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex {
	public class BuildingMineData : BuildingData {
		/// <summary>
		/// Order matters: a type's position here is its index into the timer, mined-total and
		/// saved-progress lists and into the per-rank rate and time arrays.
		/// </summary>
		public static readonly int[] MINE_TYPES = new int[] { 3, 4, 5 };

		/// <summary>
		/// Base ids for child data; each mine adds its index, giving 20 to 22 for timers, 30 to 32
		/// for mined totals and 40 to 42 for paused remaining seconds.
		/// </summary>
		private const int ID_TIMER = 20;
		private const int ID_MINED = 30;
		private const int ID_TEMP = 40;

		private List<int[]> mMiningRate;
		private List<int[]> mMiningTime;
		private int[] mNumberMiner;
		private List<TimerTask> mMinerTimers;
		private List<IntegerData> mMinedResources;
		/// <summary>
		/// Remaining seconds of each timer, captured by PauseMining; a value of 0 means there is
		/// nothing to resume.
		/// </summary>
		private LongData[] mProgressBeforeUpgrade;

		public BuildingMineData(int pId, string pNameKey, int[] pCost, int[] pBuildTime, BuildingRequirement[] pUnlockCondition, int[] pResource1MiningRate, int[] pResource1MiningCapacity, int[] pResource2MiningRate, int[] pResource2MiningCapacity, int[] pResource3MiningRate, int[] pResource3MiningTime, int[] pNumberMiner, bool pUnlockByDefault, bool pUnlockByPay) :
            base(pId, pNameKey, pCost, pBuildTime, pUnlockCondition, pUnlockByDefault, pUnlockByPay) {
			mMinerTimers = new List<TimerTask>();
			mMinedResources = new List<IntegerData>();
			mProgressBeforeUpgrade = new LongData[MINE_TYPES.Length];
			for (int i = 0; i < MINE_TYPES.Length; i++) {
				// The copy is needed because all closures share one for-loop variable; without it
				// every listener would see the final value 3 and index past the lists.
				int index = i;
				int type = MINE_TYPES[i];
				TimerTask timer = addData(new TimerTask(ID_TIMER + index, RGame.getInstance().getTimerTaskManager(), false));
				// The listener only adds one batch and does not restart the timer;
				// CollectMinedResource is what starts the next cycle.
				timer.setTaskFinishListener((task, secondsRemain) => {
					mMinedResources[index].addValue(GetMiningRate(type));
					Debug.Log(string.Format("Mined {0} {1} {2}", GetMiningRate(type), mMinedResources[index].getValue(), type.ToString()));
				});
				mMinerTimers.Add(timer);
				mMinedResources.Add(addData(new IntegerData(ID_MINED + index, 0)));
				mProgressBeforeUpgrade[index] = addData(new LongData(ID_TEMP + index));
			}
			mNumberMiner = pNumberMiner;
			// Both lists hold one per-rank array per mine type in MINE_TYPES order, read at rank -
			// 1.
			mMiningRate = new List<int[]>();
			mMiningRate.Add(pResource1MiningRate);
			mMiningRate.Add(pResource2MiningRate);
			mMiningRate.Add(pResource3MiningRate);
			mMiningTime = new List<int[]>();
			mMiningTime.Add(pResource1MiningCapacity);
			mMiningTime.Add(pResource2MiningCapacity);
			mMiningTime.Add(pResource3MiningTime);
		}

		public override void postLoad() {
			base.postLoad();
			CheckAvailableMiners();
		}

		/// <summary>
		/// Resuming comes before CheckAvailableMiners, so timers restored from saved seconds are
		/// already running and are not restarted at a full duration.
		/// </summary>
		protected override void OnUpgradeComplete(TimerTask task, long secondsRemain) {
			base.OnUpgradeComplete(task, secondsRemain);
			ResumeMining();
			CheckAvailableMiners();
		}

		/// <summary>
		/// Rank 0 gives 0; rank r reads entry r - 1, so {1,2,3} at rank 2 gives 2, which unlocks
		/// types 3 and 4.
		/// </summary>
		public int GetAvailableNumberMiner() {
			if (rank <= 0) return 0;
			return mNumberMiner[rank - 1];
		}

		/// <summary>
		/// Ranks past the end of the array reuse its last entry, so {1,2,3} at rank 5 gives 3.
		/// </summary>
		public int GetAvailableNumberMinerAtRank(int pRank) {
			if (pRank <= 0) return 0;
			if (pRank > mNumberMiner.Length) return mNumberMiner[mNumberMiner.Length - 1];
			return mNumberMiner[pRank - 1];
		}

		/// <summary>
		/// A miner is unlocked when its position in MINE_TYPES is lower than the number of
		/// available miners.
		/// </summary>
		public bool IsMinerUnlocked(int pType) {
			int availableMiners = GetAvailableNumberMiner();
			return GetIndexOfMine(pType) + 1 <= availableMiners;
		}

		public bool IsMinerUnlocked(int pType, int pRank) {
			int availableMiners = GetAvailableNumberMinerAtRank(pRank);
			return GetIndexOfMine(pType) + 1 <= availableMiners;
		}

		public int GetMiningRate(int pType) {
			if (rank <= 0) return 0;
			return mMiningRate[GetIndexOfMine(pType)][rank - 1];
		}

		/// <summary>
		/// An unknown type logs an error and falls back to index 0, the first mine type.
		/// </summary>
		private int GetIndexOfMine(int pType) {
			for (int i = 0; i < MINE_TYPES.Length; i++) {
				if (MINE_TYPES[i] == pType) return i;
			}
			Debug.LogError("There is no mine with type " + pType);
			return 0;
		}

		public int GetMiningRateAtRank(int pType, int pRank) {
			if (pRank <= 0) return 0;
			int index = GetIndexOfMine(pType);
			if (pRank > mMiningRate[index].Length) return mMiningRate[index][mMiningRate[index].Length - 1];
			return mMiningRate[index][pRank - 1];
		}

		public int GetMiningTime(int pType) {
			if (rank <= 0) return 0;
			return mMiningTime[GetIndexOfMine(pType)][rank - 1];
		}

		public int GetMiningTimeAtRank(int pType, int pRank) {
			if (pRank <= 0) return 0;
			int index = GetIndexOfMine(pType);
			if (pRank > mMiningTime[index].Length) return mMiningTime[index][mMiningTime[index].Length - 1];
			return mMiningTime[index][pRank - 1];
		}

		/// <summary>
		/// The multiplication by 1f forces float division: with a time of 600 and 150 seconds
		/// remaining, the result is 1 - 150/600 = 0.75.
		/// </summary>
		public float GetMiningProgress(int pType) {
			if (!IsMinerUnlocked(pType)) return 0f;
			int index = GetIndexOfMine(pType);
			return 1f - mMinerTimers[index].getRemainSeconds() * 1f / GetMiningTime(pType);
		}

		public bool CanCollect(int pType) {
			if (!IsMinerUnlocked(pType)) return false;
			return mMinedResources[GetIndexOfMine(pType)].getValue() > 0;
		}

		/// <summary>
		/// Type 3 credits crystal, 4 credits food and 5 credits brick. The total is then zeroed and
		/// the timer restarted with the current rank's full time. Any exception is logged and 0 is
		/// returned.
		/// </summary>
		public int CollectMinedResource(int pType) {
			if (!CanCollect(pType)) {
				Debug.Log("Not enough resource to collect");
				return 0;
			}
			int index = GetIndexOfMine(pType);
			try {
				int amount = mMinedResources[index].getValue();
				switch (pType) {
					case 3:
						gameData.currencyGroup.addCrystal(amount);
						break;
					case 4:
						gameData.currencyGroup.addFood(amount);
						break;
					case 5:
						gameData.currencyGroup.addBrick(amount);
						break;
				}
				mMinedResources[index].setValue(0);
				mMinerTimers[index].start(GetMiningTime(pType));
				return amount;
			} catch (Exception e) {
				Debug.Log(e.ToString());
				return 0;
			}
		}

		public override bool Upgrade() {
			bool upgraded = base.Upgrade();
			if (upgraded) PauseMining();
			return upgraded;
		}

		public override bool CancelUpgrading() {
			bool cancelled = base.CancelUpgrading();
			if (cancelled) ResumeMining();
			return cancelled;
		}

		/// <summary>
		/// Starts a timer only when it is idle and has nothing waiting to collect, so a mine
		/// holding an uncollected batch stays stopped.
		/// </summary>
		private void CheckAvailableMiners() {
			int availableMiners = GetAvailableNumberMiner();
			for (int i = 0; i < MINE_TYPES.Length; i++) {
				if (availableMiners == i + 1 && !mMinerTimers[i].isRunning() && !CanCollect(MINE_TYPES[i])) {
					mMinerTimers[i].start(GetMiningTime(MINE_TYPES[i]));
				}
			}
		}

		/// <summary>
		/// Saves every timer's remaining seconds, including idle ones, before stopping it.
		/// </summary>
		private void PauseMining() {
			for (int i = 0; i < MINE_TYPES.Length; i++) {
				mProgressBeforeUpgrade[i].setValue(mMinerTimers[i].getRemainSeconds());
				mMinerTimers[i].stop();
			}
		}

		/// <summary>
		/// Each saved value is cleared after use, so a later resume does not restart the same timer
		/// from stale seconds.
		/// </summary>
		private void ResumeMining() {
			for (int i = 0; i < MINE_TYPES.Length; i++) {
				if (mProgressBeforeUpgrade[i].getValue() > 0L) {
					mMinerTimers[i].start(mProgressBeforeUpgrade[i].getValue());
				}
				mProgressBeforeUpgrade[i].setValue(0L);
			}
		}
	}
}
