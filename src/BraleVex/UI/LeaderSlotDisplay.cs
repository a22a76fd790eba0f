/*
 * Shows one leader as a selectable slot: icon, lock icon, highlight, and a rarity background taken
 * from the equipped skin. Init binds the LeaderData and subscribes to its onSkinChanged, so the
 * slot redraws when the skin changes. OnDestroy unsubscribes through data, so Init has to have run
 * before the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class LeaderSlotDisplay : MonoBehaviour
    {
        [SerializeField]
        private ExtButton mBtnSelect = null;
        [SerializeField]
        private Image mImgRarityBg = null;
        [SerializeField]
        private Image mImgIcon = null;        
        [SerializeField]
        private Image mImgHightlight = null;
        [SerializeField]
        private Image mImgLockIcon = null;

        public LeaderData data
        {
            get;
            private set;
        }

        private void OnDestroy()
        {
            data.onSkinChanged -= OnSkinChanged;
        }

        /// <summary>
        /// The icon sprite is set only here, not in Refresh; every call adds another onSkinChanged
        /// subscription.
        /// </summary>
        public void Init(LeaderData pData)
        {
            data = pData;
            data.onSkinChanged += OnSkinChanged;
            mImgIcon.sprite = data.GetIcon();
            Refresh();
        }

        public void Refresh()
        {
            if(data == null)
            {
                return;
            }
            // An unlocked leader shows its icon over its equipped skin's rarity background, or
            // over the rarity -1 background when no skin is equipped. A locked leader shows the
            // lock icon over the -1 background.
            if (data.isUnlocked())
            {
                mImgLockIcon.SetActive(false);
                mImgIcon.SetActive(true);

                if (data.GetEquipedSkin() != null)
                {
                    mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(data.GetEquipedSkin().baseData.rarity);
                }                    
                else
                {
                    mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(-1);
                }               
            }
            else
            {
                mImgLockIcon.SetActive(true);
                mImgIcon.SetActive(false);
                mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(-1);
            }
        }

        public ExtButton GetSelectButton()
        {
            return mBtnSelect;
        }

        public void Hightlight(bool pValue)
        {
            mImgHightlight.SetActive(pValue);
        }

        private void OnSkinChanged()
        {
            Refresh();
        }

        
    }
}
