/*
 * Builds the selected hero's stat list at the current rank from pooled StatLine rows. Each Refresh
 * releases the old lines and spawns them again in a fixed order: a title, the non-zero attack-side
 * stats, shield and bonus percentages, a second title, then HP, armor and resistance. Blank lines
 * pad the list to ten entries. Each line's Init receives the active-line count from TotalLines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using ralderix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utilities.Common;
using System;
using Spine;
using Utilities.Inspector;


namespace BraleVex.UI {
	public class TavernHeroStat : MonoBehaviour {
		[SerializeField]
		ScrollRect mScrollView;

		[SerializeField]
		StatLine mStatLinePrefab;

		[SerializeField]
		private CustomPool<StatLine> mStatLinesPool;

		public void Refresh() {
			if (mStatLinesPool == null) {
				// The pool is created on the first Refresh, with lines added at the end of the
				// scroll view's content.
				mStatLinesPool = new CustomPool<StatLine>(mStatLinePrefab, 3, mScrollView.content, true);
				mStatLinesPool.siblingPosition = CustomPool<StatLine>.Push.Last;
			}
			// Old lines are released so that each Refresh rebuilds the list from scratch.
			mStatLinesPool.ReleaseAll();
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			// Uses the current rank, unlike the rank tab, which shows values for the next rank.
			var newAtk1 = BraleVex.LogicGeneral.getValue(selectedHero, 2, 1, selectedHero.rank);
			var newAtk2 = BraleVex.LogicGeneral.getValue(selectedHero, 5, 1, selectedHero.rank);
			var newHP = BraleVex.LogicGeneral.getValue(selectedHero, 0, 1, selectedHero.rank);
			var critChance = selectedHero.GetAttributeValue(4);
			var critDamage = selectedHero.GetAttributeValue(8);
			var damageShield = selectedHero.GetAttributeValue(15);
			var damageBonus = selectedHero.GetAttributeValue(16);
			var defHP = selectedHero.GetAttributeValue(3);
			var regen = selectedHero.GetAttributeValue(6);
			var texValue = Localization.Get(59);
			// C# evaluates the receiver before the arguments, so TotalLines is read after Spawn
			// has returned.
			mStatLinesPool.Spawn().Init(TotalLines, texValue).SetAsTitle();
			var keyPrefix = "ATTRIBUTE_NAME_";
			// Stats that equal zero are left out, so the number of lines varies by hero.
			if (newAtk1.CompareTo(0) != 0) {
				mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 2), newAtk1.ToString());
			}
			if (newAtk2.CompareTo(0) != 0) {
				mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 5), newAtk2.ToString());
			}
			if (critChance != 0) {
				mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 4), critChance.ToString());
			}
			if (critDamage != 0) {
				mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 8), critDamage.ToString());
			}
			if (defHP != 0) {
				mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 3), defHP.ToString());
			}
			if (regen != 0) {
				mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 6), regen.ToString());
			}
			// Shield and bonus are always listed, even at zero, and get a percent sign.
			mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 15), damageShield.ToString() + "%");
			mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 16), damageBonus.ToString() + "%");
			texValue = Localization.Get(60);
			mStatLinesPool.Spawn().Init(TotalLines, texValue).SetAsTitle();
			// HP uses the abbreviated format, while attack above uses plain ToString.
			mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 0), newHP.GetKKKString());
			mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 9), selectedHero.getArmor().ToString());
			mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(keyPrefix + 10), selectedHero.getResistannce().ToString());

			// The bound is re-read each pass. Each Spawn must grow the active list for the loop to
			// end. For example, 8 lines get two blanks, and 10 or more get none.
			for (int i = TotalLines; i < 10; i++) {
				mStatLinesPool.Spawn().Init(TotalLines, "", "");
			}
		}
		/// <summary>
		/// Count of lines currently spawned from the pool.
		/// </summary>
		int TotalLines {
			get {
				return mStatLinesPool.activeList.Count;
			}
		}
	}
}
