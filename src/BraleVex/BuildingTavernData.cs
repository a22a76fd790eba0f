/*
 * Tavern building data that adds only a per-rank array of hero rank caps on top of the base
 * building construction.
 */
using ralderix;
using UnityEngine;

namespace BraleVex {
	public class BuildingTavernData : BuildingData {
		private int[] mHeroesRankMax;

		public BuildingTavernData(int pId, string pNameKey, int[] pCost, int[] pBuildTime, BuildingRequirement[] pUnlockCondition, int[] pHeroesRankMax, bool pUnlockByDefault, bool pUnlockByPay) :
            base(pId, pNameKey, pCost, pBuildTime, pUnlockCondition, pUnlockByDefault, pUnlockByPay){
			mHeroesRankMax = pHeroesRankMax;
		}
	}
}
