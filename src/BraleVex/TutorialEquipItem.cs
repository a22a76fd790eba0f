/*
 * Walks the player from battle or home to the tavern, picks a hero whose gear can rise to the next
 * rarity, and leads them through selecting that hero, opening the item tab and pressing the
 * higher-equip button. IEShow is one coroutine that moves on only as each awaited UI state
 * appears. TutManager focus, message and the tavern panel lock are set along the way and released
 * at both exits. OnBtnEquip_Pressed is the only writer of mPressed; it is registered just before
 * the final wait and removes itself on its first call.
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
    public class TutorialEquipItem : TutorialController
    {

        /// <summary>
        /// Button hooked only for the final step, kept in a field so the handler can unregister
        /// itself.
        /// </summary>
        ExtButton mBtnEquip;
        /// <summary>
        /// Set true by the button handler and never reset, so the final wait of this instance can
        /// complete once.
        /// </summary>
        bool mPressed;

        public TutorialEquipItem(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {

            // From battle the player must tap the menu button; this message coroutine is awaited,
            // then control waits until the building panel is active.
            if (MainPanel.InBattle)
            {
                MainPanel.PopAllPanel();

                var btnHomeBtnrect = UIControlHUD.BtnMenu.rectTransform;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnHomeBtnrect, Alignment.Right));
                var text = Localization.Get(253);
                yield return TutManager.StartCoroutine(TutManager.IEShowMessage(text, btnHomeBtnrect, Alignment.TopRight, true));
                yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);

            }
            else if (MainPanel.InHome)
            {
                // When the tavern is already on top, the panel stack is kept; otherwise it is
                // cleared back to the building panel.
                if (MainPanel.topPanel != MainPanel.TavernPanel)

                {
                    MainPanel.PopAllPanel();
                    yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);
                }
                var text = Localization.Get(253);
                // Not awaited, so the message runs alongside the steps below.
                TutManager.StartCoroutine(TutManager.IEShowMessage(text, null, Alignment.Center));
            }

            if (MainPanel.topPanel == MainPanel.buildingPanel)
            {
                // If another building is current, input is blocked briefly and the view moves to
                // building id 2; the flag clears when the FocusToBuilding callback runs, whatever
                // its reached value.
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

            // Locked from here until one of the two exits unlocks it.
            TutManager.LockPanel(MainPanel.TavernPanel);

            HeroData heroData = null;
            EquipmentData gearData = null;
            var list = GameData.getInstance().heroesGroup.GetHeroes(false, true);
            // The break leaves only the gear loop, so the outer loop goes on and the hero kept is
            // the last one in list order with a qualifying gear, paired with that hero's first
            // such gear. If heroes A and B both qualify, B is kept.
            for (int i = 0; i < list.Count; i++)
            {
                var gears = list[i].GetAllGears();
                for (int j = 0; j < gears.Count; j++)
                {
                    if (gears[j].CanUpToNextRarity())
                    {
                        heroData = list[i];
                        gearData = gears[j];
                        break;
                    }
                }
            }
            // The lock just taken is released and Finish is not called on this path.
            if (heroData == null) // ko phai dung xem tutorial nay
            {
                TutManager.UnlockPanel(MainPanel.TavernPanel);
                TutManager.StopFocusing();
                TutManager.HideMessage();
                yield break;
            }

            var heroSlot = MainPanel.TavernPanel.GetHeroSlot(heroData);
            // One frame passes before FocusToHeroSlot moves the list to the hero.
            yield return null;
            MainPanel.TavernPanel.FocusToHeroSlot(heroData);
            var heroSlotRect = (RectTransform)heroSlot.transform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(heroSlotRect, Alignment.Right));


            // If the hero is already selected, no selection change will come, so any tap moves on
            // instead.
            if (MainPanel.TavernPanel.selectedHero == heroData)
            {
                yield return new WaitUntil(() => CheckTap());
            }
            else
            {
                yield return new WaitUntil(() => MainPanel.TavernPanel.selectedHero == heroData);
            }

            var tabItemRect = MainPanel.TavernPanel.TabItem.Image.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(tabItemRect, Alignment.BotLeft));
            yield return new WaitUntil(() => MainPanel.TavernPanel.TabItemContent.isActiveAndEnabled);
            var itemSlot = MainPanel.TavernPanel.TabItemContent.GetSlot(gearData);
            _ = (RectTransform)itemSlot.transform;
            // The listener is attached before focusing, so a press during the focus animation
            // still counts.
            mBtnEquip = itemSlot.BtnEquipHigher;
            mBtnEquip.onClick.AddListener(OnBtnEquip_Pressed);
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(mBtnEquip.rectTransform, Alignment.BotLeft));
            yield return new WaitUntil(() => mPressed);

            TutManager.UnlockPanel(MainPanel.TavernPanel);
            TutManager.StopFocusing();
            TutManager.HideMessage();
            // Reached only after the press; teardown mirrors the early exit, then the flow is
            // marked done.
            TutFlowsGroup.Finish(id);
        }

        void OnBtnEquip_Pressed()
        {
            // Removing itself first keeps later presses from reaching the tutorial.
            mBtnEquip.onClick.RemoveListener(OnBtnEquip_Pressed);
            mPressed = true;
        }

    }
}
