/*
 * Shows the active battle rules as pooled icon-and-text rows: each rule id is looked up in the
 * arena data, gets its icon from the general settings and a localized name, and is shown with its
 * signed percentage value. Calling Init again with the same array reference keeps the rows already
 * built.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utilities.Common;

namespace BraleVex
{
    public class BattleRulesBoard : MonoBehaviour
    {
        [SerializeField]
        private List<ImageAndText> mImageAnText;

        /// <summary>
        /// The rows are created under the parent of the first serialized entry, so the list needs
        /// at least one entry.
        /// </summary>
        private Transform mShowGrid => mImageAnText[0].transform.parent;
        private int[] mRules;

        public void Init(int[] pRules)
        {
            // This compares references, not contents, so a new array holding the same ids still
            // rebuilds the rows.
            if (mRules == pRules)
            {
                return;
            }
            mRules = pRules;

            // Returns every row from the last call to the pool before rebuilding, so old rules do
            // not stay on screen.
            mImageAnText.Free();

            for (int i = 0; i < pRules.Length; i++)
            {
                BattleRule battle_rule = GameData.getInstance().arenaGroup.GetBattleRule(pRules[i]);
                // Ids with no matching rule are skipped and get no row.
                if (battle_rule != null)
                {
                    ImageAndText imageAndText = mImageAnText.Obtain(mShowGrid);
                    imageAndText.image.sprite = GeneralSetting.instance.GetRuleIcon(pRules[i]);
                    string tRuleContent = Localization.Get("BATTLE_RULE_NAME_" + pRules[i]);
                    // Only positive values get a plus sign: 10 gives "+10% name", -5 gives "-5%
                    // name" and 0 gives "0% name".
                    if (battle_rule.value > 0)
                    {
                        imageAndText.text.text = string.Format("+{0}% {1}", battle_rule.value, tRuleContent);
                    }
                    else
                    {
                        imageAndText.text.text = string.Format("{0}% {1}", battle_rule.value, tRuleContent);
                    }
                    imageAndText.SetActive(true);
                }
            }
        }
    }
}
