using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Làm Chảy Giáp
    /// </summary>
    public class A8Skill06_AcidicPoison : BasePassiveSkillBehavior
    {
        /// <summary>
        /// Đảm bảo spawn skill ngay lập tức, sau khi cast xong mới hiện animation hiệu ứng kỹ năng
        /// </summary>
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
        }

        protected override bool hasTarget()
        {
            return false;
        }

        public override Rect getEffectRange()
        {
            var communityAreaPosition = getCharacter().transform.position;
            return new Rect(communityAreaPosition.x, communityAreaPosition.y, 0, 0);
        }
        
        /// <summary>
        /// While enabled, applies DEF of minus attribute 42 for the skill duration. It mirrors
        /// ArmorBreak, which passes the positive value.
        /// </summary>
        public void dealEffect(GameCharacterController pTarget)
        {
            if (isEnable())
            {
                pTarget.addEffect(this, (int)STATE.DEF, getSkillDuration(), -GetAttributeValue(42));
            }
        }
    }
}
