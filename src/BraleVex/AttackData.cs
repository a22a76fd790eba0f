/*
 * Computes one character's attack damage, attack interval and attack range from its IHeroData, for
 * melee or ranged attacks as chosen at creation. createMelee and createRange both run init, which
 * refreshes all three values. Callers can refresh again later, and isNeedRefresh reports when the
 * character's level differs from the level recorded at the last damage refresh.
 */
using ralderix;
using System;
using UnityEngine;

namespace BraleVex {
	public class AttackData {
		private bool mMelee;
		private float mMinAttackRange;
		private float mMaxAttackRange;
		private BigNumberAlpha mDamage;
		private float mAttackSpeed;
		private IHeroData mHeroData;
		/// <summary>
		/// Set only in refreshDamage, so isNeedRefresh follows damage refreshes.
		/// </summary>
		private int mLastRefreshLevel;

		/// <summary>
		/// attack speed in second 
		/// </summary>
		public float getAttackSpeed() {
			return mAttackSpeed;
		}
		
		public BigNumberAlpha getDamage() {
			return mDamage;
		}

		public bool isMelee() {
			return mMelee;
		}

		public bool isRange() {
			return !isMelee();
		}
		
		public float getMinAttackRange() {
			return mMinAttackRange;
		}
		
		public float getMaxAttackRange() {
			return mMaxAttackRange;
		}
		
		private void init(bool pMelee, IHeroData pData) {
			this.mMelee = pMelee;
			this.mHeroData = pData;
			refreshDamage();
			refreshAttackSpeed();
			refreshAttackRange();
		}
		
		public static AttackData createMelee(IHeroData pData) {
			AttackData attackData = new AttackData();
			attackData.init(true, pData);
			return attackData;
		}

		public static AttackData createRange(IHeroData pData) {
			AttackData attackData = new AttackData();
			attackData.init(false, pData);
			return attackData;
		}

		public void drawDebug(GameCharacterController pTarget) {
			Vector3 pos = pTarget.getCollisionRect().center;
			if (isMelee()) {
				Vector2 v = LogicGeneral.getEllipseRange(getMaxAttackRange());
			} else {
				Vector2 v = LogicGeneral.getEllipseRange(getMaxAttackRange());
				Vector2 b = LogicGeneral.getEllipseRange(getMinAttackRange());
			}
		}

		/// <summary>
		/// Adds up percentage modifiers from artifact bonuses, the skill bonus and game-mode rules,
		/// then applies them in a single calcBuffValue call. Battle cry is applied afterwards as a
		/// separate step, so it acts on damage that is already boosted.
		/// </summary>
		public void refreshDamage() {
			mLastRefreshLevel = mHeroData.getLevel();
			mDamage = mHeroData.getDamage(mMelee);
			
			BuffData artifactBonus = mHeroData.getArtifactBonus();
			float increaseDamage = artifactBonus.getAttribute(98);
			increaseDamage += artifactBonus.getAttribute(102);
			increaseDamage += artifactBonus.getAttribute(101);
			// Attributes 108 and 107 lower the total. For example, 98 = 20 and 108 = 5, with the
			// others at zero, gives 15 so far.
			increaseDamage -= artifactBonus.getAttribute(108);
			increaseDamage -= artifactBonus.getAttribute(107);
			
			if (mMelee) {
				increaseDamage += artifactBonus.getAttribute(103);
			} else {
				increaseDamage += artifactBonus.getAttribute(104);
			}
			
			// The IS_HERO stat, cast to int, must equal exactly 1 to select the hero branches,
			// both here and for game-mode rules 2 and 3.
			bool isHero = (int)mHeroData.GetAttributeValue((int)GameConstants.Stats.IS_HERO, true) == 1;
			if (isHero) {
				increaseDamage += artifactBonus.getAttribute(106);
			} else {
				increaseDamage += artifactBonus.getAttribute(105);
			}
			
			//consider skill effect
			increaseDamage += mHeroData.GetAttributeValue((int)GameConstants.Stats.SKILL_BONUS, true);
			
			//consider match rule: "Melee hit 10% harder", "Range attack 15% stronger"
			GameModeData gameMode = GameData.getInstance().CurrentGameMode();
			
			if (mMelee) {
				increaseDamage += gameMode.getRuleValue(0);
			} else {
				increaseDamage += gameMode.getRuleValue(1);
			}
			
			if (isHero) {
				increaseDamage += gameMode.getRuleValue(2);
			} else {
				increaseDamage += gameMode.getRuleValue(3);
			}
			
			// A total of zero skips the call.
			if (increaseDamage != 0) {
				mDamage = LogicGeneral.calcBuffValue(mDamage, increaseDamage);
			}

			float battleCryDamage = mHeroData.GetAttributeValue((int)GameConstants.Stats.BATTLE_CRY_STRENCTH, true);
			if (battleCryDamage != 0) {
				mDamage = LogicGeneral.calcBuffValue(mDamage, battleCryDamage);
			}
		}
		
		/// <summary>
		/// The result is seconds per attack. A net bonus shortens it: diff 25 gives base × 100/125
		/// = 0.8 × base. A net deduction lengthens it: diff -20 gives 1.2 × base. Results of zero
		/// or less are raised to 0.1.
		/// </summary>
		public void refreshAttackSpeed() {
			float baseAttackSpeed = mHeroData.GetAttributeValue(mMelee ? (int)GameConstants.Stats.MELEE_ATTACK_SPEED :
				(int)GameConstants.Stats.RANGE_ATTACK_SPEED, true);
			float diffAttackSpeed = mHeroData.GetAttributeValue((int)GameConstants.Stats.ATTACK_SPEED, true) - 
				mHeroData.GetAttributeValue((int)GameConstants.Stats.TOTAL_ATTACK_SPEED_DEDUCTION, true);
			if (diffAttackSpeed <= 0) {
				mAttackSpeed = baseAttackSpeed * (100 - diffAttackSpeed) / 100f;
			} else {
				mAttackSpeed = baseAttackSpeed * (100 / (100 + diffAttackSpeed));
			}
			
			if (mAttackSpeed <= 0) {
				mAttackSpeed = 0.1f;
			}
		}
		
		/// <summary>
		/// Melee attacks have no minimum range. Enemy ranges above zero are scaled by a random
		/// factor of about 1.0 to 1.4, drawn again on every refresh.
		/// </summary>
		public void refreshAttackRange() {
			mMinAttackRange = mMelee ? 0 : mHeroData.GetAttributeValue((int)GameConstants.Stats.MINIMUM_RANGE, true);
			mMaxAttackRange = mHeroData.GetAttributeValue(mMelee ? (int)GameConstants.Stats.MELEE_ATTACK_RANGE :
			                                              (int)GameConstants.Stats.RANGE_ATTACK_RANGE, true);
			
			if (mMaxAttackRange > 0 && mHeroData is EnemyData) {
				float enemyAttackLineWobbleRandomFactor = MathUtils.random(100, 140) / 100f;
				mMaxAttackRange *= enemyAttackLineWobbleRandomFactor;
			}
		}
		
		public bool isNeedRefresh() {
			return !(mLastRefreshLevel == mHeroData.getLevel());
		}
	}
}
