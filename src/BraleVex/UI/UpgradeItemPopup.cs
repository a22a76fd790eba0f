/*
 * Crafts an equipment item at one rarity from pieces of the rarity just below it.
 * Init(EquipmentData) stores the item and calls Refresh, which picks the target rarity, fills the
 * material slots, the final item and the craft button. A successful craft refreshes at the same
 * rarity and plays a star effect. Crystal currency changes re-check whether crafting is enabled.
 */
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class UpgradeItemPopup : BraleVexBasePanel
    {
        [Header("Resources")]
        public Sprite NormalFrame;
        public Sprite DisabledFrame;
        [Header("Material Items")]
        [SerializeField]
        private Image[] mImgMaterialsBg;
        [SerializeField]
        private Image[] mImgMaterialsIcon;
        [SerializeField]
        private TextMeshProUGUI[] mTxtMaterialsAmount;
        [SerializeField]
        private Button[] mBtnCraftables;
        [Header("Final Item")]
        [SerializeField]
        private BuyButtonTMP mButtonCraft;
        [SerializeField]
        private TextMeshProUGUI mImgItemName;
        [SerializeField]
        private Image mImgFinalItemBg;
        [SerializeField]
        private Image mImgFinalItemIcon;
        [SerializeField]
        private TextMeshProUGUI mTxtFinalItemStock;

        private EquipmentData mEquipment;
        /// <summary>
        /// Target rarity of the craft; the materials are always one rarity lower.
        /// </summary>
        private int mCraftableRarity;

        public BuyButtonTMP ButtonCraft { get { return mButtonCraft; } }

        #region Unity Methods
        private void Start()
        {
            // init listener
            mButtonCraft.onClick.AddListener(OnBtnCraft_Pressed);
        }

        private void OnEnable()
        {
            RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }
        #endregion

        #region Overides
        internal override void Init()
        {
            mButtonCraft.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(CurrencyId.CRYSTAL);
        }
        #endregion

        /// <summary>
        /// Must run before Refresh, GetCost or a craft, since all of them read mEquipment.
        /// </summary>
        public void Init(EquipmentData pEquipment)
        {
            mEquipment = pEquipment;
            mImgItemName.text = mEquipment.GetName();
            Refresh();
        }

        public int GetCost()
        {
            return mEquipment.GetCraftFromPiecesCost(mCraftableRarity);
        }



        #region Refresh
        private void Refresh(int pCraftableRarity = 0)
        {
            // Zero or below picks the highest rarity that can be crafted. Example: a highest of 3
            // targets rarity 3, with materials drawn from rarity 2.
            mCraftableRarity = pCraftableRarity <= 0 ? mEquipment.GetHighestRarityCanCraft() : pCraftableRarity;
            int lowerRarity = mCraftableRarity - 1;
            mImgFinalItemIcon.sprite = mEquipment.GetIcon(mCraftableRarity);
            int stock = mEquipment.GetStockNumber(lowerRarity);
            // _stock counts down once per slot, so slot i shows "stock/1" only while i is below
            // the stock. Example: stock 2 with three slots shows "2/1", "2/1", "0/1".
            int _stock = stock;
            bool craftable = mEquipment.CanCraftFromPieces(lowerRarity);
            for (int i = 0; i < mImgMaterialsBg.Length; i++)
            {
                mImgMaterialsBg[i].sprite = GeneralSetting.instance.GetRarityBoxBg(lowerRarity);
                mImgMaterialsIcon[i].sprite = mEquipment.GetIcon(lowerRarity);
                if (_stock > 0)
                {
                    mTxtMaterialsAmount[i].text = stock + "/1";
                }
                else
                {
                    mTxtMaterialsAmount[i].text = "0/1";
                }
                _stock--;
                mBtnCraftables[i].SetActive(craftable);
                mBtnCraftables[i].onClick.RemoveAllListeners();
                // Clicking a material moves the popup one rarity down, so that material becomes
                // the craft target; lowerRarity is a per-call local, so each listener keeps its
                // own value.
                mBtnCraftables[i].onClick.AddListener(delegate ()
                {
                    Refresh(lowerRarity);
                });
            }
            mImgFinalItemBg.sprite = GeneralSetting.instance.GetRarityBoxBg(mCraftableRarity);
            // The button is enabled by CanCraftFromPiecesDirectly and shows the crystal cost for
            // the target rarity.
            mButtonCraft.enabledExt = mEquipment.CanCraftFromPiecesDirectly(mCraftableRarity);
            mButtonCraft.txtPrice.text = mEquipment.GetCraftFromPiecesCost(mCraftableRarity).ToString();
            mTxtFinalItemStock.text = string.Format("x{0}", mEquipment.GetStockNumber(mCraftableRarity));
        }
        #endregion

        #region UI Events
        private void OnBtnCraft_Pressed()
        {
            // The target rarity is kept after a craft, so repeated presses craft the same rarity.
            if (mEquipment.CraftFromPieces(mCraftableRarity))
            {
                Refresh(mCraftableRarity);
                UIFXManager.instance.PlayStarFX(mImgFinalItemBg.transform);
            }
        }

        private void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // Only crystal changes affect the button; other currencies are ignored.
            switch (e.currencyId)
            {
                case CurrencyId.CRYSTAL:
                    mButtonCraft.enabledExt = mEquipment.CanCraftFromPiecesDirectly(mCraftableRarity);
                    break;
            }
        }
        #endregion
    }

}
