/*
 * Plays a skill aura around a character, choosing a Spine skin from a skill attribute. In active
 * mode it appears, idles until 85 percent of the skill's casting time has passed, then plays its
 * disappear clip and frees itself half a second later. In passive mode it plays one clip and frees
 * itself after 1.067 seconds. Its circle renderer is kept at a fixed sorting order of -10000,
 * whatever z order is given.
 */
using ralderix;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace BraleVex
{
	public class FxSkillAura : InGameFx
	{
        private const string ANIM_APPEAR = "appear";
        private const string ANIM_DISAPEAR = "disappear";
        private const string ANIM_IDLE = "idle";
        private const string ANIM_PASSIVE_ACTIVE = "passiveAuraActive";
        private static string[] SKINS = new string[] { "atk", "def", "ult" };
        public Spine.Unity.SkeletonAnimation skeletonAnimation;
        public Renderer circleRender;

        /// <summary>
        /// Start Aura effect
        /// </summary>
        /// <param name="pCharacter">Hero</param>
        /// <param name="pSkill">Aura skill</param>
        /// <param name="pActive">If true, it appears and disappears after the casting time. False, it plays the passive animation once</param>
		public void startFx(GameCharacterController pCharacter, SkillBehavior pSkill, bool pActive = true)
		{
            UIHelper.setVisible(this, true);

            // Cancels a pending disappear or release left over from an earlier use of this pooled
            // instance, so it cannot cut the new aura short.
            StopAllCoroutines();
            int lSkinIndex = (int)pSkill.GetAttributeValue(168);
            // An out-of-range skin index falls back to the first skin, "atk".
            if (lSkinIndex < 0 || lSkinIndex >= SKINS.Length)
            {
                lSkinIndex = 0;
            }
            skeletonAnimation.Skeleton.SetSkin(SKINS[lSkinIndex]);
            var lAnimState = skeletonAnimation.AnimationState;
            // Never shorter than 0.2 s; for example, 2 s of casting gives 1.7 s, and 0.1 s gives
            // 0.2 s.
            float lDuration = MathUtils.max(pSkill.getCastingSeconds() * 0.85f, 0.2f);
            if (pActive)
            {
                lAnimState.SetAnimation(0, ANIM_APPEAR, false);
                lAnimState.AddAnimation(0, ANIM_IDLE, true, 0);
                if (lDuration > 0)
                {
                    StartCoroutine(ieActiveDisapear(lDuration));
                }
                else
                {
                    free(0.5f);
                }
            }
            else
            {
                lAnimState.SetAnimation(0, ANIM_PASSIVE_ACTIVE, false);
                free(1.067f);
            }            
            this.transform.position = pCharacter.transform.position;
            updateZOrder(pCharacter.getCurrentZOrder() + 1);
        }

        private IEnumerator ieActiveDisapear(float pDuration)
        {
            yield return new WaitForSeconds(pDuration);
            skeletonAnimation.AnimationState.AddAnimation(0, ANIM_DISAPEAR, false, 0);
            free(0.5f);
        }

        /// <summary>
        /// The circle renderer is reset after the base applies its offsets, so it stays at -10000
        /// however the aura is reordered.
        /// </summary>
        protected override void updateZOrder(int pZIndex)
        {
            base.updateZOrder(pZIndex);
            if (circleRender)
            {
                circleRender.sortingOrder = -10000;
            }
        }
    }
}
