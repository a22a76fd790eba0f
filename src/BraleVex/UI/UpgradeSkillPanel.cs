/*
 * Panel with two tabs for the equipped team: one lists an upgrade item per character, the other
 * shows the skill view. ChangeTab keeps the two tab toggles in sync with the current tab, and
 * Refresh rebuilds whichever view is current. Refresh runs whenever the panel is enabled. The
 * upgrade list puts the equipped king first, followed by the equipped heroes in slot order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ralderix;
using Utilities.Common;

namespace BraleVex.UI
{
    public class UpgradeSkillPanel : BraleVexBasePanel
    {
        public enum UpgradeSkillTab
        {
            None,
            Upgrade,
            Skill
        }

        [SerializeField]
        Tab mTabUpgrade;
        [SerializeField]
        Tab mTabSkill;

        [SerializeField]
        CurrencyShow mGoldShow;

        [SerializeField]
        ScrollRect mScrollView;
        [SerializeField]
        List<UpgradeHeroItem> mUpgradeHeroItems;

        [SerializeField]
        UpgradeSkillView mSkillView;

        UpgradeSkillTab mCurrentTab;

        private void Start()
        {
            mTabUpgrade.onValueChanged.AddListener(OnTabUpgrade_Changed);
            mTabSkill.onValueChanged.AddListener(OnTabSkill_Changed);
        }

        private void OnEnable()
        {
            Refresh();
        }

        override internal void Init()
        {
        }

        /// <summary>
        /// mCurrentTab is set before the toggles are changed, so any re-entry through the tab
        /// handlers hits the early return. A tab other than Upgrade turns the skill toggle on.
        /// </summary>
        public void ChangeTab(UpgradeSkillTab pTab, HeroData pFocusHero = null)
        {
            if(mCurrentTab == pTab)
            {
                return;
            }
            mCurrentTab = pTab;
            if(mCurrentTab == UpgradeSkillTab.Upgrade)
            {
                mTabSkill.isOn = false;
                mTabUpgrade.isOn = true;
            }
            else
            {
                mTabUpgrade.isOn = false;
                mTabSkill.isOn = true;
            }
            // An inactive panel is not refreshed here; OnEnable refreshes it when it opens.
            if (gameObject.activeSelf)
            {
                Refresh();
            }
            // A focus hero is applied only for the skill tab and is ignored for the upgrade tab.
            if (mCurrentTab == UpgradeSkillTab.Skill)
            {
                mSkillView.focusHero(pFocusHero);
            }
        }

        /// <summary>
        /// Returns the first item whose upgrade button is enabled, or null when none is affordable.
        /// </summary>
        public UpgradeHeroItem GetUpgradableHero()
        {
            for(int i = 0; i < mUpgradeHeroItems.Count; i++)
            {
                if (mUpgradeHeroItems[i].btnUpgrade.enabledExt)
                {
                    return mUpgradeHeroItems[i];
                }
            }
            return null;
        }

        void Refresh()
        {
            var gameMode = GameData.getInstance().CurrentGameMode();
            mGoldShow.Init(gameMode.getBaseCurrencyId());

            // king is 1 when an equipped king ID is zero or more, else 0. The skill tab is usable
            // only if at least one hero besides the king is equipped.
            int king = gameMode.getEquippedKingId() >= 0 ? 1 : 0;
            var totalHeroes = gameMode.getTotalEquippedHeroes() + king;
            mTabSkill.interactable = totalHeroes > king;

            switch (mCurrentTab)
            {
                case UpgradeSkillTab.Upgrade:
                    mUpgradeHeroItems.Free();
                    int kingFlag = king;
                    // Example: a king and three heroes give totalHeroes 4. Slot 0 is the king, and
                    // slots 1 to 3 read hero indices 0 to 2 via i - king.
                    for (int i = 0; i < totalHeroes; i++)
                    {
                        var newItem = mUpgradeHeroItems.Obtain(mScrollView.content, null);
                        bool isKing = false;
                        CharacterData data = null;
                        if (kingFlag > 0)
                        {
                            data = GameManager.instance.getKingById(gameMode.getEquippedKingId());
                            kingFlag = 0;
                            isKing = true;
                        }
                        else
                        {
                            data = GameManager.instance.getHeroById(gameMode.getEquippedHeroIdAt(i - king));
                        }
                        newItem.setData(data, isKing);
                        newItem.SetActive(true);
                        // Each item is moved last as it is filled, so the list order matches the
                        // slot order.
                        newItem.transform.SetAsLastSibling();
                    }
                    UIHelper.setVisible(mScrollView, true);
                    UIHelper.setVisible(mSkillView, false);
                    break;
                case UpgradeSkillTab.Skill:
                    mSkillView.refreshUI();
                    UIHelper.setVisible(mScrollView, false);
                    UIHelper.setVisible(mSkillView, true);
                    break;
            }
        }

        private void OnTabUpgrade_Changed(bool pVal)
        {
            if (pVal)
            {
                ChangeTab(UpgradeSkillTab.Upgrade);
            }
        }

        private void OnTabSkill_Changed(bool pVal)
        {
            if (pVal)
            {
                ChangeTab(UpgradeSkillTab.Skill);
            }
        }
    }
}
