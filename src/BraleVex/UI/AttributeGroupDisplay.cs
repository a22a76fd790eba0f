/*
 * Builds one titled block of attribute rows from a list of prepared strings and a group index.
 * Init resets the row list, sets the title and icon from the group index, then fetches one row per
 * string from mAttributeLines. A string containing the "_MAX_" token has the token removed and
 * gets the max marker. Rows alternate between two background colours.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class AttributeGroupDisplay : MonoBehaviour
    {
        [SerializeField] private Color mDarkColor;
        [SerializeField] private Color mLightColor;
        [SerializeField] private List<AttributeStatDisplay> mAttributeLines;
        [SerializeField] private TextMeshProUGUI mTxtGroupName;
        [SerializeField] private Image mImgGroupIcon;



        public void Init(List<string> pLines, int pGroup)
        {
            // Rows shown by an earlier Init are reset here, so each call rebuilds the block from
            // scratch instead of adding to it.
            mAttributeLines.Free();
            var lName = "NO_NAME";
            // A group index outside 0 to 6 matches no case and keeps the "NO_NAME" title. The icon
            // lookup below still receives that index.
            switch (pGroup)
            {
                case 0://item
                    lName = Localization.Get(160).ToUpper();
                    break;
                case 1://Health
                    lName = Localization.Get(193).ToUpper();
                    break;
                case 2://Power atk
                    lName = Localization.Get(192).ToUpper();
                    break;
                case 3://Core
                    lName = Localization.Get(161).ToUpper();
                    break;
                case 4://Skill
                    lName = Localization.Get(162).ToUpper();
                    break;
                case 5://Res
                    lName = Localization.Get(194).ToUpper();
                    break;
                case 6://Misc
                    lName = Localization.Get(129).ToUpper();
                    break;
            }
            mTxtGroupName.text = lName;
            mImgGroupIcon.sprite = GeneralSetting.instance.GetArtifactIcon(pGroup, true);


            for (int i = 0; i < pLines.Count; i++)
            {
                // Each new row is parented next to the first serialized row, so mAttributeLines
                // must never be empty, or indexing [0] throws.
                var lLine = mAttributeLines.Obtain(mAttributeLines[0].transform.parent);

                // "_MAX_" is a marker inside the text, not part of it. For example, "ATK +5_MAX_"
                // shows as "ATK +5" with the max mark enabled.
                if (pLines[i].Contains("_MAX_"))
                {
                    lLine.imgMaxMark.enabled = true;
                    lLine.text.text = pLines[i].Replace("_MAX_", "");
                }
                else
                {
                    lLine.imgMaxMark.enabled = false;
                    lLine.text.text = pLines[i];

                }
                // Even rows use the dark colour and odd rows the light one, so rows 0, 1 and 2 are
                // dark, light and dark.
                lLine.background.color = (i % 2 == 0 ? mDarkColor : mLightColor);

                lLine.SetActive(true);
            }
        }
    }
}
