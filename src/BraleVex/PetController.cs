/*
 * Makes a pet circle its king on an ellipse, 3 units wide and 1 unit high each side, while a king
 * is set. Each frame it advances the orbit angle by 80 degrees per second of game time and asks
 * the MovementController to head for the next point at speed 8. It then steps the movement and
 * re-sorts the pet by its local position. free hides the pet and returns it to its pool.
 */
using UnityEngine;
using ralderix;
using Spine.Unity;
using BraleVex;
namespace BraleVex
{
    public class PetController : MonoBehaviour
    {
        public SkeletonAnimation skeletonAnimation;
        public GameCharacterRenderController renderController;
        public MovementController movementController;
        public GameCharacterController king;
        public Pool<PetController> pool;
        public int petId;
        private float mRotationAngle;
        private void Update()
        {
            if(king)
            {
                float deltaTime = GameProperties.getInstance().getGameTimeDelta();
                // A full orbit takes 360 / 80 = 4.5 seconds of game time.
                mRotationAngle += 80f * deltaTime;
                if (mRotationAngle >= 360f)
                {
                    mRotationAngle -= 360f;
                }
                Vector3 targetPosition = calcTargetPosition();
                // The target is recomputed every frame, so the pet keeps chasing a moving point
                // rather than finishing one path.
                movementController.moveToTarget(targetPosition, 8);
                movementController.onManagedUpdate(deltaTime);
                var zOrder = ZOrderController.calcZOrder(transform.localPosition);
                updateZOrder(zOrder);
            }
        }

        /// <summary>
        /// Calc ellip position
        /// (x/a)^2 + (y/b)^2 = 1
        /// </summary>
        private Vector3 calcTargetPosition()
        {
            int a = 3;
            int b = 1;
            float dx = a * MathUtils.cosDeg(mRotationAngle);
            float dy = b * MathUtils.sinDeg(mRotationAngle);
           // At 0 degrees the point is 3 units right of the king, and at 90 degrees it is 1 unit
           // above.
           return king.transform.position + new Vector3(dx, dy);
        }

        private void updateZOrder(int pZIndex)
        {
            if (renderController)
            {
                renderController.setZOrder(pZIndex);
            }
        }

        public void free()
        {
            UIHelper.setVisible(this, false);
            pool.free(this);
        }
        public void startGame()
        {
            skeletonAnimation.AnimationState.SetAnimation(0, "run", true);
        }

        public void setWin()
        {
            skeletonAnimation.AnimationState.SetAnimation(0, "victory", false);
            // Queued after the victory clip, so looping "idle1" starts once it ends.
            skeletonAnimation.AnimationState.AddAnimation(0, "idle1", true, 0);
        }
    }
}
