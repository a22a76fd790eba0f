/*
 * Draws one hero gear slot and routes its three buttons to the tavern item panel, reached through
 * MainPanel.instance. Init stores the slot index and EquipmentData, and Refresh picks one of two
 * layouts. One is a greyed lock for missing, locked or rarity -1 data; the other shows the item
 * with its rarity, level, and craft and rarity-up buttons. The displayable flag records which
 * layout was last drawn, and the tavern panel reads it to pick a slot to select. Button handlers
 * act on the stored data, then refresh this slot or the panel.
 */
using BraleVex;
using BraleVex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class EquipmentSlotDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image mImgRarityBg;

        [SerializeField]
        private Image mImgIcon;

        [SerializeField]
        private Image mImgUpgradeable;

        [SerializeField]
        private TextMeshProUGUI mTxtLevel;

        [SerializeField]
        private TextMeshProUGUI mTxtQuantity;

        [SerializeField]
        private ExtButton mBtnCraft;

        [SerializeField]
        private ExtButton mBtnSelect;

        [SerializeField]
        private ExtButton mBtnEquipHigher;

        /// <summary>
        /// data and displayable are read by TavernHeroItem, in GetSlot and Refresh.
        /// </summary>
        internal EquipmentData data;
        internal int slot;
        internal bool displayable;

        public ExtButton BtnEquipHigher
        {
            get
            {
                return mBtnEquipHigher;
            }
        }

        public ExtButton BtnCraft
        {
            get
            {
                return mBtnCraft;
            }
        }

        private MainPanel MainPanel
        {
            get { return MainPanel.instance; }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Listeners are added once here, not in Init, so repeated Init calls do not stack
            // handlers.
            mBtnSelect.onClick.AddListener(OnBtnSelect_Pressed);
            mBtnCraft.onClick.AddListener(OnBtnCraft_Pressed);
            mBtnEquipHigher.onClick.AddListener(OnBtnEquipHigher_Pressed);
            mTxtLevel.SetActive(false);
        }

        public void Init(int pSlot, EquipmentData pData)
        {
            slot = pSlot;
            data = pData;
            Refresh();
        }

        /// <summary>
        /// The item layout needs all of the following: non-null data, HasItem and IsUnlocked both
        /// true, and a current rarity other than -1. Failing any one of these gives the lock
        /// layout.
        /// </summary>
        public void Refresh()
        {
            if(data != null)
            {
                bool hasItem = data.HasItem();
                bool unlocked = data.IsUnlocked();
                if (hasItem && unlocked)
                {
                    if(data.GetCurrentRarity() == -1)
                    {
                        DisplayEmptyGearSlot();
                    }
                    else
                    {
                        DisplayAvailableGearSlot();
                    }
                }
                else
                {
                    DisplayEmptyGearSlot();
                }
            } else
            {
                DisplayEmptyGearSlot();
            }
        }

        private void DisplayEmptyGearSlot()
        {
            displayable = false;
            mImgIcon.sprite = GeneralSetting.instance.GetCommonIcon("iconLock");
            mImgIcon.material = GeneralSetting.instance.greyMat;
            mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(0);
            mImgRarityBg.material = GeneralSetting.instance.greyMat;
            mTxtQuantity.text = "";
            mImgUpgradeable.gameObject.SetActive(false);
            mTxtLevel.text = "";
            mBtnCraft.gameObject.SetActive(false);
            mBtnSelect.enabledExt = false;
            mBtnEquipHigher.SetActive(false);
        }

        private void DisplayAvailableGearSlot()
        {
            displayable = true;
            int rarity = data.GetCurrentRarity();
            bool hasItem = data.HasItem();
            mImgIcon.sprite = data.GetIcon();
            // Rarity 0 still counts as available but draws the icon grey at half alpha. Only a
            // rarity above 0 restores the plain white icon with no material.
            if (rarity > 0)
            {
                mImgIcon.color = Color.white;
                mImgIcon.material = null;
            } else
            {
                mImgIcon.material = GeneralSetting.instance.greyMat;
                Color C = Color.white;
                C.a = 0.5f;
                mImgIcon.color = C;
            }
            mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(rarity);
            mImgRarityBg.material = null;
            mTxtQuantity.text = "";
            mImgUpgradeable.SetActive(false);
            // For example, Rank 3 gives the text Lv.3.
            mTxtLevel.text = hasItem ? "Lv." + data.Rank : "";
            mBtnCraft.gameObject.SetActive(data.CanCraftAtleastOne());
            mBtnSelect.enabledExt = true;
            mBtnEquipHigher.SetActive(data.CanUpToNextRarity());
        }

        private void OnBtnCraft_Pressed()
        {
            if (data == null) return;
            MainPanel.TavernPanel.ContentItem.OpenCraftPopup(data);
            UpgradeItemPopup popup = MainPanel.TavernPanel.ContentItem.CraftPopup;
            // Subscribes on each press, and the handler unsubscribes itself on hide, so the slot
            // refreshes once when the popup closes.
            popup.onDidHide += OnCraftPopupHide;
        }

        private void OnCraftPopupHide()
        {
            UpgradeItemPopup popup = MainPanel.TavernPanel.ContentItem.CraftPopup;
            popup.onDidHide -= OnCraftPopupHide;
            Refresh();
        }

        private void OnBtnSelect_Pressed()
        {
            if (data == null) return;
            MainPanel.TavernPanel.ContentItem.SelectItem(this);
        }

        private void OnBtnEquipHigher_Pressed()
        {
            if (data == null) return;
            // Equips through the owning hero, then redraws this slot directly and reselects it so
            // the info board shows the new item before the whole panel refreshes.
            data.GetOwner().EquipHighestGear(data);
            DisplayAvailableGearSlot();
            MainPanel.TavernPanel.ContentItem.SelectItem(this);
            MainPanel.TavernPanel.ContentItem.Refresh();
        }
    }
}
