/*
 * Lists the levels of one battle mode, shows that mode's tickets, and positions a pop-out rules
 * board beside a tapped level. Init(int) resets the level list and refills it only for mode 1,
 * using the arena group's dungeon levels. ShowModeRules moves the board next to the source element
 * and shifts it back inside its parent. The hide button then both closes the board and stops
 * taking clicks until the board is shown again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class BattleModePanel : BraleVexBasePanel
    {

        [SerializeField] TicketShow mTicketShow;
        [SerializeField] RectTransform mLevelGrid;
        [SerializeField] List<DungeonLevelShow> mBattleLevel;
        [SerializeField] BattleRulesBoard mBattleRulesBoard;
        [SerializeField] Button mBtnHideRulesBoard;

        [SerializeField] RectTransform mRectRulesBoard;

        /// <summary>
        /// The mode passed to the last Init(int). It is stored for this panel and is also passed to
        /// each level entry.
        /// </summary>
        int mMode;

        void Start()
        {
            mBtnHideRulesBoard.onClick.AddListener(BtnHideRulesBoard_Pressed);
            // The hide button is clickable only if the rules board starts active.
            mBtnHideRulesBoard.enabled = mBattleRulesBoard.gameObject.activeSelf;
        }

        /// <summary>
        /// Called once by BattleGatePanel right after instantiation, so the hide button starts
        /// hidden.
        /// </summary>
        internal override void Init()
        {
            mBtnHideRulesBoard.SetActive(false);
        }

        public void Init(int pMode)
        {
            mMode = pMode;
            // The list is reset before refilling. For modes other than 1, no levels are added
            // back, and only the ticket display is updated.
            mBattleLevel.Free();

            if (pMode == 1)
            {
                var lDungeons = GameData.getInstance().arenaGroup.GetDungeonLevels();
                for (int i = 0; i < lDungeons.Count; i++)
                {
                    var lDungeon = mBattleLevel.Obtain(mLevelGrid);
                    lDungeon.Init(lDungeons[i], pMode);
                    lDungeon.SetActive(true);
                }

            }
           
            mTicketShow.Init(pMode);
        }

        /// <summary>
        /// Takes the level's rules from mLevelData.baseData and anchors the board to pFrom, which
        /// must have a RectTransform.
        /// </summary>
        public void ShowModeRules(DungeonData mLevelData, Transform pFrom)
        {

            RectTransform tRect = pFrom.GetComponent<RectTransform>();
            // The board is first moved onto the source element in world space, so the edge checks
            // below measure it at that spot.
            mRectRulesBoard.transform.position = tRect.position;
            Vector2 lOldPosition = mRectRulesBoard.anchoredPosition;
            // The board is shifted right by one third of the source's width. For example, a
            // 300-wide level card moves it 100 to the right.
            lOldPosition.x += tRect.sizeDelta.x / 3f;


            float lOverOffset = 0;
            RectTransform lRectOutsideBoardTransform = mRectRulesBoard.transform.parent.GetComponent<RectTransform>();
            float lRulesBoard_TopY = mRectRulesBoard.TopLeft().y;
            float lRulesBoard_botY = mRectRulesBoard.BotLeft().y;

            float lParentBoard_TopY = lRectOutsideBoardTransform.TopLeft().y;
            float lParentBoard_BotY = lRectOutsideBoardTransform.BotLeft().y;

            float lRulesBoard_RightY = mRectRulesBoard.TopRight().y;

            // A board sticking out of the top is lowered by the overshoot plus 100. For example,
            // top 900 against parent top 800 gives an offset of 200.
            if (lRulesBoard_TopY > lParentBoard_TopY)//OverLocate
            {
                lOverOffset = lRulesBoard_TopY - lParentBoard_TopY + 100;
            }

            // A board sticking out of the bottom gets a negative offset, so subtracting it raises
            // the board. For example, bottom -50 against parent bottom 0 gives -200, which lifts
            // it by 200. When both edges overflow, this case overwrites the top one.
            if (lRulesBoard_botY < lParentBoard_BotY)//OverLocate
            {
                lOverOffset = lRulesBoard_botY - lParentBoard_BotY - 150;
            }
            lOldPosition.y -= lOverOffset;

            mRectRulesBoard.anchoredPosition = lOldPosition;

            // Both the GameObject and the Button component are switched on, because hiding the
            // board only disables the component.
            mBtnHideRulesBoard.SetActive(true);
            mBtnHideRulesBoard.enabled = true;
            mBattleRulesBoard.Init(mLevelData.baseData.rules);
            mBattleRulesBoard.SetActive(true);
        }

        void BtnHideRulesBoard_Pressed()
        {
            // The hide button stays active but stops taking clicks until ShowModeRules enables it
            // again.
            mBattleRulesBoard.SetActive(false);
            mBtnHideRulesBoard.enabled = false;
        }

        public DungeonLevelShow GetFirstLevel()
        {
            // The list must not be empty, or indexing [0] throws.
            return mBattleLevel[0];
        }
    }
}
