/*
 * Passive bounty shot with no cast or target of its own. When something calls dealEffect and the
 * skill is enabled, it throws extra base currency out from the target.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class A8Skill09_PurseShot : BasePassiveSkillBehavior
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

        public void dealEffect(GameCharacterController pTarget)
        {
            if (isEnable())
            {
                // The bounty is the target hero's bounty for the current enemy wave, passed to
                // calcPercentage together with attribute 186 wrapped as a BigNumberAlpha.
                BigNumberAlpha bounty = LogicGeneral.calcPercentage(
                    pTarget.getData().getHeroData().getBounty(pTarget.getGameManager().getCurrentEnemyWave()),
                    BigNumberAlpha.Create(GetAttributeValue(186)));

                // The reward uses the current game mode's base currency and is thrown from the
                // centre of the target's touch rect, with a random 2 to 5 as the last argument.
                GiftManager.instance.ThrowUp(
                    new RewardInfo(1,
                        GameData.getInstance().CurrentGameMode().getBaseCurrencyId(),
                        bounty), pTarget.getTouchRect().center, MathUtils.random(2, 5));
            }
        }
    }
}
