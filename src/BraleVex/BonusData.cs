/*
 * Holds one bonus definition, filled in by a subclass through init, plus the amount allocated so
 * far. fillPowerPoint spends power points on whole steps of the bonus up to an optional maximum
 * and returns the points it could not spend.
 */
using UnityEngine;

namespace BraleVex {
	public class BonusData {
		private int mId;
		private long mStart;
		/// <summary>
		/// S = mStep * (P / mValue);
		/// </summary>
		private float mStep;
		/// <summary>
		/// S = mStep * (P / mValue);
		/// </summary>
		private long mValuePerStep;
		/// <summary>
		/// A negative maximum means no cap; hasMaxValue and isLimitReached both test for this.
		/// </summary>
		private float mMaximum;
		private float mCurrentAlloc;
		private bool mAddToBase = true;
		private int mTextID;

		public BonusData() {
		}

		public int getId() {
			return mId;
		}

		public long getStart() {
			return mStart;
		}

		public float getStep() {
			return mStep;
		}

		public long getValuePerStep() {
			return mValuePerStep;
		}
		
		public float getMaximum() {
			return mMaximum;
		}

		public bool hasMaxValue() {
			return mMaximum >= 0;
		}

		public float getCurrentAlloc() {
			return mCurrentAlloc;
		}

		public void setCurrentAlloc(float pValue) {
			mCurrentAlloc = pValue;
		}

		public bool isAddToBase() {
			return mAddToBase;
		}

		public BonusData setAddToBase(bool pAddToBase) {
			mAddToBase = pAddToBase;
			return this;
		}
		
		public int getTextId() {
			return mTextID;
		}
		
		public bool isLimitReached() {
			float maximum = getMaximum();
			return (maximum >= 0 && mCurrentAlloc >= maximum);
		}

		/// <summary>
		/// For example, 250 points at 100 per step with a step of 1 gives 2 steps. With a maximum
		/// of 10 and 9 already allocated, the 1-step overflow fills the bonus to 10 and returns 100
		/// points. Points too few for one step come back unchanged.
		/// </summary>
		public float fillPowerPoint(float pPowerPoint) {
			if (isLimitReached()) {
				return pPowerPoint;
			}
			long step = (long)(pPowerPoint / mValuePerStep * mStep);
			if (step > 0) {
				if (hasMaxValue ()) {
					float gap = step - (mMaximum - mCurrentAlloc);
					if (gap > 0) {
						mCurrentAlloc = mMaximum;
						return (long)(gap * mValuePerStep / mStep);
					} else {
						mCurrentAlloc += step;
						return 0;
					}
				}
				mCurrentAlloc += step;
				return 0;
			}
			return pPowerPoint;
		}

		protected void init(int pId, int pStart, float pStep, int pValuePerStep, int pMaximum, int pTextID) {
			this.mId = pId;
			this.mStart = pStart;
			this.mStep = pStep;
			this.mValuePerStep = pValuePerStep;
			this.mMaximum = pMaximum;
			this.mTextID = pTextID;
		}
	}
}
