/*
 * Shows one skill slot of a hero and handles its upgrade button. refreshUI picks one of three
 * looks. A locked skill shows only a lock. A skill unlocked but not unlocked in game shows a
 * greyed icon, the locked circle and a dashed bridge. A skill usable in game shows its icon, level
 * and max-level marker. A click either levels the skill at once, when the static instantUpgrade
 * flag is set and the skill can be upgraded, or opens the upgrade detail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ralderix;

namespace BraleVex.UI
{
    public class UpgradeSkillButton : MonoBehaviour
    {
        public Image iconSkill;
        public Button btnUpgrade;
        public TextMeshProUGUI txtUpgradeStatus;
        public Transform lockImage;
        public Transform statsHub;
        public Transform statsMax;
        public Image circle;
        public Sprite unlockedCircle;
        public Sprite lockedCircle;
        public Sprite unlockedCircleBig;
        public SkillSlotBridge slotBridge;
        public Animator animator;

        SkillData mData;
        int mIndex;
        public bool hideBridge = false;
        /// <summary>
        /// Static, so it switches the click behavior for every skill button together.
        /// </summary>
        public static bool instantUpgrade;

        private void Start()
        {
            btnUpgrade.onClick.AddListener(onBtnUpgradeClick);
        }

        public SkillData getData()
        {
            return mData;
        }

        void onBtnUpgradeClick()
        {
            if(mData == null)
            {
                return;
            }
            // The two following conditions are complements, so each click takes exactly one path:
            // the direct level-up or the detail panel.
            bool upgradeable = mData.IsUnlock() && mData.IsUnlockInGame() && mData.CanUpgrade();
            if (instantUpgrade && upgradeable)
            {
                mData.levelUp();
                animator.Play("UpgradeSkillAnimationLevelUp");
                refreshUI();
                // Raises CharacterSkillUpgrade after the refresh, passing the upgraded skill to
                // event listeners.
                RGame.getInstance().getEventDispatcher().raise(new CharacterSkillUpgrade(mData));
            }
            if (!instantUpgrade || !upgradeable)
            {
                MainPanel.instance.showUpgradeSkillDetailPanel(this);
            }
        }
      
        public void setData(SkillData pData, int pIndex)
        {
            this.mData = pData;
            this.mIndex = pIndex;
            refreshUI();
        }

        public void refreshUI()
        {
            // With no data set, the button keeps whatever it last showed.
            if (mData != null)
            {
                if (mData.IsUnlock())
                {
                    bool inGame = mData.IsUnlockInGame();
                    UIHelper.setVisible(slotBridge, !hideBridge);
                    // Unity's object truth test skips the dash update when no bridge is assigned
                    // or it was destroyed.
                    if (slotBridge)
                    {
                        slotBridge.setDash(!inGame);
                    }
                    if (inGame)
                    {
                        UIHelper.setVisible(iconSkill, true);
                        UIHelper.setVisible(statsHub, true);
                        UIHelper.setVisible(lockImage, false);
                        circle.color = Color.white;
                        // Index 0 gets the big circle sprite; SetNativeSize then resizes the image
                        // to that sprite.
                        UIHelper.setSprite(circle, mIndex == 0 ? unlockedCircleBig : unlockedCircle);
                        circle.SetNativeSize();
                        UIHelper.setSprite(iconSkill, mData.GetIcon());
                        // A skill still at level 0 is drawn with the grey material even when
                        // usable in game.
                        iconSkill.material =  mData.getLevel() > 0 ? null : GeneralSetting.instance.greyMat;
                        bool isMaxlevel = mData.IsMaxLevel();
                        if (!isMaxlevel)
                        {
                            UIHelper.setText(txtUpgradeStatus, Utils.formatString("{0}/{1}", mData.getLevel(), mData.getMaxLevel()));
                        }
                        UIHelper.setVisible(statsMax, isMaxlevel);
                    }
                    else
                    {
                        UIHelper.setVisible(iconSkill, true);
                        UIHelper.setVisible(statsHub, false);
                        UIHelper.setVisible(lockImage, false);
                        circle.color = Color.white;
                        UIHelper.setSprite(circle, lockedCircle);
                        circle.SetNativeSize();
                        UIHelper.setSprite(iconSkill, mData.GetIcon());
                        iconSkill.material = GeneralSetting.instance.greyMat;
                    }
                }    
                else
                {
                    UIHelper.setVisible(iconSkill, false);
                    UIHelper.setVisible(statsHub, false);
                    UIHelper.setVisible(lockImage, true);
                    // The circle is made fully transparent rather than hidden, so it keeps its
                    // place.
                    circle.color = new Color(1,1,1,0);
                    UIHelper.setVisible(slotBridge, false);
                }
            }
        }
    }
}
