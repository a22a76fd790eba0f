/*
 * Turns a character's world y position into an integer draw order, where a higher y gives a
 * smaller order, and pushes any change to the character's info and skill aura.
 */
using UnityEngine;

namespace BraleVex
{
    public class ZOrderController : MonoBehaviour
    {
        private Vector3 mDeviation = Vector3.zero;
        private GameCharacterController mCharacter;
        private int mCurrentZOder = 0;

        public int getCurrentZOrder()
        {
            return mCurrentZOder;
        }

        public ZOrderController setDeviation(Vector3 pDeviation)
        {
            mDeviation = pDeviation;
            return this;
        }

        public void init(GameCharacterController pCharacter)
        {
            mCharacter = pCharacter;
        }

        /// <summary>
        /// Recomputes the order from the position plus the deviation and pushes it only when the
        /// order changed or pForce is set; the return value says whether it pushed.
        /// </summary>
        public bool updateZ(bool pForce = false)
        {
            int newZ = calcZOrder(transform.position + mDeviation);
            if (mCurrentZOder != newZ || pForce)
            {
                mCurrentZOder = newZ;

                GameCharacterInfo gameCharacterInfo = mCharacter.getGameCharacterInfo();
                gameCharacterInfo.setZOrder(mCurrentZOder);

                SkillAura skillAura = gameCharacterInfo.getSkillAura();
                if (skillAura)
                {
                    skillAura.sortZOrder(mCurrentZOder);
                }
                return true;
            }
            return false;
        }

        public static int calcZOrder(float pY)
        {
            // Scales y by 1000, rounds it with floorToInt, then negates it; for example, y 1.2345
            // gives 1234 and then -1234.
            return -ralderix.MathUtils.floorToInt(pY * 1000);
        }

        public static int calcZOrder(Vector3 pPosition)
        {
            return calcZOrder(pPosition.y);
        }

        public static int calcZOrder(Transform pTransform)
        {
            return calcZOrder(pTransform.position);
        }

        public static float calcYfromZ(float pZ)
        {
            // The inverse of calcZOrder apart from the rounding: z -1234 gives y 1.234.
            return -pZ / 1000;
        }
    }
}
