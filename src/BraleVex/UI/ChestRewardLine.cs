/*
 * Fills one row of the chest info popup, either as a blank padding row or as an icon plus text
 * describing a reward's amount range. The text comes from localization keys built from the reward
 * type. SPECIFIC or RANDOM is chosen by whether the id is -1, and a RANGE variant is used when min
 * and max differ.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class ChestRewardLine : MonoBehaviour
    {
        [SerializeField] private Image mImgIcon;
        [SerializeField] private TextMeshProUGUI mTxtLeft, mTxtRight;
        /// <summary>
        /// Used for padding rows: hides the icon and clears both texts.
        /// </summary>
        public void Init()
        {
            mImgIcon.enabled = false;
            mTxtLeft.text = "";
            mTxtRight.text = "";
        }


     
        public void Init(int pType, int pId, int pMin, int pMax)
        {
            var gameData = GameData.getInstance();
            mTxtLeft.enabled = false;
            mImgIcon.enabled = true;

            string content = "";
            if (pId != -1)
            {
                string des = "";
                // Looks up the name by type. Types 5 and 13 both read a hero name, and any other
                // type leaves des empty.
                switch (pType)
                {
                    case 1:
                        des = GeneralSetting.instance.GetCurrencyName(pId);
                        break;
                    case 2:
                        des = gameData.shopItemGroup.GetChest(pId).GetName();
                        break;
                    case 3:
                        des = gameData.shopItemGroup.GetPowerUp(pId).GetName();
                        break;
                    case 5:
                        des = gameData.heroesGroup.getHero(pId).getName();
                        break;
                    case 12:
                        des = gameData.equipmentGroup.GetEquipment(pId).GetName();
                        break;
                    case 13:
                        des = gameData.heroesGroup.getHero(pId).getName();
                        break;
                    case 14:
                        des = gameData.petsGroup.GetPet(pId).GetName();
                        break;
                }

                // Example: type 12 with min 2 and max 5 formats
                // REWARD_DESCRIPTION_SPECIFIC_RANGE_12 with 2, 5 and the equipment name.
                if (pMin == pMax)
                    content = string.Format(Localization.Get("REWARD_DESCRIPTION_SPECIFIC_" + pType), pMin, des);
                else
                {
                    content = string.Format(Localization.Get("REWARD_DESCRIPTION_SPECIFIC_RANGE_" + pType), pMin, pMax, des);
                }
            }
            else
            {
                if (pMin == pMax)
                    content = string.Format(Localization.Get("REWARD_DESCRIPTION_RANDOM_" + pType), pMin);
                else
                    content = string.Format(Localization.Get("REWARD_DESCRIPTION_RANDOM_RANGE_" + pType), pMin, pMax);
            }

            mTxtRight.text = content;

            // The icon comes from a RewardInfo built with the minimum as its amount and
            // useDefaultIcon set.
            var info = new RewardInfo(pType, pId, pMin, -1, 0)
            {
                useDefaultIcon = true
            };
            mImgIcon.sprite = info.icon;
        }

        /// <summary>
        /// Uses the same scan as ChestInfoPopup.GetLowest; an empty array throws at array[0].
        /// </summary>
        int GetLowest(int[] array)
        {
            int result = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] < result)
                    result = array[i];
            }
            return result;
        }

        /// <summary>
        /// Uses the same scan as ChestInfoPopup.GetHighest; an empty array throws at array[0].
        /// </summary>
        int GetHighest(int[] array)
        {
            int result = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] > result)
                    result = array[i];
            }
            return result;
        }
    }
}
