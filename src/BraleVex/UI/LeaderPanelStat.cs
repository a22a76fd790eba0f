/*
 * Fills a scroll view with pooled stat lines for the leader selected in MainPanel's LeaderPanel.
 * Each line gets an index, a localized attribute name and a value. The atk and def lines appear
 * only when nonzero, the four other stats always appear, and blank lines pad the list to ten.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class LeaderPanelStat : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect mScrollView = null;
        [SerializeField]
        private StatLine mStatLinePrefab = null;
        [SerializeField]
        private CustomPool<StatLine> mStatLinesPool = null;

        /// <summary>
        /// Passed to each Init as the line's index; it is read after Spawn in the same expression,
        /// so it counts the line being set up.
        /// </summary>
        private int TotalLines
        {
            get
            {
                return mStatLinesPool.activeList.Count;
            }
        }

        internal void Refesh()
        {
            if (mStatLinesPool == null)
            {
                mStatLinesPool = new CustomPool<StatLine>(mStatLinePrefab, 3, mScrollView.content);
                mStatLinesPool.siblingPosition = CustomPool<StatLine>.Push.Last;
            }
            mStatLinesPool.ReleaseAll();

            var leader = MainPanel.instance.LeaderPanel.selectedLeader;

            var atk = leader.GetAttributeValue(149);
            var def = leader.GetAttributeValue(5);
            var hp = leader.GetAttributeValue(86);
            var hpRegen = leader.GetAttributeValue(85);
            var expBonus = leader.GetAttributeValue(88);
            var coinBonus = leader.GetAttributeValue(90);

            // Each localization key is this prefix followed by the same attribute id that was
            // passed to GetAttributeValue.
            var template = "ATTRIBUTE_NAME_";
            if (atk != 0)
            {
                mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(template + 149), atk.ToString());
            }
            if (def != 0)
            {
                mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(template + 5), def.ToString());
            }
            mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(template + 85), hpRegen.ToString());
            mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(template + 86), hp.ToString());
            mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(template + 88), expBonus.ToString());
            mStatLinesPool.Spawn().Init(TotalLines, LocalizationGetter.GetCached(template + 90), coinBonus.ToString());
            // Pads with empty lines until ten exist; with atk and def both zero, the four stat
            // lines get six blanks.
            for (int i = TotalLines; i < 10; ++i)
            {
                mStatLinesPool.Spawn().Init(TotalLines, "", "");
            }
        }
    }
}
