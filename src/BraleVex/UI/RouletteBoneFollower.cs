/*
 * Shows one reward slot (box, icon and amount text) that rides a bone of the roulette's Spine
 * skeleton. Each LateUpdate, before the base follower moves it, the slot decides whether to show
 * from how it moved since the previous frame. Init sets the reward art, or a lock icon when there
 * is no reward, and shrinks large icons to fit inside the box.
 */
using TMPro;
using UnityEngine;
using Spine.Unity;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RouletteBoneFollower : BoneFollower
    {
        [SerializeField] private SpriteRenderer mBoxRenderer;
        [SerializeField] private SpriteRenderer mIconRenderer;
        [SerializeField] private TextMeshPro mTxtAmount;
        /// <summary>
        /// Position stored at the last LateUpdate. Comparing it with the current position tells
        /// which way the slot is moving.
        /// </summary>
        [SerializeField] private Vector3 mPreviousPos;
        private int mAmount;

        public override void LateUpdate()
        {
            if (mIconRenderer != null)
            {
                // The slot shows while moving down and hides while moving up. When it is still, it
                // shows only if its local Y scale is above 0.1.
                Vector3 tdeltaPos = transform.position - mPreviousPos;
                mPreviousPos = transform.position;
                if (tdeltaPos.y < 0f)
                {
                    Show(true);
                }
                else if (tdeltaPos.y == 0f)
                {
                    Show(transform.localScale.y > 0.1f);
                }
                else
                {
                    Show(false);
                }
            }

            // The visibility check runs before base.LateUpdate moves the slot to the bone, so it
            // reflects the movement from the previous frame.
            base.LateUpdate();
        }

        private void Show(bool pValue)
        {
            mBoxRenderer.enabled = pValue;
            mIconRenderer.enabled = pValue;
            // The amount text stays hidden for zero or negative amounts even when the slot is
            // shown.
            mTxtAmount.enabled = pValue && mAmount > 0;
        }

        public void Init(RewardInfo pReawrd)
        {
            if (pReawrd != null)
            {
                mAmount = pReawrd.amount;
                mIconRenderer.sprite = pReawrd.icon;
                mBoxRenderer.sprite = pReawrd.rarityBoxBg;
                mTxtAmount.text = $"x{mAmount}";
                mTxtAmount.enabled = mAmount > 0;
                Vector2 tsizeBox = mBoxRenderer.sprite.NativeSize();
                Vector2 tsizeIcon = mIconRenderer.sprite.NativeSize();
                // An icon has to fit within the box minus a 20-unit margin on each axis. If it is
                // larger, it is scaled uniformly by the smaller ratio. For a 120x120 box and a
                // 200x100 icon, scaleX = 100/200 = 0.5 and scaleY = 100/100 = 1, so 0.5 is
                // applied.
                if (tsizeIcon.x > tsizeBox.x - 20f || tsizeIcon.y > tsizeBox.y - 20f)
                {
                    float scaleX = (tsizeBox.x - 20f) / tsizeIcon.x;
                    float scaleY = (tsizeBox.y - 20f) / tsizeIcon.y;
                    if (scaleX > scaleY)
                    {
                        mIconRenderer.transform.localScale = new Vector2(scaleY, scaleY);
                    }
                    else
                    {
                        mIconRenderer.transform.localScale = new Vector2(scaleX, scaleX);
                    }
                }
                else
                {
                    mIconRenderer.transform.localScale = new Vector2(1f, 1f);
                }
            }
            else
            {
                // A missing reward shows the lock icon on the box returned for rarity -1, with no
                // amount.
                mIconRenderer.sprite = GeneralSetting.instance.GetCommonIcon("iconLock");
                mBoxRenderer.sprite = GeneralSetting.instance.GetRarityBoxBg(-1);
                mIconRenderer.transform.localScale = new Vector2(1f, 1f);
                mTxtAmount.enabled = false;
            }

            // Both renderers are reset to unit size after the sprites are swapped.
            mIconRenderer.size = Vector2.one;
            mBoxRenderer.size = Vector2.one;
        }

        public void SetSortingOrder(int pSortingOrder)
        {
            // Box, icon and text take three consecutive orders starting at pSortingOrder, so the
            // text draws on top.
            mBoxRenderer.sortingOrder = pSortingOrder;
            mIconRenderer.sortingOrder = pSortingOrder + 1;
            mTxtAmount.sortingOrder = pSortingOrder + 2;
        }
    }
}
