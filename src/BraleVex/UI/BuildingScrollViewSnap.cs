/*
 * Keeps a vertical ScrollRect settled so that one item sits at the centre of the viewport, and
 * reports the centred item's index through onSnap. Awake hooks drag events on the EventTrigger,
 * Start works out the scroll limits and snaps at once, and Update clamps the content and springs
 * it back whenever it rests at a limit. While a drag runs, the nearest item is tracked, and on
 * release the drag speed and distance can move the choice further before a LeanTween tween eases
 * the content to it. MoveToBuilding lets outside code take over and move to a given index, locking
 * user scrolling until the tween ends.
 */
using System;
using Utilities.Common;
using Utilities.Inspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class BuildingScrollViewSnap : MonoBehaviour
    {
        /// <summary>
        /// Every speed passed to MoveToNearest is clamped into this range before it sets the tween
        /// duration.
        /// </summary>
        private const float MIN_SPRING_SPEED = 7.5f;
        private const float MAX_SPRING_SPEED = 20f;

        /// <summary>
        /// Fired by SetCurrentIndex only when the chosen index changes to an item other than
        /// mRestrictedItem.
        /// </summary>
        public Action<int> onSnap;

        [SerializeField] private ScrollRect       mScrollView         = null;
        [SerializeField] private EventTrigger     mEventTrigger       = null;
        [SerializeField] private RectTransform[]  mItems              = null;
        /// <summary>
        /// Never chosen as the snap target and left out of the scroll limits computed in Start.
        /// </summary>
        [SerializeField] private RectTransform    mRestrictedItem     = null;
        [SerializeField] private float            mSpringSpeed;
        [SerializeField] private float            mMinScrollReaction;
        [SerializeField] private float            mThresholdOffsetTop;
        [SerializeField] private float            mThresholdOffsetBot = 0f;
        [SerializeField, ReadOnly] private bool   mInitialized        = false;
        [SerializeField, ReadOnly] private bool   mIsDragging         = false;
        [SerializeField, ReadOnly] private bool   mIsSnapping         = false;
        private int                               mNearestItemIndex   = 0;
        private float                             mDistance           = 0f;
        /// <summary>
        /// Half the viewport height, subtracted from an item's negated y so that the item lands at
        /// the viewport centre.
        /// </summary>
        [SerializeField, ReadOnly] private float  mViewOffset         = 0f;
        [SerializeField, ReadOnly] private float  mTopContentAnchorY  = 0f;
        [SerializeField, ReadOnly] private float  mBotContentAnchorY  = 0f;
        /// <summary>
        /// The content limits widened by half of mViewOffset plus the serialized offsets, so the
        /// user can overscroll a little past the first and last items.
        /// </summary>
        [SerializeField, ReadOnly] private float  mTopThresholdAnchorY = 0f;
        [SerializeField, ReadOnly] private float  mBotThresholdAnchorY = 0f;
        private bool                              mDragUpToDown       = false;
        private Vector2                           mVelocity           = Vector2.zero;
        private Vector2                           mPreviousPosition   = Vector2.zero;
        private Vector2                           mBeginDragPosition  = Vector2.zero;
        private float                             mDragDistance       = 0f;
        /// <summary>
        /// Set by MoveToBuilding for the duration of its move, so FindNearestItem cannot change the
        /// index it chose.
        /// </summary>
        private bool                              mTakenControl       = false;
        private Vector2                           mPrevDragPosition   = Vector2.zero;
        private Vector2                           mDragVelocity       = Vector2.zero;

        private void Awake()
        {
            // Listeners are added in code, so the EventTrigger needs no entries set up in the
            // inspector for these three events.
            EventTrigger.Entry onBeginDrag = new EventTrigger.Entry();
            onBeginDrag.eventID = EventTriggerType.BeginDrag;
            onBeginDrag.callback.AddListener(OnBeginDrag);
            mEventTrigger.triggers.Add(onBeginDrag);

            EventTrigger.Entry onEndDrag = new EventTrigger.Entry();
            onEndDrag.eventID = EventTriggerType.EndDrag;
            onEndDrag.callback.AddListener(OnEndDrag);
            mEventTrigger.triggers.Add(onEndDrag);

            EventTrigger.Entry onDrag = new EventTrigger.Entry();
            onDrag.eventID = EventTriggerType.Drag;
            onDrag.callback.AddListener(OnDrag);
            mEventTrigger.triggers.Add(onDrag);
        }

        private void Start()
        {
            // The viewport rect has to be laid out by Start, because every target position below
            // depends on this half height.
            mViewOffset = mScrollView.viewport.rect.height / 2f;
            // Sentinels large enough that the first item that isn't restricted replaces both
            // extremes.
            mTopContentAnchorY = -100000;
            mBotContentAnchorY = 100000;
            for (int i = 0; i < mItems.Length; i++)
            {
                if (mItems[i] != mRestrictedItem)
                {
                    // For example, an item centred at y -300 in a 400-high viewport gives 300 -
                    // 200 = 100, the content y that centres it; the largest and smallest such
                    // values become the top and bottom limits.
                    if (((mItems[i].Center().y * -1) - mViewOffset) > mTopContentAnchorY)
                    {
                        mTopContentAnchorY = (mItems[i].Center().y * -1) - mViewOffset;
                    }
                    if (((mItems[i].Center().y * -1) - mViewOffset) < mBotContentAnchorY)
                    {
                        mBotContentAnchorY = (mItems[i].Center().y * -1) - mViewOffset;
                    }
                }
            }
            mTopThresholdAnchorY = mTopContentAnchorY + ((mViewOffset / 2) + mThresholdOffsetTop);
            mBotThresholdAnchorY = mBotContentAnchorY - ((mViewOffset / 2) + mThresholdOffsetBot);
            // The content starts at the bottom limit, and the immediate snap below then aligns it
            // exactly with the nearest item.
            mScrollView.content.SetY(mBotContentAnchorY);

            FindNearestItem();
            MoveToNearest(true, 0f);

            mInitialized = true;
        }

        private void Update()
        {
            // Per-frame movement of the content, which OnEndDrag later reads as the release speed.
            mVelocity = mScrollView.content.anchoredPosition - mPreviousPosition;
            mPreviousPosition = mScrollView.content.anchoredPosition;

            // The clamp is skipped during a snap tween so that the tween can travel through the
            // overscroll zone without being cut off.
            if (!mIsSnapping)
            {
                if (mScrollView.content.anchoredPosition.y > mTopThresholdAnchorY)
                {
                    Vector2 pos = mScrollView.content.anchoredPosition;
                    pos.y = mTopThresholdAnchorY;
                    mScrollView.content.anchoredPosition = pos;
                }
                else if (mScrollView.content.anchoredPosition.y < mBotThresholdAnchorY)
                {
                    Vector2 pos = mScrollView.content.anchoredPosition;
                    pos.y = mBotThresholdAnchorY;
                    mScrollView.content.anchoredPosition = pos;
                }
            }

            if (!mInitialized
                || mIsDragging
                || mIsSnapping)
            {
                return;
            }

            // After the clamp above, the content can only equal a threshold, so this catches
            // content left resting at a limit and springs it back to an item.
            if (mScrollView.content.anchoredPosition.y >= mTopThresholdAnchorY
                || mScrollView.content.anchoredPosition.y <= mBotThresholdAnchorY)
            {
                FindNearestItem();
                MoveToNearest(false, mSpringSpeed);
            }
        }

        private void OnBeginDrag(BaseEventData arg0)
        {
            if (!mInitialized)
            {
                return;
            }
            // Cancels any running snap tween so that the user's drag is not fought by it.
            LeanTween.cancel(gameObject);
            mIsSnapping = false;
            mIsDragging = true;

            mBeginDragPosition = mScrollView.content.anchoredPosition;
            mDragVelocity = Vector2.zero;
            mPrevDragPosition = Vector2.zero;
        }

        private void OnDrag(BaseEventData arg0)
        {
            // Movement since the previous drag event, used on release to decide how many extra
            // items to skip.
            mDragVelocity = mScrollView.content.anchoredPosition - mPrevDragPosition;
            mPrevDragPosition = mScrollView.content.anchoredPosition;
            // Re-evaluated on every drag event, so onSnap can fire repeatedly while the user drags
            // across items.
            FindNearestItem();
        }

        private void OnEndDrag(BaseEventData arg0)
        {
            if (!mInitialized)
            {
                return;
            }
            mIsDragging = false;

            Vector2 endDragPos = mScrollView.content.anchoredPosition;

            // Content y falling during the drag counts as dragging down, which later moves the
            // choice toward lower indices.
            mDragUpToDown = mBeginDragPosition.y > endDragPos.y;
            mDragDistance = Math.Abs(mBeginDragPosition.y - endDragPos.y);
            float velocity = Mathf.Abs(mVelocity.y);

            // Velocity is applied before distance, so the distance check works from the index the
            // velocity step has already chosen.
            CheckDragVelocityReaction();
            CheckDragDistanceReaction();
            MoveToNearest(false, velocity);

            mDragVelocity = Vector2.zero;
            mPrevDragPosition = Vector2.zero;
        }

        private void FindNearestItem()
        {
            // Returns without changing the index, which keeps a MoveToBuilding target in place
            // even when MoveToNearest calls this in immediate mode.
            if (mTakenControl)
            {
                return;
            }

            // Linear search over all items; if every item is 10000 or more away, index 0 is
            // offered. mDistance is left holding the gap, which MoveToNearest uses for the
            // duration.
            mDistance = 10000f;
            int   lNearestItemIndex = 0;
            float lCurDragPosY = mScrollView.content.anchoredPosition.y;
            for (int i = 0; i < mItems.Length; i++)
            {
                float tmpDist = Mathf.Abs(((mItems[i].anchoredPosition.y * -1) - mViewOffset) - lCurDragPosY);
                if (tmpDist < mDistance)
                {
                    mDistance = tmpDist;
                    lNearestItemIndex = i;
                }
            }
            SetCurrentIndex(lNearestItemIndex);
        }

        private void CheckDragVelocityReaction()
        {
            // One item is skipped for each whole 40 units of the last drag delta beyond the first;
            // for a delta of 130, (int)3.25 - 1 gives 2 extra items, and any delta under 80 gives
            // none.
            int   lTotalMoveItem = (int)Mathf.Abs(mDragVelocity.y / 40) - 1;
            if (lTotalMoveItem < 0)
            {
                lTotalMoveItem = 0;
            }
            if (mDragUpToDown)
            {
                SetCurrentIndex(mNearestItemIndex - lTotalMoveItem);
            }
            else
            {
                SetCurrentIndex(mNearestItemIndex + lTotalMoveItem);
            }

            // The gap is recomputed for the newly chosen item so that the tween time matches the
            // longer trip.
            float lTargetPos = ((mItems[mNearestItemIndex].anchoredPosition.y * -1f) - mViewOffset);
            mDistance = Mathf.Abs(lTargetPos - mScrollView.content.anchoredPosition.y);
        }

        private void CheckDragDistanceReaction()
        {
            Vector2 lCurPos = mScrollView.content.anchoredPosition;
            // Short drags never step to a neighbour; only drags longer than mMinScrollReaction
            // can.
            if (mDragDistance > mMinScrollReaction)
            {
                float lNearestItemPos = mItems[mNearestItemIndex].anchoredPosition.y * -1f;
                // Content y plus mViewOffset equals the item's negated y when it is centred; with
                // a reaction of 50 and an item at 300, a content y of 40 gives 240 < 250, so the
                // previous item is chosen.
                if (mDragUpToDown
                    && mNearestItemIndex > 0
                    && (lCurPos.y + mViewOffset) < (lNearestItemPos - mMinScrollReaction))
                {
                    SetCurrentIndex(mNearestItemIndex - 1);
                    float lTargetPos = (mItems[mNearestItemIndex].anchoredPosition.y * -1f) - mViewOffset;
                    mDistance = Mathf.Abs(lTargetPos - lCurPos.y);
                }
                else if (!mDragUpToDown
                         && mNearestItemIndex < mItems.Length - 1
                         && (lCurPos.y + mViewOffset) > (lNearestItemPos + mMinScrollReaction))
                {
                    SetCurrentIndex(mNearestItemIndex + 1);
                    float lTargetPos = (mItems[mNearestItemIndex].anchoredPosition.y * -1f) - mViewOffset;
                    mDistance = Mathf.Abs(lTargetPos - lCurPos.y);
                }
            }
            mDragDistance = 0;
        }

        private void MoveToNearest(bool pImediate, float pSpeed, Action pOnReachedTarget = null)
        {
            if (pSpeed < MIN_SPRING_SPEED)
            {
                pSpeed = MIN_SPRING_SPEED;
            }
            else if (pSpeed > MAX_SPRING_SPEED)
            {
                pSpeed = MAX_SPRING_SPEED;
            }

            Vector2 contentAnchor = mScrollView.content.anchoredPosition;
            // The target is read from the index before any FindNearestItem call below, so a change
            // of index there does not alter this move.
            float   targetAnchorY = mItems[mNearestItemIndex].anchoredPosition.y;
            targetAnchorY = (targetAnchorY * -1f) - mViewOffset;

            // Stops the ScrollRect's own inertia, which would otherwise keep moving the content
            // against the tween.
            mScrollView.StopMovement();
            if (pImediate)
            {
                FindNearestItem();

                contentAnchor.y = targetAnchorY;
                mScrollView.content.anchoredPosition = contentAnchor;
                pOnReachedTarget.Raise();
                return;
            }

            mIsSnapping = false;
            // This equals mDistance * deltaTime / speed; for example, 300 * 0.016 / 20 gives 0.24
            // s, which is raised to the 0.5 s floor below.
            float lTimeToMove = mDistance / (pSpeed / Time.deltaTime);
            // Only an exact zero gap finishes at once, calling the callback without a tween.
            if (lTimeToMove == 0)
            {
                pOnReachedTarget.Raise();
                return;
            }
            if (lTimeToMove < 0.5f)
            {
                lTimeToMove = 0.5f;
            }

            // The tween is keyed on this gameObject, so this cancel and the one in OnBeginDrag
            // stop exactly these snap tweens.
            LeanTween.cancel(gameObject);
            LeanTween.value(gameObject, contentAnchor.y, targetAnchorY, lTimeToMove)
                     .setOnStart(() =>
                                 {
                                     // Snapping is flagged only once the tween actually starts,
                                     // which pauses the Update clamp and the idle re-snap.
                                     mIsSnapping = true;
                                 })
                     .setOnUpdate(val =>
                                  {
                                      contentAnchor.y = val;
                                      mScrollView.content.anchoredPosition = contentAnchor;
                                  })
                     .setOnComplete(() =>
                                    {
                                        mIsSnapping = false;
                                        FindNearestItem();
                                        // Sets the exact target at the end so that no easing
                                        // remainder leaves the item off centre.
                                        contentAnchor.y = targetAnchorY;
                                        mScrollView.content.anchoredPosition = contentAnchor;
                                        pOnReachedTarget.Raise();
                                    })
                     .setEase(LeanTweenType.easeOutQuad);
        }

        private void SetCurrentIndex(int pIndex)
        {
            // Out-of-range indices are clamped to the first or last item rather than rejected.
            if (pIndex < 0)
            {
                pIndex = 0;
            }
            else if (pIndex > mItems.Length - 1)
            {
                pIndex = mItems.Length - 1;
            }

            if (pIndex == mNearestItemIndex)
            {
                return;
            }

            // A request for the restricted item leaves the previous index in place, so the content
            // snaps back to the last allowed item.
            if (mItems[pIndex] == mRestrictedItem)
            {
                return;
            }
            mNearestItemIndex = pIndex;
            onSnap?.Invoke(mNearestItemIndex);
        }

        /// <summary>
        /// If pIndex is out of range it is clamped, and if it names the restricted item the move
        /// goes to the currently chosen item instead.
        /// </summary>
        public void MoveToBuilding(int pIndex, Action pReachedTarget, bool pImediately)
        {
            SetCurrentIndex(pIndex);

            mTakenControl           = true;
            // User scrolling stays off until the completion callback below turns it back on, so
            // drags cannot interrupt the move.
            mScrollView.vertical    = false;

            float lTargetPos        = (mItems[mNearestItemIndex].anchoredPosition.y * -1f) - mViewOffset;
            mDistance               = Mathf.Abs(lTargetPos - mScrollView.content.anchoredPosition.y);
            MoveToNearest(pImediately, mSpringSpeed, () =>
            {
                mTakenControl = false;
                mScrollView.vertical = true;
                pReachedTarget.Raise();
            });
        }
    }
}
