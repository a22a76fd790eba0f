/*
 * Shows one hero in a scrolling list as an icon on a frame background picked by the hero's rarity,
 * with an optional notification badge. Turning the slot's toggle on passes the stored hero to the
 * callback given in setData. The badge setters return the item, so calls can be chained.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Components;
using ralderix;
using UnityEngine.EventSystems;

namespace BraleVex.UI
{
    public class HeroSlotItem : OptimizedScrollItem
    {
        public Image frame;
        public Toggle toggle;
        public Image heroIcon;

        public Transform notificationHub;
        public Text notificationView;

        IHeroData mHeroData;
        System.Action<IHeroData> mSelectAction;

        public void setData(IHeroData pData, System.Action<IHeroData> pSelectAction)
        {
            this.mHeroData = pData;
            UIHelper.setSprite(heroIcon, mHeroData.GetIcon());
            UIHelper.setSprite(frame, GeneralSetting.instance.GetRarityBoxBg(mHeroData.getRarity()));
            this.mSelectAction = pSelectAction;

            // The listener is removed before it is added, so calling setData again on a reused
            // item leaves exactly one handler on the toggle.
            toggle.onValueChanged.RemoveListener(onToggleValueChange);
            toggle.onValueChanged.AddListener(onToggleValueChange);
        }

        /// <summary>
        /// Runs only when the toggle turns on; turning it off never reports a selection.
        /// </summary>
        void onToggleValueChange(bool pIsOn)
        {
            if (mSelectAction != null & pIsOn)
            {
                mSelectAction(mHeroData);
            }
        }

        public HeroSlotItem setNotificationVisible(bool pVisible)
        {
            UIHelper.setVisible(notificationHub, pVisible);
            return this;
        }

        public HeroSlotItem setNotification(string pMessage)
        {
            UIHelper.setText(notificationView, pMessage);
            return this;
        }

        public IHeroData getData()
        {
            return mHeroData;
        }
    }
}
