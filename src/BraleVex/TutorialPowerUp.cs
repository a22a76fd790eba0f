/*
 * Leads the player from home into battle, then to the power-up button, an unlocked power-up slot,
 * and the buy button of its purchase panel. IEShow waits for each panel to become active and locks
 * the purchase panel. Once per persisted step 100, it adds gems equal to the slot's default price
 * so the purchase can be made. OnBtnBuy_Pressed sets mBought and unhooks itself, and the final
 * wait ends on that flag.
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
    public class TutorialPowerUp : TutorialController
    {
        public TutorialPowerUp(int pId) : base(pId)
        {
        }

        /// <summary>
        /// Buy button of the purchase panel, stored so the handler can unregister.
        /// </summary>
        ExtButton mBtnBuy;
        bool mBought;

        public override IEnumerator IEShow()
        {
            var text = "";
            MainPanel.PopAllPanel();
            // Only from home: the battle button is focused and the message starts unawaited;
            // control continues once the game is in battle.
            if (MainPanel.InHome)
            {
                var battleBtnRect = UIControlHUD.BtnBattle.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(battleBtnRect, Alignment.TopLeft));
            text = Localization.Get(246);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, battleBtnRect, Alignment.TopLeft));
            yield return new WaitUntil(() => MainPanel.InBattle);
            }
            var powerUpBtnRect = UIControlHUD.BtnPowerUp.rectTransform;
            // Neither the focus nor the message is awaited here; both run while control waits for
            // the power-up widget.
            TutManager.StartCoroutine( TutManager.IEFocusToTarget(powerUpBtnRect, Alignment.TopLeft));
            text = Localization.Get(246);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, powerUpBtnRect, Alignment.TopLeft));
            yield return new WaitUntil(() => MainPanel.PowerUpWidget.isActiveAndEnabled);

            var powerUpSlot = MainPanel.PowerUpWidget.GetUnlockedPowerUpSlot();
            // With no unlocked slot, the coroutine stops here without calling Finish.
            if (powerUpSlot == null) yield break;

            var powerUpSlotIconRect = powerUpSlot.icon.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(powerUpSlotIconRect, Alignment.Bot));
            yield return new WaitUntil(() => MainPanel.PurchasePowerUpPanel.isActiveAndEnabled);
            TutManager.LockPanel(MainPanel.PurchasePowerUpPanel);

            mBtnBuy = MainPanel.PurchasePowerUpPanel.btnBuy;
            // Hooked before focusing and the message, so an early press is still caught.
            mBtnBuy.onClick.AddListener(OnBtnBuy_Pressed);
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(mBtnBuy.rectTransform, Alignment.Top));
            yield return new WaitForSeconds(0.5f);
            text = Localization.Get(247);
            TutManager.StartCoroutine(TutManager.IEShowMessage(text, mBtnBuy.rectTransform, Alignment.Top));

            //fake add gem for tutorial
            if (!Data.IsStepFinished(100))
            {
                // Gems arrive 2 seconds after the message starts; the slot's default price is cast
                // to int before it is added.
                yield return new WaitForSeconds(2);
                var price = powerUpSlot.Data.baseData.defaultPrice;
                GameData.currencyGroup.addGem((int)price);
                UIFXManager.instance.PlayCurrencyFX(GameData.CURRENCY_ID_GEM, mBtnBuy.transform);
                Data.SaveStep(100);
            }

            // Ends only through the handler, so a tap elsewhere does not finish the step.
            yield return new WaitUntil(() => mBought);

            TutManager.UnlockPanel(MainPanel.PurchasePowerUpPanel);
            TutManager.StopFocusing();
            TutManager.HideMessage();

            TutFlowsGroup.Finish(id);
        }

        private void OnBtnBuy_Pressed()
        {
            // Flag set first, then the listener is removed so later presses are ignored.
            mBought = true;
            mBtnBuy.onClick.RemoveListener(OnBtnBuy_Pressed);
        }

    }
}
