/*
 * Drives the skill-upgrade screen: a scroll list of equipped heroes, a grid of skill buttons for
 * the selected hero, and a skill-point counter. refreshUI fills the hero slots and reselects a
 * hero, and selectHero builds the eleven buttons once and maps each button to a skill index
 * through fixed tables. An upgrade event refreshes every button and the point counter, and the
 * toggle sets a static flag that all UpgradeSkillButton instances share.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Components;

namespace BraleVex.UI
{
    public class UpgradeSkillView : MonoBehaviour
    {
        public OptimizedVerticalScrollView mSkillViewCharacterList;
        public TMPro.TextMeshProUGUI       txtSkillPoints;
        public ToggleGroup                 heroSelectorGroup;
        public Transform[]                 skillButtonRows;
        public CustomToggle                toggleSkillInstantUpgrade;
        public UpgradeSkillButton          skillButtonPrefab;

        private List<UpgradeSkillButton> mUpgradeSkillButtons = null;
        private HeroData                 mCurrentSelectHero   = null;

        void Start()
        {
            // The flag is set to the inverse of the toggle state and is static, so it applies to
            // every skill button at once.
            toggleSkillInstantUpgrade.onValueChanged = isOn =>
                                                       {
                                                           UpgradeSkillButton.instantUpgrade = !isOn;
                                                       };
            toggleSkillInstantUpgrade.SetValue(true, false);
            RGame.getInstance().getEventDispatcher().addListener<CharacterSkillUpgrade>(onSkillUpgraded);
        }

        void OnDestroy()
        {
            RGame.getInstance().getEventDispatcher().removeListener<CharacterSkillUpgrade>(onSkillUpgraded);
        }

        public void refreshUI()
        {
            HeroesGroup   pCharGroup = GameData.getInstance().heroesGroup;
            GameModeData  gameMode   = GameData.getInstance().CurrentGameMode();
            int           tCount     = gameMode.getTotalEquippedHeroes();
            // The second argument is true only when exactly one hero is equipped.
            mSkillViewCharacterList.Initialize(tCount, tCount == 1);
            var items = mSkillViewCharacterList.GetListItem();
            for (int i = 0; i < tCount; i++)
            {
                HeroSlotItem slotItem = items[i] as HeroSlotItem;
                if (slotItem)
                {
                    HeroData pHeroData = pCharGroup.getHero(gameMode.getEquippedHeroIdAt(i));
                    // Clicking a slot calls selectHero with that slot's HeroData.
                    slotItem.setData(pHeroData, ih => selectHero(ih as HeroData));

                    int tPoint = pHeroData.skillPoint;
                    slotItem.setNotificationVisible(tPoint > 0);
                    if (tPoint > 0)
                    {
                        slotItem.setNotification(tPoint.ToString());
                    }

                    // Sharing the group keeps only one hero slot toggled on at a time.
                    slotItem.toggle.group = heroSelectorGroup;
                }
            }

            // The first time, and whenever nothing is selected, the first equipped hero becomes
            // the default; a hero selected earlier stays selected across refreshes.
            if (mCurrentSelectHero == null)
            {
                mCurrentSelectHero = pCharGroup.getHero(gameMode.getEquippedHeroIdAt(0));
            }

            if (mCurrentSelectHero != null)
            {
                selectHero(mCurrentSelectHero);
            }
        }

        public void focusHero(HeroData pData)
        {
            GameModeData pGame = GameData.getInstance().CurrentGameMode();
            int          tPos  = pGame.getIndexOfHeroInEquippedList(pData?.getId() ?? -1);
            // A null hero or one that is not equipped falls back to the first slot.
            if (tPos < 0)
            {
                tPos = 0;
            }

            var items = mSkillViewCharacterList.GetListItem();
            if (tPos >= 0 && tPos < items.Count)
            {
                HeroSlotItem slotItem = items[tPos] as HeroSlotItem;
                if (slotItem)
                {
                    slotItem.toggle.isOn = true;
                }

                mSkillViewCharacterList.MoveToTargetIndex(tPos);
            }
        }

        private void selectHero(HeroData pData)
        {
            HeroData pHeroData = pData;
            if (pHeroData == null)
            {
                var pCharGroup = GameData.getInstance().heroesGroup;
                var gameMode   = GameData.getInstance().CurrentGameMode();
                pHeroData = pCharGroup.getHero(gameMode.getEquippedHeroIdAt(0));
            }

            mCurrentSelectHero = pHeroData;

            List<SkillData> mSkillDataList = GameData.getInstance().skillTreeGroup.GetSkills(mCurrentSelectHero.getId());

            int[] tLayer       = {4, 3, 4};
            // Buttons are created once and reused for every hero; the rows receive 4, 3 and 4
            // buttons, so skillButtonRows must not have more entries than tLayer.
            if (mUpgradeSkillButtons == null)
            {
                mUpgradeSkillButtons = new List<UpgradeSkillButton>();
                for (int j = 0; j < skillButtonRows.Length; j++)
                {
                    Transform tTransform = skillButtonRows[j];
                    int tSkillRow = tLayer[j];
                    for (int i = 0; i < tSkillRow; i++)
                    {
                        UpgradeSkillButton skillButton = UIHelper.instantiate(skillButtonPrefab, tTransform);
                        mUpgradeSkillButtons.Add(skillButton);
                    }
                }
            }

            // Button i shows skill tZorders[i]; for example, the first button shows skill 3 and
            // the sixth shows skill 0. All eleven skill indices appear once, matching the 4 + 3 +
            // 4 buttons.
            int[] tZorders = {3, 5, 7, 9, 1, 0, 2, 10, 8, 6, 4};

            // Rotation of each button's bridge graphic, listed in the same order as tZorders.
            float[] angles = {-65f, 180f, 180f, 180f, 0f, 0f, -65f, 180f, 180f, 180f, 180f,};

            for (int i = 0; i < mUpgradeSkillButtons.Count; i++)
            {
                // A hero with fewer skills, or no skill list, gives null data for the missing
                // indices.
                var mSkillData  = mSkillDataList != null && tZorders[i] < mSkillDataList.Count ? mSkillDataList[tZorders[i]] : null;

                var upgradeSkillButton = mUpgradeSkillButtons[i];
                // The button showing skill 10 hides its bridge.
                upgradeSkillButton.hideBridge = tZorders[i] == 10;
                upgradeSkillButton.setData(mSkillData, tZorders[i]);
                upgradeSkillButton.slotBridge.transform.localEulerAngles = new Vector3(0, 0, angles[i]);
            }

            updateSkillPoint();
        }

        private void updateSkillPoint()
        {
            int tSkillPoint = mCurrentSelectHero.skillPoint;
            UIHelper.setText(txtSkillPoints, ralderix.Utils.formatString("+{0}", tSkillPoint));

            var items = mSkillViewCharacterList.GetListItem();
            for (int i = 0; i < items.Count; i++)
            {
                HeroSlotItem slotItem = items[i] as HeroSlotItem;
                // Only the selected hero's slot badge is updated; the loop stops at the first
                // match.
                if (slotItem && slotItem.getData() == mCurrentSelectHero)
                {
                    slotItem.setNotificationVisible(tSkillPoint > 0);
                    if (tSkillPoint > 0)
                    {
                        slotItem.setNotification(tSkillPoint.ToString());
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        private void onSkillUpgraded(CharacterSkillUpgrade pEvent)
        {
            // Every button refreshes, since one upgrade can change the state of the others.
            for (int i = 0, tCount = mUpgradeSkillButtons.Count; i < tCount; i++)
            {
                mUpgradeSkillButtons[i].refreshUI();
            }

            updateSkillPoint();
        }
    }
}
