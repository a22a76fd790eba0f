/*
 * A UI slot for one allied equip position. It shows an equip button while the slot is empty and a
 * skill button once a character is assigned. setData stores the AlliesEquipSlot, picks the skill
 * icon and chooses which hub is visible. Update polls that same slot every frame to drive the
 * progress fill, the dead overlay and the countdown text. Tapping the skill tries to fire the
 * skill at mEquipSkillIndex, and tapping equip opens the hero selection panel.
 */
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class HeroEquipSlot : MonoBehaviour
    {
        public Transform skillHub;
        public Transform equipHub;
        public ExtButton btnEquip;
        public ExtButton btnSkill;
        public Image iconSkill;
        public Image progress;
        public Transform deadState;
        public TextMeshProUGUI tCooldown;

        void Start()
        {
            // Both buttons have their click effect turned off. Start runs once per component, so
            // each listener is added a single time.
            btnEquip.enabledFX = false;
            btnSkill.enabledFX = false;
            btnEquip.onClick.AddListener(onBtnEquipClick);
            btnSkill.onClick.AddListener(onBtnSkillClick);
        }

        private void onBtnEquipClick()
        {
            MainPanel.instance.showSelectHeroPanel();
        }

        /// <summary>
        /// The slot whose character this widget shows. Null means nothing is assigned, and setData
        /// compares it by reference to detect a change.
        /// </summary>
        AlliesEquipSlot mSlotData;

        /// <summary>
        /// Equip the first skill by default
        /// </summary>
        int mEquipSkillIndex = 0;

        /// <summary>
        /// Returns quietly when there is no slot or no character. The aura and the event follow
        /// only when doSkillManual returns true, so a refused attempt gives no feedback.
        /// </summary>
        void onBtnSkillClick()
        {
            if (mSlotData == null) { return; }
            GameCharacterController gc = mSlotData.getCharacter();
            if (gc == null) { return; }

            if (gc.doSkillManual(mEquipSkillIndex))
            {
                SkillBehavior sb = gc.getSkillController().getSkillByIndex(mEquipSkillIndex);
                // obtainFx may return null. In that case no aura plays, but the skill still counts
                // as used and the event is still raised.
                FxSkillAura fx = InGameFxManager.getInstance().obtainFx<FxSkillAura>();
                if (fx != null)
                {
                    fx.startFx(gc, sb, true);
                }

                RGame.raiseEvent(new CharacterUseSkillEvent());
            }

        }

        /// <summary>
        /// Switches the widget to the skill state, the same hub layout setData picks for an
        /// equipped slot.
        /// </summary>
        void onHeroEquipped()
        {
            UIHelper.setVisible(equipHub, false);
            UIHelper.setVisible(skillHub, true);
        }

        /// <summary>
        /// A slot object whose character data is null counts as empty, just like a missing slot.
        /// </summary>
        public bool isEquipped()
        {
            return mSlotData != null && mSlotData.getData() != null;
        }

        /// <summary>
        /// The slot and the icon change only when a different object is passed. Hub visibility is
        /// recomputed on every call, so calling again with the same slot updates the layout after
        /// its data changes.
        /// </summary>
        public void setData(AlliesEquipSlot pData)
        {
            if (mSlotData != pData)
            {
                mSlotData = pData;

                // Update skill icon
                if (mSlotData != null)
                {
                    CharacterData cData = mSlotData.getData();
                    if (cData != null)
                    {
                        mEquipSkillIndex = 0;
                        // Resets to the first skill and looks up that character id's skill list.
                        // The list must have at least one entry.
                        Sprite skillIcon = GameData.getInstance().skillTreeGroup.GetSkills(cData.getId())[mEquipSkillIndex].GetIcon();
                        UIHelper.setSprite(iconSkill, skillIcon);
                    }
                }
            }

            bool isEquipped = this.isEquipped();
            UIHelper.setVisible(equipHub, !isEquipped);
            UIHelper.setVisible(skillHub, isEquipped);
        }

        /// <summary>
        /// When progress reaches 1, the fill comes from the skill's own percentage, or 1 if there
        /// is no skill. When progress is below 1, the fill is inverted: p = 0.25 gives 0.75, and
        /// the dead overlay plus the slot's cooldown seconds are shown.
        /// </summary>
        private void Update()
        {
            if (isEquipped())
            {
                float p = mSlotData.getCooldownProgress();
                if (p >= 1f)
                {
                    GameCharacterController gc = mSlotData.getCharacter();
                    if (gc != null)
                    {
                        SkillController sc = gc.getSkillController();
                        if (sc)
                        {
                            SkillBehavior sb = sc.getSkillByIndex(mEquipSkillIndex);
                            // revert progress
                            progress.fillAmount = sb != null ? sb.getFillPercentage() : 1;

                            updateRemainTime(sb != null ? sb.getCooldownSeconds() : 0f);
                        }
                    }

                    UIHelper.setVisible(deadState, false);
                }
                else
                {
                    progress.fillAmount = 1 - p;

                    UIHelper.setVisible(deadState, true);
                    updateRemainTime(mSlotData.getCooldownSeconds());
                }
            }
        }

        /// <summary>
        /// The timer and the fill image are shown only while the remaining time is above zero. The
        /// text truncates, so 2.7 displays "2" and 0.4 displays "0".
        /// </summary>
        private void updateRemainTime(float pRemainSeconds)
        {
            bool isProcess = pRemainSeconds > 0f;

            UIHelper.setVisible(tCooldown, isProcess);
            UIHelper.setVisible(progress, isProcess);
            if (isProcess)
            {
                UIHelper.setText(tCooldown, ((int)pRemainSeconds).ToString());
            }
        }
    }
}
