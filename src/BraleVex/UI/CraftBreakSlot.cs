/*
 * Holds a stack of one material in a blacksmith slot: either an element identified only by rarity,
 * for crafting, or a specific gear plus rarity, for breaking. Init empties the slot and locks or
 * unlocks it, the Add methods set what it holds and count up, and ReturnMaterial counts down. Each
 * of these ends in Refresh, which redraws the quantity text, background, button state and icon
 * from the shared gearId, rarity and quantity. Pressing the button hands the slot to
 * BlackSmithPanel.ReturnMaterial, and CompareTo orders filled slots ahead of empty ones.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Utilities.Common;

namespace BraleVex.UI
{
    public class CraftBreakSlot : MonoBehaviour, System.IComparable<CraftBreakSlot>
    {
        [SerializeField] ExtButton mBtnSelect;

        [SerializeField] Image mImgIcon;
        [SerializeField] Image mImgRarityBg;
        [SerializeField] Image mImgLockIcon;

        [SerializeField] TextMeshProUGUI mTxtQuantity;

        /// <summary>
        /// Denominator of the quantity text, shown only while the blacksmith panel reports free
        /// capacity.
        /// </summary>
        int mMaxNumber;

        public int gearId { get; private set; }
        public int rarity { get; private set; }
        public bool unlocked { get; private set; }
        public int quantity { get; private set; }

        void OnEnable()
        {
            mBtnSelect.onClick.AddListener(OnBtnSelect_Pressed);
        }

        void OnDisable()
        {
            mBtnSelect.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Uses -1 for both gearId and rarity to mean an empty slot. A locked slot hides its
        /// quantity and shows the lock icon instead.
        /// </summary>
        public void Init(bool pIsUnlocked, int pMaxNumber)
        {
            gearId = -1;
            rarity = -1;
            quantity = 0;
            unlocked = pIsUnlocked;
            mBtnSelect.enabledExt = pIsUnlocked;
            mTxtQuantity.SetActive(pIsUnlocked);
            mImgLockIcon.SetActive(!pIsUnlocked);
            mImgIcon.SetActive(false);
            mMaxNumber = pMaxNumber;

            Refresh();
        }

        /// <summary>
        /// gearId stays -1, so Refresh shows the element icon for this rarity rather than a gear
        /// icon.
        /// </summary>
        public void AddMaterialForCrafting(int pRarity)
        {
            gearId = -1;
            rarity = pRarity;
            quantity++;

            Refresh();
        }

        public void AddMaterialForBreaking(int pGearId, int pRarity)
        {
            gearId = pGearId;
            rarity = pRarity;
            quantity++;

            Refresh();
        }

        /// <summary>
        /// Once the count reaches zero, the slot forgets what it held, so Refresh hides the icon
        /// and CompareTo sorts the slot last.
        /// </summary>
        public void ReturnMaterial()
        {
            quantity--;

            if (quantity == 0)
            {
                gearId = -1;
                rarity = -1;
            }

            Refresh();
        }

        /// <summary>
        /// The button is enabled only on an unlocked slot that holds something. A gear icon takes
        /// priority over the element icon, and with neither set the icon is hidden.
        /// </summary>
        void Refresh()
        {
            RefresyQuantityNumber();

            mImgRarityBg.sprite = GeneralSetting.instance.GetRarityBoxBg(rarity);

            if (unlocked)
                mBtnSelect.enabled = quantity > 0;
            else
                mBtnSelect.enabledExt = false;

            if (gearId != -1)
            {
                var equipment = GameData.getInstance().equipmentGroup.GetEquipment(gearId);
                mImgIcon.sprite = equipment.GetIcon(rarity);
                mImgIcon.SetActive(true);
                mImgIcon.SetNativeSize();
            }
            else if (rarity != -1)
            {
                mImgIcon.sprite = GeneralSetting.instance.GetElementIcon(rarity);
                mImgIcon.SetActive(true);
                mImgIcon.SetNativeSize();
            }
            else
                mImgIcon.SetActive(false);
        }

        /// <summary>
        /// With free capacity left and a maximum of 10, three units read "3/10". With no capacity
        /// left, they read "3/3".
        /// </summary>
        public void RefresyQuantityNumber()
        {
            var totalFreeCapacity = MainPanel.instance.BlackSmithPanel.GetTotalFreeCapacity();

            if (totalFreeCapacity > 0)
                mTxtQuantity.text = string.Format("{0}/{1}", quantity, mMaxNumber);
            else
                mTxtQuantity.text = string.Format("{0}/{1}", quantity, quantity);
        }

        void OnBtnSelect_Pressed()
        {
            if (quantity == 0)
                return;

            MainPanel.instance.BlackSmithPanel.ReturnMaterial(this);
        }

        /// <summary>
        /// Filled slots come first, higher rarity first, then larger quantity first. For example,
        /// rarity 3 sorts before rarity 1, and at equal rarity a quantity of 5 sorts before 2.
        /// </summary>
        public int CompareTo(CraftBreakSlot other)
        {
            if (rarity != -1)
            {
                if (rarity == other.rarity)
                    return other.quantity.CompareTo(quantity);
                else
                    return other.rarity.CompareTo(rarity);
            }
            else
                return 1;
        }
    }
}
