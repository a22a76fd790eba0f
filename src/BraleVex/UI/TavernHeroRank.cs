/*
 * Shows the selected hero's rank-up preview and lets the player rank up. Refresh reads
 * `MainPanel.instance.TavernPanel.selectedHero` and draws attack and HP at the next rank, the
 * rank-up cost, gear slots that gain a rarity at that rank and any newly granted skill. It then
 * calls RefreshRequirements, which enables the button and sets the message from `CanRankUp`. The
 * currency and collected-change handlers update only the button and the message. A successful
 * rank-up redraws this view and then the tavern panel's hero display and content item.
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
	public class TavernHeroRank : MonoBehaviour {
		[SerializeField]
		BuyButtonTMP mBtnRankUp;
		public BuyButtonTMP BtnRankUp {
			get {
				return mBtnRankUp;
			}
		}
		[SerializeField]
		TextMeshProUGUI mTxtCurrentDamage;
		[SerializeField]
		TextMeshProUGUI mTxtCurrentHP;
		[SerializeField]
		TextMeshProUGUI mTxtCurrentRank;
		[SerializeField]
		TextMeshProUGUI mTxtNextRank;
		[SerializeField]
		TextMeshProUGUI mTxtMessage;
		[SerializeField]
		Image mImgCurrentRankHex;
		[SerializeField]
		Image mImgNextRankHex;
		[SerializeField]
		GameObject mRankNotification;
		[Header("New available")]
		[SerializeField]
		Image[] mImgNewGearsRarityBg;
		[SerializeField]
		Image[] mImgNewGearsIcon;
		[SerializeField]
		Image mImgSkillIcon;

		void Start() {
			// Currency id 3 set here must match the id that OnCurrencyChanged filters on, or the
			// icon and the button state would track different currencies.
			mBtnRankUp.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(3);
			mBtnRankUp.onClick.AddListener(OnBtnRankUp_Pressed);
		}
		/// <summary>
		/// Every value is computed for `rank + 1`. The selected hero is used without a null check
		/// here, unlike in CheckNotification.
		/// </summary>
		public void Refresh() {
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			int currentRank = selectedHero.rank;
			int nextRank = selectedHero.rank + 1;
			var newAtk1 = BraleVex.LogicGeneral.getValue(selectedHero, 2, 1, nextRank);
			var newAtk2 = BraleVex.LogicGeneral.getValue(selectedHero, 5, 1, nextRank);
			var newHP = BraleVex.LogicGeneral.getValue(selectedHero, 0, 1, nextRank);
			// Only values greater than zero are formatted; zero or negative attacks become empty
			// text before joining.
			string atk1 = newAtk1.CompareTo(0) > 0 ? newAtk1.GetKKKString() : "";
			string atk2 = newAtk2.CompareTo(0) > 0 ? newAtk2.GetKKKString() : "";
			string atks = Utils.JoinString("/", atk1, atk2);
			// The green bonus is the constant 50 for every hero; only the value part changes.
			mTxtCurrentDamage.text = string.Format("ATK\t\t{0} <color=#37D526FF>(+{1}%)</color>", atks, 50f);
			mTxtCurrentHP.text = string.Format("HP\t\t{0} <color=#37D526FF>(+{1}%)</color>", newHP.GetKKKString(), 50f);
			mBtnRankUp.txtPrice.text = selectedHero.GetRankUpCost().ToString();
			mTxtCurrentRank.text = "" + currentRank;
			mTxtNextRank.text = "" + nextRank;
			mImgCurrentRankHex.sprite = GeneralSetting.instance.GetRarityHexIcon(selectedHero.rarity);
			mImgNextRankHex.sprite = GeneralSetting.instance.GetRarityHexIcon(selectedHero.rarity);
			RefreshRequirements();
			// All slots are greyed and their icons hidden first, so slots beyond the gear count
			// keep the locked look.
			for (int i = 0; i < mImgNewGearsRarityBg.Length; i++) {
				mImgNewGearsRarityBg[i].material = GeneralSetting.instance.greyMat;
				mImgNewGearsIcon[i].SetActive(false);
			}
			var gears = selectedHero.GetAllGears();
			if (gears != null) {
				// Gear i drives slot i, so the gear count must not exceed the length of either
				// slot array.
				for (int i = 0; i < gears.Count; i++) {
					var newRarity = gears[i].GetEquipableRarityAtRank(nextRank);
					// A value above -1 means a rarity becomes equipable at the next rank. Clearing
					// the material removes the grey look, and the icon for that rarity is shown.
					if (newRarity > -1) {
						mImgNewGearsRarityBg[i].material = null;
						mImgNewGearsRarityBg[i].sprite = GeneralSetting.instance.GetRarityBoxBg(newRarity);
						var currentRarity = gears[i].GetCurrentRarity();
						mImgNewGearsIcon[i].sprite = gears[i].GetIcon(newRarity);
						mImgNewGearsIcon[i].SetActive(true);
					} else {
						// Gear with nothing new at the next rank gets the rarity-0 box, greyed.
						mImgNewGearsRarityBg[i].sprite = GeneralSetting.instance.GetRarityBoxBg(0);
						mImgNewGearsRarityBg[i].material = GeneralSetting.instance.greyMat;
						mImgNewGearsIcon[i].SetActive(false);
					}
				}
			}

			// A null skill means the next rank grants none, so the icon is hidden.
			var skill = selectedHero.GetNewSkillAtRank(nextRank);
			if (skill == null) {
				mImgSkillIcon.SetActive(false);
			} else {
				mImgSkillIcon.SetActive(true);
				mImgSkillIcon.sprite = skill.GetIcon();
			}
			CheckNotification();
		}
		public void CheckNotification() {
			// The marker is hidden first, so it ends up visible only for a non-null, unlocked hero
			// whose `CanRankUp` is true.
			mRankNotification.SetActive(false);
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			if (selectedHero == null || !selectedHero.isUnlocked()) {
				return;
			}
			var cando = selectedHero.CanRankUp();
			if (cando) {
				mRankNotification.SetActive(true);
				return;
			}
		}
		public void OnCurrencyChanged(CurrencyChangeEvent e) {
			// Only currency id 3 matters here; only the button is updated, and the requirement
			// message is left as it was.
			if (e.currencyId != 3 || MainPanel.instance.TavernPanel.selectedHero == null) {
				return;
			}
			var isEnoughCollected = MainPanel.instance.TavernPanel.selectedHero.CanRankUp();
			mBtnRankUp.enabledExt = isEnoughCollected;
		}
		public void OnCollectedChanged() {
			RefreshRequirements();
		}
		void RefreshRequirements() {
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			bool isEnoughCollected = selectedHero.CanRankUp();
			mBtnRankUp.enabledExt = isEnoughCollected;
			if (isEnoughCollected) {
				mTxtMessage.text = "";
			} else {
				var nextTarget = selectedHero.getNextTarget();
				var buff = selectedHero.collected;
				mTxtMessage.text = selectedHero.GetRankUpRequirementMessage();
			}
			mTxtMessage.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(mTxtMessage.text));
			// CheckNotification recomputes its state from scratch, so calling it here and again at
			// the end of Refresh gives the same result.
			CheckNotification();
		}
		void OnBtnRankUp_Pressed() {
			bool success = MainPanel.instance.TavernPanel.selectedHero.RankUp();
			// When `RankUp` returns false nothing is redrawn. On success this view is redrawn
			// first for the new rank, then the panel's hero and content item.
			if (success) {
				Refresh();
				MainPanel.instance.TavernPanel.RefreshShowingHero();
				MainPanel.instance.TavernPanel.ContentItem.Refresh();
			}
		}
	}
}
