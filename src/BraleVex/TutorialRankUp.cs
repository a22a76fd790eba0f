/*
 * Takes the player to the tavern, picks a hero through FindHeroHasEnoughShards, and walks through
 * the rank tab to its rank-up button. Navigation follows the same battle and home branches and
 * building focus as the other tavern tutorials. The tavern panel is locked after arrival and
 * unlocked at the end. Before the final tap, crystals equal to the hero's rank-up cost are added
 * once, guarded by persisted step 100. No click listener is used: the step ends on any tap,
 * followed by an awaited message.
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


namespace BraleVex
{
    public class TutorialRankUp : TutorialController
    {
        public TutorialRankUp(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {

            // From battle, the menu button is focused and its message runs unawaited until the
            // building panel is active.
            if (MainPanel.InBattle)
            {
                MainPanel.PopAllPanel();

                var homeBtnrect = UIControlHUD.BtnMenu.rectTransform;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(homeBtnrect,Alignment.TopRight));
                var text = Localization.Get(242);
                TutManager.StartCoroutine(TutManager.IEShowMessage(text, homeBtnrect, Alignment.Right));
                yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);

            }
            else if (MainPanel.InHome)
            {
                // An open tavern is left in place; otherwise the stack is cleared back to the
                // building panel.
                if (MainPanel.topPanel != MainPanel.TavernPanel)

                {
                    MainPanel.PopAllPanel();
                    yield return new WaitUntil(() => MainPanel.buildingPanel.isActiveAndEnabled);
                }
                var text = Localization.Get(242);
                 TutManager.StartCoroutine(  TutManager.IEShowMessage(text, null,Alignment.Center));
            }

            if (MainPanel.topPanel == MainPanel.buildingPanel)
            {
                // For another current building, the view moves to building id 2 and waiting clears
                // when the callback runs, whatever reached is.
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




            TutManager.LockPanel(MainPanel.TavernPanel);
            // Unlike the gear tutorials, a single call picks the hero.
            var heroData = GameData.heroesGroup.FindHeroHasEnoughShards();
            // The lock just taken is released before leaving.
            if (heroData == null) // ko phai dung xem tutorial nay
            {
                TutManager.UnlockPanel(MainPanel.TavernPanel);
                TutManager.StopFocusing();
                TutManager.HideMessage();
                yield break;
            }
            var heroSlot = MainPanel.TavernPanel.GetHeroSlot(heroData);
            // Stops here when the tavern has no slot for that hero.
            if (heroSlot == null) yield break;

            yield return null;
            MainPanel.TavernPanel.FocusToHeroSlot(heroData);
            var heroSlotRect = (RectTransform)heroSlot.transform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(heroSlotRect, Alignment.Right));
            // If the hero is already selected, no selection change will come, so any tap
            // continues.
            if (MainPanel.TavernPanel.selectedHero == heroData)
            {
                yield return new WaitUntil(() => CheckTap());
            }
            else
            {
                yield return new WaitUntil(() => MainPanel.TavernPanel.selectedHero == heroData);
            }
            var tabRank = MainPanel.TavernPanel.TabRank.Image.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(tabRank, Alignment.Bot));
            yield return new WaitUntil(() => MainPanel.TavernPanel.TabRankContent.isActiveAndEnabled);

            var btnRankUpRect = MainPanel.TavernPanel.TabRankContent.BtnRankUp.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnRankUpRect, Alignment.Top));


            //giả lập cho crystal
            if (!Data.IsStepFinished(100))
            {
                // The cost comes from the slot's HeroData; crystals and the currency effect are
                // given before the tap wait.
                var crystalAmount = heroSlot.HeroData.GetRankUpCost();
                GameData.currencyGroup.addCrystal(crystalAmount);
                UIFXManager.instance.PlayCurrencyFX(GameData.CURRENCY_ID_CRISTAL, btnRankUpRect);
                Data.SaveStep(100);
            }

            // Any tap moves on, not only one on the button; the follow-up message is awaited
            // before teardown.
            yield return new WaitUntil(() => CheckTap());
            var rankUpText = Localization.Get(243);
            yield return TutManager.StartCoroutine(TutManager.IEShowMessage(rankUpText, btnRankUpRect, Alignment.Top, true));

            TutManager.UnlockPanel(MainPanel.TavernPanel);
            TutManager.StopFocusing();
            TutManager.HideMessage();

            TutFlowsGroup.Finish(id);
        }

    }
}
