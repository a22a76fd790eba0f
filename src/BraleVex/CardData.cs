/*
 * Stores card progress as two integer children, a collected count and a rank. A rank of 0 means
 * locked, and unlock sets both the rank and the inherited level to 1.
 */
using ralderix;

namespace BraleVex {
	public class CardData : UpgradableData {
		private const int ID_CARD_COLLECTD = 2;
		private const int ID_CARD_RANK = 3;

		protected int mDefaultRarity;
		protected IntegerData mCollected, mRank;

		public int rank {
			get {
				return mRank.getValue();
			}
		}

		public int collected {
			get {
				return mCollected.getValue();
			}
		}

		public CardData(int pDefaultRarity, int pId) : base(pId) {
			mDefaultRarity = pDefaultRarity;
			mCollected = addData(IntegerData.create(ID_CARD_COLLECTD));
			mRank = addData(IntegerData.create(ID_CARD_RANK, 0));
		}

		public int getNextTarget() {
			return getNextTargetOfRank(mRank.getValue());
		}

		/// <summary>
		/// Target is 2 * 1.5^(rank-1), truncated and capped at 40. Rank 1 gives 2, rank 3 gives 4
		/// (from 4.5), rank 8 gives 34, and rank 9 reaches the cap. Ranks below 1 count as 1.
		/// </summary>
		public int getNextTargetOfRank(int rank) {
			if (rank <= 0) rank = 1;
			int target = (int)(2f * MathUtils.pow(1.5f, rank - 1));
			if (target <= 0 || target > 40) target = 40;
			return target;
		}

		public virtual bool isUnlocked() {
			return mRank.getValue() > 0;
		}

		public virtual void unlock() {
			if (!isUnlocked()) {
				mRank.setValue(1);
				mLevel.setValue(1);
			}
		}

		public void SetCurrentRank(int pValue) {
			mRank.setValue(pValue);
		}
	}
}
