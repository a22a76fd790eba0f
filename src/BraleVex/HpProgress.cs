/*
 * Draws a health bar from two sprites, a frame and a fill. setConfig records the fill's starting
 * local position and full size, and setPercentage resizes the fill from those values, by sprite
 * size in sliced mode and by x scale otherwise. It then moves the fill so it shrinks toward one
 * end. The fill's sorting order is the given value, with the frame one below it.
 */
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class HpProgress : MonoBehaviour
    {
        public SpriteRenderer hpFrame;
        public SpriteRenderer hpProgress;
        private Vector3 mHpProgressOriginPosition;
        private Vector2 mHpProgressMaxSize;

        void Awake()
        {
            // Only runs setConfig when the fill sprite was assigned before Awake; a bar added at
            // runtime must call setConfig before setPercentage.
            if (hpProgress)
            {
                setConfig(hpFrame, hpProgress);
            }
        }
        
        public HpProgress setConfig(SpriteRenderer pHpFrame, SpriteRenderer pHpProgress)
        {
            hpFrame = pHpFrame;
            hpProgress = pHpProgress;
            mHpProgressOriginPosition = hpProgress.transform.localPosition;
            mHpProgressMaxSize = hpProgress.size;
            return this;
        }

        public void setPercentage(float pPercentage)
        {
            if (hpProgress)
            {
                float per = pPercentage / 100;
                if (hpProgress.drawMode == SpriteDrawMode.Sliced)
                {
                    hpProgress.size = new Vector2(mHpProgressMaxSize.x * per, mHpProgressMaxSize.y);
                }
                else
                {
                    hpProgress.transform.localScale = new Vector3(per, 1f, 1f);
                }
                var position = hpProgress.transform.localPosition;
                // Moves the fill left by half its lost width, e.g. full width 2 at 25% gives width
                // 0.5 and a shift of 0.75, so a centred fill keeps its left edge fixed.
                var newX = mHpProgressOriginPosition.x - (mHpProgressMaxSize.x * (1 - per)) / 2;
                hpProgress.transform.localPosition = new Vector3(newX, position.y, position.z);
            }
        }
        public void setProgressVisible(bool pVisible)
        {
            UIHelper.setVisible(hpProgress, pVisible);
        }

        public bool isProgressVisible()
        {
            return UIHelper.isVisible(hpProgress);
        }

        public void setHpProgressColor(Color pColor)
        {
            if (hpProgress)
            {
                hpProgress.color = pColor;
            }
        }

        public void setZOrder(int pOrder)
        {
            if(hpFrame) hpFrame.sortingOrder = pOrder - 1;
            if(hpProgress) hpProgress.sortingOrder = pOrder;
        }
    }
}
