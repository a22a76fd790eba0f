/*
 * Reads a list of id/value attribute pairs into typed shop settings: unlock condition, currencies,
 * event type, visibility and buy limits. Parsing is lazy, so the first read of any property runs
 * ParseAttributes once and later reads return the cached fields. Ids it does not know are skipped.
 * Settings whose id never appears keep their defaults, mostly -1.
 */
using System.Collections.Generic;

namespace BraleVex
{
    [System.Serializable]
    public class MerchadiseAttributes
    {
        /// <summary>
        /// Raw pairs from serialized data. Edits made after the first property read are not picked
        /// up, because the parsed flag is never cleared.
        /// </summary>
        public List<AttributeParse> Attributes;

        /// <summary>
        /// Protected so an override of ParseAttributes can set or test it.
        /// </summary>
        protected bool mParsedAttributes;

        private int mUnlockCondition = -1;
        private int mUnlockConditionValue;
        private int mUnlockConditionValueEvent;
        private int mCurrencyType = -1;
        private int mCurrencyTypeEvent = -1;
        private int mEventType = -1;
        private int mVisibleCondition = -1;
        private int mVisibleConditionValue = -1;
        /// <summary>
        /// This field, mUnlockConditionValue and mUnlockConditionValueEvent end up 0 rather than -1
        /// when their ids are absent.
        /// </summary>
        private int mVisibleDuration;
        private int mMaxBuySesson = -1;
        private int mMaxBuyTotal = -1;

        /// <summary>
        /// Each getter triggers the one-time parse before returning its field.
        /// </summary>
        public int UnlockCondition {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mUnlockCondition;
            }
        }

        public int UnlockConditionValue {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mUnlockConditionValue;
            }
        }

        public int UnlockConditionValueEvent {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mUnlockConditionValueEvent;
            }
        }

        public int CurrencyType {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mCurrencyType;
            }
        }

        public int CurrencyTypeEvent {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mCurrencyTypeEvent;
            }
        }

        public int EventType {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mEventType;
            }
        }

        public int VisibleCondition {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mVisibleCondition;
            }
        }

        public int VisibleConditionValue {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mVisibleConditionValue;
            }
        }

        public int VisibleDuration {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mVisibleDuration;
            }
        }

        public int MaxBuySesson {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mMaxBuySesson;
            }
        }

        public int MaxBuyTotal {
            get {
                if (!mParsedAttributes) {
                    ParseAttributes();
                }

                return mMaxBuyTotal;
            }
        }

        /// <summary>
        /// True when the visible condition equals 5 and an event type is set.
        /// </summary>
        public bool AvailableForEvent()
        {
            return VisibleCondition == 5 && !(EventType == -1);
        }

        /// <summary>
        /// Same test as AvailableForEvent, plus a visible duration of 0, which is also the value
        /// when id 1005 is absent.
        /// </summary>
        public bool AvailableUntilEventEnd()
        {
            return VisibleCondition == 5 && EventType != -1 && VisibleDuration == 0;
        }

        /// <summary>
        /// Virtual so subclasses can read more ids. The flag is set before the loop, so the parse
        /// runs at most once per instance.
        /// </summary>
        protected virtual void ParseAttributes()
        {
            mParsedAttributes = true;
            List<int> unlockValues = new List<int>();
            List<int> currenciesTypes = new List<int>();
            // For single-valued ids a later entry overwrites an earlier one, so the last one wins.
            // Ids 1002 and 1007 may repeat and are collected instead.
            for (int i = 0; i < Attributes.Count; i++) {
                switch (Attributes[i].id) {
                    case 1001:
                        mUnlockCondition = (int)Attributes[i].value;
                        break;

                    case 1002:
                        unlockValues.Add((int)Attributes[i].value);
                        break;

                    case 1007:
                        currenciesTypes.Add((int)Attributes[i].value);
                        break;

                    case 1006:
                        mEventType = (int)Attributes[i].value;
                        break;

                    case 1003:
                        mVisibleCondition = (int)Attributes[i].value;
                        break;

                    case 1004:
                        mVisibleConditionValue = (int)Attributes[i].value;
                        break;

                    case 1005:
                        mVisibleDuration = (int)Attributes[i].value;
                        break;

                    case 1008:
                        mMaxBuySesson = (int)Attributes[i].value;
                        break;

                    case 1009:
                        mMaxBuyTotal = (int)Attributes[i].value;
                        break;
                }
            }

            // The first 1002 value becomes the normal unlock value and the second the event one.
            // The same split applies to 1007 for currencies, and any further values are dropped.
            // For example, pairs (1002,5), (1007,2), (1002,9) give UnlockConditionValue 5,
            // UnlockConditionValueEvent 9, CurrencyType 2 and CurrencyTypeEvent -1.
            mUnlockConditionValue = unlockValues.Count > 0 ? unlockValues[0] : 0;
            mUnlockConditionValueEvent = unlockValues.Count > 1 ? unlockValues[1] : 0;
            mCurrencyType = currenciesTypes.Count > 0 ? currenciesTypes[0] : -1;
            mCurrencyTypeEvent = currenciesTypes.Count > 1 ? currenciesTypes[1] : -1;
        }
    }
}
