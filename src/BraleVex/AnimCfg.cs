/*
 * Maps animation slots, addressed by the index constants, to animation names, with shared presets
 * for heroes, enemies and gold monsters.
 */
using System;
using UnityEngine;
using ralderix;

namespace BraleVex {
	public class AnimCfg {
		/// <summary>
		/// Names are positional and must follow the constant order 0 to 12; a config built with
		/// fewer names, such as A1Rabbit's nine, returns null for the missing slots.
		/// </summary>
		public static AnimCfg BASE_CONFIG = new AnimCfg ("attackmelee", "attackrange", "die", "gethit", "idle1", "run", "attack", "Gpoint", "skill", "retreat", "victory", "jumpin", "jumpout");
		public static AnimCfg ENEMY_CONFIG = new AnimCfg ("attackmelee", "attackrange", "die", "gethit", "idle", "run", "attack", "Gpoint", "skill", "retreat", "idle", "jumpin", "jumpout");
		public static AnimCfg GOLD_MONSTER_CONFIG = new AnimCfg ("attackmelee", "attackrange", "die", "getHit", "idle1", "run", "attack", "Gpoint", "skill", "retreat", "idle1", "jumpin", "jumpout");

		public const int ANIM_NONE = -1;
		public const int ANIM_ATTACK_MELEE = 0;
		public const int ANIM_ATTACK_RANGE = 1;
		public const int ANIM_DIE = 2;
		public const int ANIM_GET_HIT = 3;
		public const int ANIM_IDLE = 4;
		public const int ANIM_RUN = 5;
		public const int EVENT_ATTACK = 6;
		public const int TRIGGER_BONE = 7;
		public const int ANIM_SKILL = 8;
		public const int ANIM_RETREAT = 9;
		public const int ANIM_VICTORY = 10;
		public const int ANIM_JUMP_IN = 11;
		public const int ANIM_JUMP_OUT = 12;
		private string[] mConfigs;
		public AnimCfg (params string[] pConfigs) {
			mConfigs = pConfigs;
		}
		public string get(int pConfigIndex) {
			if (pConfigIndex >= 0 && pConfigIndex < mConfigs.Length) {
				return mConfigs [pConfigIndex];
			}
			return null;
		}

		/// <summary>
		/// Attack slots match by prefix, so "attackmelee2" matches a configured "attackmelee";
		/// every other slot needs an exact match. A null slot gives false, while an empty pValues
		/// gives true.
		/// </summary>
		public bool isConfig (int pConfigIndex, params string[] pValues) {
			bool matched = true;
			string config = get (pConfigIndex);
			if (config != null) {
				for (int i = 0; i < pValues.Length; i++) {
					if (pConfigIndex == ANIM_ATTACK_MELEE || pConfigIndex == ANIM_ATTACK_RANGE) {
						if (!pValues [i].StartsWith (config)) {
							return false;
						}
					} else {
						if (config != pValues [i]) {
							return false;
						}
					}
				}
			} else {
				return false;
			}
			return matched;
		}

		/// <summary>
		/// The suffix is MathUtils.random(0, total - 1) + 1, so a total of 3 gives random(0, 2) +
		/// 1; a total of 0 or less always gives "…1". Any id other than melee uses the range
		/// format.
		/// </summary>
		public string getRandomAttackAnimationName (int pId, GameCharacterInfo pInfo) {
			string format = pId == ANIM_ATTACK_MELEE ? "attackmelee{0}" : "attackrange{0}";
			int total = pId == ANIM_ATTACK_MELEE ? pInfo.getTotalMeleeAtkName () : pInfo.getTotalRangeAtkName ();
			return Utils.formatString (format, total > 0 ? MathUtils.random (0, total - 1) + 1 : 1);
		}
	}
}
