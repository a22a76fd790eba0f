/*
 * Guides the player to the tavern, finds a hero with gear for which CanCraftAtleastOne holds, and
 * walks them through the item tab into the craft popup and its craft button. IEShow moves on by
 * waiting for panel states. It locks the tavern panel and then the craft popup, and unlocks both
 * at the end. Before the craft step, crystals equal to the popup's cost are granted once, guarded
 * by persisted step 100. OnBtnCraft_Pressed sets mPressed and unhooks itself.
 */
using System.Collections;
using TMPro;
using Firebase.Analytics;
using System.Collections.Generic;
using BraleVex.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
#region sdk

#endregion


/// huong dan nang cap gear

namespace BraleVex
{
    public class TutorialEvoleItem : TutorialController
    {
        /// <summary>
        /// Craft button of the popup, stored so its handler can remove itself.
        /// </summary>
        ExtButton mBtnCraft;
        /// <summary>
        /// Written only by the craft handler and never reset.
        /// </summary>
        bool mPressed;

        public TutorialEvoleItem(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {

            // From battle, focus goes to the menu button and its message starts without being
            // awaited; control then waits for the building panel.
            if (MainPanel.InBattle)
            {
                MainPanel.PopAllPanel();

                var homeBtnrect = UIControlHUD.BtnMenu.rectTransform;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(homeBtnrect, Alignment.TopRight));

                var text = Localization.Get(255);
                TutManager.StartCoroutine(TutManager.IEShowMessage(text, homeBtnrect, Alignment.TopRight));
                yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);

            }
            else if (MainPanel.InHome)
            {
                // An open tavern is left as is; otherwise the stack is cleared back to the
                // building panel.
                if (MainPanel.topPanel != MainPanel.TavernPanel)
                {
                    MainPanel.PopAllPanel();
                    yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);
                }
                var text = Localization.Get(255);
                TutManager.StartCoroutine(TutManager.IEShowMessage(text, null, Alignment.Center));
            }

            if (MainPanel.topPanel == MainPanel.buildingPanel)
            {
                // When another building is current, the camera moves to building id 2, and the
                // callback clears waiting regardless of its argument.
                if (MainPanel.buildingPanel.CurrentBuilding.data.getId() != 2)
                {
                    TutManager.StopFocusing();
                    yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
                    var waiting = true;
                    MainPanel.buildingPanel.FocusToBuilding(2, (bool reached) => waiting = false, false);
                    yield return new WaitUntil(() => waiting == false);
                    yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(0.5f));
                }
                else
                {
                    TutManager.StopFocusing();
                    yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(1));
                }
                var btnTavernRect = MainPanel.buildingPanel.BtnTavern.rectTransform;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnTavernRect, Alignment.Top));
                yield return new WaitUntil(() => MainPanel.topPanel == MainPanel.TavernPanel);
            }

            // Stays locked until one of the two exits unlocks it.
            TutManager.LockPanel(MainPanel.TavernPanel);

            HeroData heroData = null;
            EquipmentData gearData = null;
            var gameData = GameData.getInstance();
            var list = gameData.heroesGroup.GetHeroes(false, true);
            // The break exits only the gear loop, so a later hero with a craftable gear replaces
            // an earlier one; the last matching hero in list order is kept, with its first
            // matching gear.
            for (int i = 0; i < list.Count; i++)
            {
                var hero = list[i];
                var gears = hero.GetAllGears();
                for (int j = 0; j < gears.Count; j++)
                {
                    var gear = gears[j];
                    if (gear.CanCraftAtleastOne())
                    {
                        heroData = hero;
                        gearData = gear;
                        break;
                    }
                }
            }
            // The lock is undone and Finish is not called on this path.
            if (heroData == null) // ko phai dung xem tutorial nay
            {
                TutManager.UnlockPanel(MainPanel.TavernPanel);
                TutManager.StopFocusing();
                TutManager.HideMessage();
                yield break;
            }

            var heroSlot = MainPanel.TavernPanel.GetHeroSlot(heroData);
            yield return null;
            MainPanel.TavernPanel.FocusToHeroSlot(heroData);
            var heroSlotRect = (RectTransform)heroSlot.transform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(heroSlotRect, Alignment.Right));


            // An already selected hero gives no selection change to wait for, so any tap
            // continues.
            if (MainPanel.TavernPanel.selectedHero == heroData)
            {
                yield return new WaitUntil(() => CheckTap());
            }
            else
            {
                yield return new WaitUntil(() => MainPanel.TavernPanel.selectedHero == heroData);
            }

            var tabItemRect = MainPanel.TavernPanel.TabItem.Image.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(tabItemRect, Alignment.Bot));
            yield return new WaitUntil(() => MainPanel.TavernPanel.TabItemContent.isActiveAndEnabled);
            // The slot is looked up by the chosen gear, so the highlighted craft button belongs to
            // that gear.
            var btnSlotCraft = MainPanel.TavernPanel.TabItemContent.GetSlot(gearData).BtnCraft;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnSlotCraft.rectTransform, Alignment.BotLeft));
            yield return new WaitUntil(() => MainPanel.TavernPanel.TabItemContent.CraftPopup.IsActiveAndEnabled());

            var popup = MainPanel.TavernPanel.TabItemContent.CraftPopup;
            // The popup is locked and focus dropped, then input is blocked for 2 seconds before
            // the craft button is highlighted.
            TutManager.LockPanel(popup);
            TutManager.StopFocusing();
            yield return TutManager.StartCoroutine(TutManager.IEBlockInputWhileWait(2));

            mBtnCraft = popup.ButtonCraft;
            // Hooked before the grant and the wait so that any press from here on sets the flag.
            mBtnCraft.onClick.AddListener(OnBtnCraft_Pressed);

            // giả lập cho crystal
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(mBtnCraft.rectTransform, Alignment.TopRight));
            // The grant depends on persisted step 100, so a replay does not add crystals again.
            // The amount is the popup's current cost; a cost of 50 adds 50.
            if (!Data.IsStepFinished(100))
            {
                var crystalAmount = popup.GetCost();
                gameData.currencyGroup.addCrystal(crystalAmount);
                UIFXManager.instance.PlayCurrencyFX(GameData.CURRENCY_ID_CRISTAL, mBtnCraft.transform);
                Data.SaveStep(100);
                yield return null;
            }

            // If the button component is disabled, its click is not awaited and any tap ends the
            // step instead.
            if (mBtnCraft.enabled)
            {
                yield return new WaitUntil(() => mPressed);
            }
            else
            {
                yield return new WaitUntil(() => CheckTap());
            }


            // Unlocks in the reverse of locking order, popup first.
            TutManager.UnlockPanel(popup);
            TutManager.UnlockPanel(MainPanel.TavernPanel);
            TutManager.StopFocusing();
            TutManager.HideMessage();

            TutFlowsGroup.Finish(id);
        }

        void OnBtnCraft_Pressed()
        {
            mBtnCraft.onClick.RemoveListener(OnBtnCraft_Pressed);
            mPressed = true;
        }
    }
}
