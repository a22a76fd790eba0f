/*
 * Fills a popup with one skill's icon, upper-case name, active or passive label and bonus
 * description.
 */
using BraleVex;
using BraleVex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class SkillDetailPopup : BraleVexBasePanel
    {
        [SerializeField]
        private Image mImgImcon = default;

        [SerializeField]
        private TextMeshProUGUI mTxtName = default;

        [SerializeField]
        private TextMeshProUGUI mTxtDescription = default;

        [SerializeField]
        private TextMeshProUGUI mTxtType = default;

        /// <summary>
        /// Every field is overwritten, so the same popup can be reused for another skill by calling
        /// this again.
        /// </summary>
        public void Init(SkillData pSkillData)
        {
            mImgImcon.sprite = pSkillData.GetIcon();
            mTxtName.text = pSkillData.GetName().ToUpper();
            mTxtType.text = pSkillData.baseData.activeOrPassive ? Localization.Get(346) : Localization.Get(347);
            mTxtDescription.text = pSkillData.GetBonusDescription(1, true);
        }
    }
}
