/*
 * Writes an artifact's name and rarity (both upper-cased), description, power text, rarity
 * background and icon into its text and image fields. The power, background and icon fields are
 * optional and are skipped when unassigned, so one component serves layouts that lack them.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ArtifactInfoShow : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI mTxtPower;
        [SerializeField]
        private Image mImgRarityBg;
        [SerializeField]
        private Image mImgIcon;
        [SerializeField]
        private TextMeshProUGUI mTxtName;
        [SerializeField]
        private TextMeshProUGUI mTxtRarity;
        [SerializeField]
        private TextMeshProUGUI mTxtDescription;

        public void SetInfo(string pName, int pRarity, string pDescription, string pPower, Sprite pIcon)
        {
            mTxtName.text = pName.ToUpper();
            // The rarity name and the background sprite both come from GeneralSetting, keyed by
            // the same rarity value.
            mTxtRarity.text = GeneralSetting.instance.GetRarityName(pRarity).ToUpper();
            mTxtDescription.text = pDescription;
            if (mTxtPower != null)
            {
                mTxtPower.text = pPower;
            }

            if (mImgRarityBg != null)
            {
                mImgRarityBg.sprite = GeneralSetting.instance.GetRarityArtifactBg(pRarity);
            }

            // A null sprite leaves the previous icon in place.
            if (mImgIcon != null && pIcon != null)
            {
                mImgIcon.sprite = pIcon;
            }
        }

        public Transform GetIconTransform()
        {
            return mImgIcon.transform;
        }
    }
}
