/*
 * Lists the selected hero's skins that exist in the hero's Spine skeleton, packed into pooled rows
 * of skin buttons. Tapping a skin toggles an info board with name, rarity, description and an
 * equip or buy button. An invisible placeholder of the board's size is inserted after the tapped
 * button's row to open a gap in the layout. Update moves the real board onto that placeholder each
 * frame. `mSelectedSkin` and `mRectBtnSkin` are shared by ShowSkinInfo, the positioning, the equip
 * button and the currency handler.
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
    public class TavernHeroSkin : MonoBehaviour {
		[SerializeField]
		ScrollRect mScrollView;
		[SerializeField]
		SkinsRow mSkinsRowPrefab;

		[Separator("Info board")]
		[SerializeField]
		RectTransform mRectInfoBoard;
		[SerializeField]
		RectTransform mRectInfoBoardContent;
		[SerializeField]
		RectTransform mRectInfoBoardTemp;
		[SerializeField]
		RectTransform mRectIndicator;
		[SerializeField]
		TextMeshProUGUI mTxtSkinName;
		[SerializeField]
		TextMeshProUGUI mTxtSkinRarity;
		[SerializeField]
		BuyButtonTMP mBtnEquip;
		[SerializeField]
		TextMeshProUGUI mTxtDescription;

		/// <summary>
		/// The pool is created on the first Refresh, under the scroll view's content, and new rows
		/// go to the end.
		/// </summary>
		CustomPool<SkinsRow> mSkinRowsPool;
		/// <summary>
		/// Null means the board is closed, and OnDisable resets it to null. RefreshEquipButton and
		/// OnBtnEquip_Pressed dereference it, so they need an open board.
		/// </summary>
		SkinData mSelectedSkin;
		/// <summary>
		/// Slot rect of the tapped skin, used to place the placeholder and the indicator arrow.
		/// </summary>
		RectTransform mRectBtnSkin;

		void Start() {
			mBtnEquip.onClick.AddListener(OnBtnEquip_Pressed);
		}

		void Update() {
			// Repositions every frame while both objects are active, so the board follows layout
			// and scroll changes.
			if (mRectInfoBoard.IsActive() && mRectInfoBoardTemp.IsActive()) {
				RefreshInfoBoardPosition();
			}
		}
		void OnEnable() {

		}
		void OnDisable() {
            // Reopening the tab starts with no skin selected and the board closed.
            mSelectedSkin = null;
			mRectInfoBoard.SetActive(false);
			mRectInfoBoardContent.SetActive(false);
			mRectInfoBoardTemp.SetActive(false);
		}
		public void Refresh() {
			mRectInfoBoard.SetActive(false);
			mRectInfoBoardContent.SetActive(false);
			mRectInfoBoardTemp.SetActive(false);

			if (mSkinRowsPool == null) {
				mSkinRowsPool = new CustomPool<SkinsRow>(mSkinsRowPrefab, 1, mScrollView.content, true);
				mSkinRowsPool.siblingPosition = CustomPool<SkinsRow>.Push.Last;
			}

			mSkinRowsPool.ReleaseAll();
			foreach (var skinsRow in mSkinRowsPool.activeList) {
				skinsRow.Free();
			}
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			if (selectedHero == null) {
				return;
			}
			// Skins missing from the skeleton are skipped. A null skeleton shows no skins.
			var heroSkeleton = GeneralSetting.instance.GetHeroAnimationAsset(selectedHero.getId()).GetSkeletonData(true);
			var skins = selectedHero.GetSkins();
			if (skins != null) {
				foreach (var skin in skins) {
					if (heroSkeleton != null && heroSkeleton.ContainSkin(skin.baseData.skinId)) {
						bool added = false;
						TavernHeroSkin _this = this;
						// First fit: each skin goes into the first active row with space, and a
						// row is spawned only when none has any. For example, once the first row
						// reports no free space, the next skin starts a second row.
						foreach (var skinsRow in mSkinRowsPool.activeList) {
							if (skinsRow.HasFreeSpace()) {
								// The slot rect is read before Add, and the closure captures that
								// rect for positioning the board.
								var rectFreeSlot = skinsRow.GetRectFreeSlot();
                                skinsRow.Add(skin, ()=>_this.ShowSkinInfo(skin, rectFreeSlot));
								added = true;
								break;
							}
						}

						if (!added) {
							var newSkinsRow = mSkinRowsPool.Spawn();
							// The new row is emptied before use.
							newSkinsRow.Free();
							var freeSpace = newSkinsRow.GetRectFreeSlot();
							newSkinsRow.Add(skin, ()=>_this.ShowSkinInfo(skin, freeSpace));
						}
					}
				}
			}
		}
		public void RefreshSkinButtons() {
			if (mSkinRowsPool != null) {
				foreach (var skinsRow in mSkinRowsPool.activeList) {
					skinsRow.Refresh();
				}
			}
		}
		public void ShowSkinInfo(SkinData pSkinData, RectTransform pRectBtnSkin) {
			// Tapping the skin that is already selected closes the board.
			if (mSelectedSkin == pSkinData) {
				mSelectedSkin = null;
				mRectInfoBoard.SetActive(false);
				mRectInfoBoardTemp.SetActive(false);
				mRectInfoBoardContent.SetActive(false);
				return;
			}
			mRectInfoBoardTemp.SetActive(true);
			mRectInfoBoard.SetActive(true);
			// The content turns on 0.03 s later through WaitUtil. At 60 fps a frame lasts about
			// 0.017 s, so Update has moved the board by then.
			WaitUtil.Start(0.03f, (a) => { mRectInfoBoardContent.SetActive(true); });
			mSelectedSkin = pSkinData;
			mRectBtnSkin = pRectBtnSkin;
			mTxtSkinName.text = pSkinData.baseData.name.ToUpper() + (pSkinData.Unlocked ? "" : " (LOCKED)");
			mTxtDescription.text = pSkinData.baseData.description;
			mTxtSkinRarity.text = GeneralSetting.instance.GetRarityName(pSkinData.baseData.rarity, true).ToUpper();
			RefreshEquipButton();
			var pos = mRectIndicator.position;
			pos.x = mRectBtnSkin.position.x;
			mRectIndicator.position = pos;
			RefreshInfoBoardPosition();
		}
		void RefreshEquipButton() {
			mBtnEquip.imgCurrencyIcon.SetActive(false);
			mBtnEquip.txtPrice.text = "EQUIP";
			// For an owned skin the label is EQUIP with no currency icon. The button is enabled
			// only when the skin is not already equipped.
			if (mSelectedSkin.Unlocked) {
				mBtnEquip.enabledExt = !mSelectedSkin.Equiped;
			} else {
				var conType = mSelectedSkin.baseData.UnlockCondition;
				// Only unlock condition 2 is purchasable; any other locked skin gets a disabled
				// button.
				if (conType == 2) {
					int price = mSelectedSkin.baseData.UnlockConditionValue;
					int currencyType = mSelectedSkin.baseData.CurrencyType;
					int priceKeyEvent = mSelectedSkin.baseData.EventType;
					int currentEvent = ServerManager.GetCurrentEvent();
					// The event currency and price apply only when the current event equals the
					// skin's event type and is non-zero. For example, with event type 4 and
					// current event 4 the event price is used. With current event 0 the base price
					// is used, even if the event type is 0.
					if (currentEvent == priceKeyEvent && currentEvent != 0) {
						currencyType = mSelectedSkin.baseData.CurrencyTypeEvent;
						price = mSelectedSkin.baseData.UnlockConditionValueEvent;
					}
					mBtnEquip.imgCurrencyIcon.SetActive(true);
					mBtnEquip.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(currencyType, true);
					mBtnEquip.txtPrice.text = price.ToString();
					// Enabled only when the player can pay the chosen price in the chosen
					// currency.
					mBtnEquip.enabledExt = BraleVex.GameData.getInstance().currencyGroup.CanPay(currencyType, price);
				} else {
					mBtnEquip.enabledExt = false;
				}
			}
		}
		void RefreshInfoBoardPosition() {
			// Unity's null check is also true for a destroyed object.
			if (mRectBtnSkin == null) { // reference may be destroyed
				return;
			}
			int indexBtnSkin = mRectBtnSkin.parent.GetSiblingIndex();
			// The placeholder is moved into the list that holds the button's parent, directly
			// after it. Taking the board's size makes the gap match the board, and the board then
			// copies the placeholder's position.
			mRectInfoBoardTemp.transform.SetParent(mRectBtnSkin.parent.parent);
			mRectInfoBoardTemp.transform.SetSiblingIndex(indexBtnSkin + 1);
			mRectInfoBoardTemp.sizeDelta = mRectInfoBoard.sizeDelta;
			mRectInfoBoard.transform.position = mRectInfoBoardTemp.transform.position;

			var pos = mRectIndicator.position;
			pos.x = mRectBtnSkin.position.x;
			mRectIndicator.position = pos;
		}
		void OnBtnEquip_Pressed() {
			if (mSelectedSkin.Unlocked) {
				// An owned skin is equipped directly. The button is disabled once the skin reports
				// itself equipped.
				MainPanel.instance.TavernPanel.EquipSkin(mSelectedSkin, false);
				mBtnEquip.enabledExt = !mSelectedSkin.Equiped;
			} else {
				var unlockCondition = mSelectedSkin.baseData.UnlockCondition;
				if (unlockCondition == 2) {
					// When `Buy` returns false nothing changes. On success the skin is equipped
					// and the label reverts to EQUIP.
					if (mSelectedSkin.Buy()) {
						MainPanel.instance.TavernPanel.EquipSkin(mSelectedSkin, true);
						mBtnEquip.enabledExt = !mSelectedSkin.Equiped;
						mBtnEquip.txtPrice.text = "EQUIP";
					}
				}
			}
		}
		internal void OnCurrencyChanged(CurrencyChangeEvent e) {
			// The button is refreshed only while the board shows a locked, purchasable skin and
			// the change is to its base or event currency.
			if (mSelectedSkin == null || mSelectedSkin.Unlocked || mSelectedSkin.baseData.UnlockCondition != 2
				  || (e.currencyId != mSelectedSkin.baseData.CurrencyType && e.currencyId != mSelectedSkin.baseData.CurrencyTypeEvent)) {
				return;
			}
			RefreshEquipButton();
		}
	}
}
