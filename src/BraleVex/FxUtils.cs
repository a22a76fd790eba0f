/*
 * Static helpers that turn game events into pooled effects. showFxOfEffect maps a duration
 * effect's id, and for some ids the sign of its value, to an effect that follows the target and is
 * handed to the effect object. The showFxText overloads format a number or message and place
 * floating text on the canvas over a world position. Both do nothing outside battle, where
 * InGameFxManager.IsActive is false.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class FxUtils
    {
        /// <summary>
        /// Show the fx of a duration effect on its target
        /// </summary>
        public static void showFxOfEffect(DurationEffect pEffect, GameCharacterController pTarget)
        {
            InGameFxManager lManager = InGameFxManager.getInstance();
            if (!lManager.IsActive)
            {
                return;
            }
            // The sign of the value picks buff or debuff visuals for ids 10, 2, 11 and 15; for
            // example, id 10 with -5 shows DEBUFF_DMG. Ids not listed leave lFx null, and nothing
            // is shown.
            float lValue = pEffect.getEffectValue();
            InGameFx lFx = null;
            switch (pEffect.getId())
            {
                case 10:
                    lFx = lManager.obtainFx<FxIconBuff>().showFx(lValue > 0 ? FxIconBuff.BUFF_DMG : FxIconBuff.DEBUFF_DMG);
                    break;
                case 2:
                    if (lValue < 0)
                    {
                        lFx = lManager.obtainFx<FxBuffSpeed>();
                    }
                    else
                    {
                        lFx = lManager.obtainFx<FxIconBuff>().showFx(FxIconBuff.DEBUFF_SPEED);
                    }
                    break;
                case 11:
                    if (lValue > 0)
                    {
                        lFx = lManager.obtainFx<FxBuffSpeed>();
                    }
                    else
                    {
                        lFx = lManager.obtainFx<FxIconBuff>().showFx(FxIconBuff.DEBUFF_SPEED);
                    }
                    break;
                case 15:
                    if (lValue > 0)
                    {
                        lFx = lManager.obtainFx<FxBuffArmor>();
                    }
                    else
                    {
                        lFx = lManager.obtainFx<FxIconBuff>().showFx(FxIconBuff.DEBUFF_ARMOR);
                    }
                    break;
                case 4:
                case 5:
                    lFx = lManager.obtainFx<FxBuffRegen>();
                    break;
                case 6:
                case 8:
                    lFx = lManager.obtainFx<FxDebuffBurn>();
                    break;
                case 7:
                case 9:
                    lFx = lManager.obtainFx<FxDebuffPoison>();
                    break;
                case 25:
                    lFx = lManager.obtainFx<FxDebuffStun>();
                    break;
                case 26:
                    lFx = lManager.obtainFx<FxDebuffSleep>();
                    break;
                case 27:
                    FxPowerUpBuffDmg lBuffDmg = lManager.obtainFx<FxPowerUpBuffDmg>();
                    if (lBuffDmg != null)
                    {
                        // FxPowerUpBuffDmg ignores this argument and always shows the damage buff.
                        lBuffDmg.showFx(0);
                    }
                    lFx = lBuffDmg;
                    break;
                case 28:
                    lFx = lManager.obtainFx<FxPowerUpBuffShield>();
                    break;
            }
            if (lFx != null)
            {
                // A duration of -1 schedules no timed release, so the fx stays until something
                // else frees it. It follows the target and is re-sorted each frame to the target's
                // order plus 100. setFx hands the fx to the effect.
                lFx.startFxAtTargetPosition(pTarget, pTarget.getCurrentZOrder(), -1f, true, 100);
                pEffect.setFx(lFx);
            }
        }

        public static void showFxText<T>(BigNumberAlpha pDamage, Vector3 pPosition) where T : FxIngameText
        {
            showFxText<T>(pDamage.GetKKKString(), pPosition);
        }

        public static void showFxText<T>(string pMessage, Vector3 pPosition) where T : FxIngameText
        {
            showTextFx<T>(pMessage, pPosition, 0.45f);
        }

        /// <summary>
        /// Show a floating text on the canvas layer at a world position
        /// </summary>
        private static void showTextFx<T>(string pMessage, Vector3 pPosition, float pDuration = 0.45f) where T : FxIngameText
        {
            InGameFxManager lManager = InGameFxManager.getInstance();
            if (!lManager.IsActive)
            {
                return;
            }
            RectTransform lCanvasLayer = lManager.canvasLayer;
            Camera lCamera = lManager.viewCamera;
            // Shows nothing if the canvas layer or the camera is unset.
            if (lCanvasLayer != null && lCamera != null)
            {
                T lText = lManager.obtainFx<T>();
                lText.showMessage(pMessage);
                // Maps the world position to viewport space (0 to 1 on each axis), then to canvas
                // local coordinates measured from the layer's centre. For example, on a 1080x1920
                // layer, viewport (0.5, 0.25) gives (540, 480) minus (540, 960) = (0, -480),
                // before a random offset from MathUtils.random(-20, 20) on each axis.
                Vector2 lViewportPoint = lCamera.WorldToViewportPoint(pPosition);
                Vector2 lCanvasPoint = new Vector2(lViewportPoint.x * lCanvasLayer.sizeDelta.x, lViewportPoint.y * lCanvasLayer.sizeDelta.y);
                Vector2 lHalfSize = new Vector2(lCanvasLayer.sizeDelta.x / 2f, lCanvasLayer.sizeDelta.y / 2f);
                Vector2 lLocalPosition = lCanvasPoint - lHalfSize + new Vector2(MathUtils.random(-20, 20), MathUtils.random(-20, 20));
                lText.transform.localPosition = lLocalPosition;
                // The text is released 0.35 seconds later through LeanTween rather than through
                // the fx's own free coroutine.
                LeanTween.delayedCall(0.35f, new System.Action(() =>
                {
                    lText.deactivate();
                }));
            }
        }
    }
}
