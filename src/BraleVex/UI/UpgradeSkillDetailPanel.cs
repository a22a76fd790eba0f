/*
 * Shows one skill's details from the UpgradeSkillButton passed to setData: icon, name, level as
 * current/max, and a line for each level's bonus. The upgrade button levels the skill, raises
 * CharacterSkillUpgrade, then refreshes both the source button and this panel. Both Refresh and
 * the upgrade handler read the skill through mButton.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ralderix;
using Utilities.Common;

namespace BraleVex.UI
{
    public class UpgradeSkillDetailPanel : BraleVexBasePanel
    {
        [SerializeField] private Image mImgIcon;
        [SerializeField] private TextMeshProUGUI mTxtName;
        [SerializeField] private TextMeshProUGUI mTxtLevel;
        /// <summary>
        /// New lines are obtained under the parent of the first entry, so this list must hold at
        /// least one line.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> mTxtLevelLines;
        [SerializeField] private ExtButton mBtnUpgrade;

        UpgradeSkillButton mButton;

        void Start()
        {
            mBtnUpgrade.onClick.AddListener(OnBtnUpgrade_Pressed);
        }

        public void setData(UpgradeSkillButton pButton)
        {
            mButton = pButton;
            Refresh();
        }

        // One line per level with its bonus; the levels reached stand out.
        void Refresh()
        {
            SkillData data = mButton.getData();
            string level = Localization.Get(Localization.LEVEL);

            mImgIcon.sprite = data.GetIcon();
            mTxtName.text = data.GetName();
            mTxtLevel.text = string.Format("{0} {1}/{2}", level, data.getLevel(), data.getMaxLevel());

            mTxtLevelLines.Free();
            for (int i = 1; i <= data.getMaxLevel(); i++)
            {
                TextMeshProUGUI line = mTxtLevelLines.Obtain(mTxtLevelLines[0].transform.parent);
                line.text = string.Format("{0} {1}: {2}", level, i, data.GetBonusDescription(i));
                line.color = i <= data.getLevel() ? GeneralSetting.instance.availableTextColor : GeneralSetting.instance.unavailableTextColor;
            }

            // The button's state follows CanUpgrade each time the panel refreshes.
            mBtnUpgrade.enabledExt = data.CanUpgrade();
        }

        void OnBtnUpgrade_Pressed()
        {
            SkillData data = mButton.getData();
            // The event and both refreshes happen only when levelUp reports success; a failed
            // upgrade changes nothing here.
            if (data.levelUp())
            {
                RGame.getInstance().getEventDispatcher().raise(new CharacterSkillUpgrade(data));
                mButton.refreshUI();
                Refresh();
            }
        }
    }
}
