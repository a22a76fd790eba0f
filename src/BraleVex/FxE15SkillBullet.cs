/*
 * Drops a skill projectile from above the caster. When it lands, it deals area damage to the
 * caster's opponents in two passes: full damage within the first range, then half damage within
 * the second range to targets the first pass missed. startFx must run first, since it stores the
 * skill that onHitGround and checkTarget read. The bullet returns to its pool as soon as it lands.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
	public class FxE15SkillBullet : InGameFx
	{
		private const float BULLET_X = 4f;
		private const float BULLET_Y = 12f;

		private SkillBehavior		mSkill;
		private System.Collections.Generic.List<GameCharacterController> 	mTargetList;

		public void startFx(SkillBehavior pSkill)
		{
			mSkill = pSkill;
			GameCharacterController lChar = mSkill.getCharacter();
			updateZOrder(lChar.getCurrentZOrder() + 10);
			// Starts 4 units ahead of the caster in the direction it faces and 12 units up.
			transform.position = lChar.transform.position + new Vector3(lChar.isFaceToLeft() ? -BULLET_X : BULLET_X, BULLET_Y);

            // Falls to local y -2 over 7/15 of a second, then resolves the hit.
            LeanTween.moveLocalY(gameObject, -2f, (7f / 15)).setOnComplete(onHitGround);
		}

		#region hit ground

		private void onHitGround()
		{
			GameCharacterController lChar = mSkill.getCharacter();
			System.Collections.Generic.List<GameCharacterController> opponentCharList = lChar.getOpponentArmy();
			int opponentCount = opponentCharList.Count;

			if (mTargetList == null)
			{
				mTargetList = new System.Collections.Generic.List<GameCharacterController>();
			}
			mTargetList.Clear();
			for (int i = 0; i < opponentCount; ++i)
			{
				mTargetList.Add(opponentCharList[i]);
			}
			// With no opponent characters, the opponent tower becomes the only target.
			if (mTargetList.Count <= 0)
			{
				mTargetList.Add(lChar.getOpponentTower());
			}

			BigNumberAlpha lDamage = LogicGeneral.calcPercentage(lChar.getMainDamage(), mSkill.GetAttributeValue(20));

			// Each pass removes the targets it hit, so the splash pass below reaches only targets
			// missed by the first pass, and no target is hit twice.
			checkTarget(mSkill.GetAttributeValue(36) * 2f, lDamage);

			// Half the main hit; for example, 1000 becomes 500.
			BigNumberAlpha lDamageSplash = lDamage * 0.5f;

			checkTarget(mSkill.GetAttributeValue(37) * 2f, lDamageSplash);

			FxE15SkillBulletHit lFxHit = InGameFxManager.getInstance().obtainFx<FxE15SkillBulletHit>();
			if (lFxHit != null)
			{
				lFxHit.startFx(transform.position, mSkill.getCharacter().getCurrentZOrder() + 10);
			}

			free(0f);
		}

		private void checkTarget(float pRangeX, BigNumberAlpha pDamage)
		{
			int lCount = mTargetList.Count;
			if (lCount > 0)
			{
				GameCharacterController lChar = mSkill.getCharacter();
				bool lCharFaceToRight = !lChar.isFaceToLeft();
				Vector3 lPosition = this.transform.position;
				Vector2 lRange = LogicGeneral.getEllipseRange(pRangeX);
				int lOriginAngle = 0;
				int lAngle = 360;

				float lDebuffChance = mSkill.GetAttributeValue(170);
				float lFxDuration = mSkill.getSkillDuration();

				BigNumberAlpha lFinalDamage = pDamage;
				// Walks backwards so that RemoveAt(i) does not shift entries still to be visited;
				// the ellipse test covers the full 0 to 360 degrees.
				for (int i = lCount - 1; i >= 0; --i)
				{
					GameCharacterController lTarget = mTargetList[i];
					if ((lTarget != null) && lTarget.canBeTarget(lChar.getCharacterType())
						&& MathUtils.intersectOrOverlapEllipseRectangle(lPosition, lRange.x, lRange.y, lTarget.getCollisionRect(), lOriginAngle, lAngle, lCharFaceToRight, true))
					{
						AttackInfo lAttackInfo = new AttackInfo()
						{
							killer = lChar,
							damage = lFinalDamage,
							fromSkill = true
						};
						lTarget.getHit(lAttackInfo);

						// Each hit target separately rolls the skill's chance out of 100 to
						// receive an effect lasting the skill's duration.
						if (MathUtils.randomChance(lDebuffChance, 100f))
						{
							lTarget.addEffect(this, 6, lFxDuration, -10f);
						}
						mTargetList.RemoveAt(i);
                    }
				}
			}
		}
		#endregion hit ground
	}
}
