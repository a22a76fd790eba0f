/*
 * Sends the player to the shop and has them press the free chest's buy button. The coroutine
 * clears panels, returns home if in battle, highlights the shop button, and locks the shop. It
 * switches to the chest tab only when needed and finishes once the chest-open popup appears. No
 * message is shown here, but HideMessage still runs at the end.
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
    public class TutorialFreeChest : TutorialController
    {

        public TutorialFreeChest(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {
            // Panels are popped before the mode check, so this happens both in battle and at home.
            MainPanel.PopAllPanel();
            if (MainPanel.InBattle)
            {
                yield return TutManager.StartCoroutine(IEBackHome());
            }
            var btnShopRect = UIControlHUD.BtnShop.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(btnShopRect, Alignment.BotLeft));
            yield return new WaitUntil(() => MainPanel.ShopPanel.IsActiveAndEnabled());

            TutManager.LockPanel(MainPanel.ShopPanel);

            // When the chest tab is already showing, no tab highlight is needed.
            if (MainPanel.ShopPanel.CurrentTab != ShopPanel.ShopTab.Chest)
            {
                var chestTabRect = MainPanel.ShopPanel.TabChest.Image.rectTransform;
                yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(chestTabRect, Alignment.Bot));
                yield return new WaitUntil(() => MainPanel.ShopPanel.CurrentTab == ShopPanel.ShopTab.Chest);
            }

            var freeChestBuyBtn = MainPanel.ShopPanel.GetFreeChest().BtnBuy.rectTransform;
            yield return TutManager.StartCoroutine(TutManager.IEFocusToTarget(freeChestBuyBtn, Alignment.TopRight));
            // The buy press is detected through the popup opening, not through a click listener.
            yield return new WaitUntil(() => MainPanel.ShopPanel.ChestOpenPopup.IsActiveAndEnabled());

            // The shop is unlocked only after the popup has appeared.
            TutManager.UnlockPanel(MainPanel.ShopPanel);
            TutManager.StopFocusing();
            TutManager.HideMessage();

            TutFlowsGroup.Finish(id);

        }

    }
}
