/*
 * Shows a buff or debuff icon as a Spine animation chosen by one of the seven id constants: the
 * row's first clip plays once, then its second clip loops. The id indexes fxAnimations directly,
 * so the constants must stay in step with the row order.
 */
using ralderix;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex
{
    public class FxIconBuff : InGameFx
    {
        public const int BUFF_ARMOR = 0;
        public const int BUFF_DMG = 1;
        public const int BUFF_HP = 2;
        public const int DEBUFF_ARMOR = 3;
        public const int DEBUFF_DMG = 4;
        public const int DEBUFF_HP = 5;
        public const int DEBUFF_SPEED = 6;

        /// <summary>
        /// Each row is {appear clip, loop clip}; the armour buff row names the same clip twice.
        /// </summary>
        private string[][] fxAnimations = new string[][]
        {
            new string[] { "fxBuffArmor", "fxBuffArmor" },//BUFF_ARMOR : 0
            new string[] { "fxBuffDMGAppear", "fxBuffDMGLoop" },//BUFF_DMG : 1
            new string[] { "fxBuffHPAppear", "fxBuffHPLoop" },//BUFF_HP : 2
            new string[] { "fxdebuffArmorAppear", "fxdebuffArmorLoop" },//DEBUFF_ARMOR : 3
            new string[] { "fxdebuffDMGAppear", "fxdebuffDMGLoop" },//DEBUFF_DMG : 4
            new string[] { "fxdebuffHPAppear", "fxdebuffHPLoop" },//DEBUFF_HP : 5
            new string[] { "fxdebuffSpeedAppear", "fxdebuffSpeedLoop" }//DEBUFF_SPEED : 6
        };

        public Spine.Unity.SkeletonAnimation skeletonAnimation;

        public virtual FxIconBuff showFx(int pFxId)
        {
            // An id outside 0 to 6 hides the skeleton and plays nothing, but still returns this
            // fx, so a chained startFxAtTargetPosition call still works.
            bool lVisible = pFxId >= 0 && pFxId < fxAnimations.Length;
            UIHelper.setVisible(skeletonAnimation, lVisible);
            if (lVisible)
            {
                var lAnimations = fxAnimations[pFxId];
                var lAnimationState = skeletonAnimation.AnimationState;
                lAnimationState.SetAnimation(0, lAnimations[0], false);
                lAnimationState.AddAnimation(0, lAnimations[1], true, 0F);
            }
            return this;
        }

    }
}
