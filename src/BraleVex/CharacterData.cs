/*
 * Wraps one hero's data for combat, builds the hero's attack list at creation and reads stats
 * through numeric attribute ids. create sets the hero and adds a melee attack first and then a
 * range attack, each only when LogicGeneral reports that the hero has it. The other getters read
 * from that hero, and GetAttributeValue returns 0 when no hero is set.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex {
	public class CharacterData {
		private IHeroData mHeroData;
		private List<AttackData> mAttackAbility;

		public CharacterData() {
			mAttackAbility = new List<AttackData>();
		}

		public BigNumberAlpha getHp() {
			return mHeroData.getHP();
		}

		public float getMoveSpeed() {
			return mHeroData.GetAttributeValue(1);
		}

		public List<AttackData> getAttackAbility() {
			return mAttackAbility;
		}

		/// <summary>
		/// Takes the last attack, so a hero with both kinds gets the range attack.
		/// </summary>
		public AttackData getMainAttackData() {
			List<AttackData> attacks = getAttackAbility();
			if (attacks.Count > 0)
				return attacks[attacks.Count - 1];
			return null;
		}

		public AttackData getMeleeAttack() {
			if (mAttackAbility != null) {
				for (int i = 0; i < mAttackAbility.Count; i++) {
					AttackData attackData = mAttackAbility[i];
					if (attackData.isMelee()) {
						return attackData;
					}
				}
			}
			return null;
		}

		public AttackData getRangeAttack() {
			if (mAttackAbility != null) {
				for (int i = 0; i < mAttackAbility.Count; i++) {
					AttackData attackData = mAttackAbility[i];
					if (attackData.isRange()) {
						return attackData;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only leaders get a sight distance; the value is in meters.
		/// </summary>
		public float getLookingSight() {
			if (!(mHeroData is LeaderData))
				return 0;
			return 8; //meter
		}

		public int getSlot() {
			return 1;
		}

		/// <summary>
		/// Game-mode rule 6 is a percent reduction, so a value of 20 gives 15 * 80 / 100 = 12
		/// seconds. A rule of 100 or more gives 0 or less, which becomes 0.1 seconds.
		/// </summary>
		public float getRespawnTime() {
			float respawnTime = 15f;
			float respawnTimeModify = GameData.getInstance().CurrentGameMode().getRuleValue(6);
			respawnTime = respawnTime * (100 - respawnTimeModify) / 100;
			if (respawnTime <= 0)
				respawnTime = 0.1f;
			return respawnTime;
		}

		public bool isBoss() {
			return mHeroData is EnemyData && ((EnemyData)mHeroData).Type == 1;
		}

		/// <summary>
		/// An attribute 14 value of 1 gives 2, 0 gives 1, and any other value gives 0.
		/// </summary>
		public int getSex() {
			int sex = (int) GetAttributeValue(14);
			if (sex == 1) {
				return 2;
			} else if (sex == 0) {
				return 1;
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Three separate rolls out of 100. A crit happens if any of them succeeds, and the
		/// remaining rolls are skipped once one does.
		/// </summary>
		public bool rollCritChance() {
			return MathUtils.randomChance(GetAttributeValue(15) + GetAttributeValue(151), 100)
				|| MathUtils.randomChance(GetAttributeValue(199), 100)
				|| MathUtils.randomChance(mHeroData.getArtifactBonus().getAttribute(new int[] { 114, 111 }), 100);
		}

		public int getId() {
			return mHeroData.getId();
		}

		public float getBulletSpeed() {
			return 40;
		}

		public float getBulletGravity() {
			return 60;
		}

		public float getSkillBulletSpeed() {
			return 40;
		}

		public float getSkillBulletGravity() {
			return 60;
		}

		public IHeroData getHeroData() {
			return mHeroData;
		}

		public float GetAttributeValue(int pAttId) {
			if (mHeroData != null) {
				return mHeroData.GetAttributeValue(pAttId);
			}
			return 0;
		}

		public int getAttackType() {
			return (int)GetAttributeValue(11);
		}
		private CharacterData addAttackAbility(AttackData pAttackData) {
			mAttackAbility.Add(pAttackData);
			return this;
		}

		public static CharacterData create(IHeroData pData) {
			return new CharacterData().init(pData);
		}

		/// <summary>
		/// The list is cleared first, so only the attacks of the given hero remain.
		/// </summary>
		private CharacterData init(IHeroData pData) {
			mHeroData = pData;
			mAttackAbility.Clear();
			if (LogicGeneral.hasMelee(mHeroData)) {
				addAttackAbility(AttackData.createMelee(mHeroData));
			}
			if (LogicGeneral.hasRange(mHeroData)) {
				addAttackAbility(AttackData.createRange(mHeroData));
			}
			return this;
		}

		/// <summary>
		/// Builds a new instance from the same hero, with freshly created attacks.
		/// </summary>
		public CharacterData clone() {
			return create(mHeroData);
		}

		public BigNumberAlpha calcAtkByLevel(int pLevel) {
			return getHeroData().getDamageByLevel(true, pLevel);
		}

		/// <summary>
		/// Power is hp times attack at the same level.
		/// </summary>
		public BigNumberAlpha calcPowerByLevel(int pLevel) {
			return getHeroData().getHpByLevel(pLevel) * calcAtkByLevel(pLevel);
		}

		public BigNumberAlpha calcBountyByLevel(int pLevel) {
			return getHeroData().getBountyByLevel(pLevel, null);
		}
	}
}
