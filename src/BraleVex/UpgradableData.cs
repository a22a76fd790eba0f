/*
 * Base class for saved data that has a level (child id 0) and a list of attributes, each with an
 * unlock level. Values and descriptions are computed from the current level unless a level is
 * passed in. setLevel stores the level, calls the refreshAttributes hook that subclasses fill, and
 * saves the whole group. levelUp and levelUpTo only store and save the level child, without the
 * refresh. postLoad feeds the loaded level back through setLevel, so attributes are rebuilt after
 * loading.
 */
using ralderix;
using System.Collections.Generic;
using System.Text;

namespace BraleVex
{
    public class UpgradableData : DataGroup
    {
        private const int ID_LEVEL = 0;
        protected IntegerData mLevel;
        protected List<Attribute> mAttributes;
        /// <summary>
        /// Returns the first attribute with a matching id. With pCheckLevelCondition true, an
        /// attribute whose unlock is 5 is returned at level 5 but gives null at level 3. This reads
        /// mAttributes directly, unlike getAttributes, so the list must already exist.
        /// </summary>
        public virtual Attribute GetAttribute (int attributeId, bool pCheckLevelCondition = true)
        {
            for (var i = 0; i < mAttributes.Count; i++) {
                var attribute = mAttributes [i];
                if (attribute.id == attributeId) {
                    if (!pCheckLevelCondition || (pCheckLevelCondition && getLevel () >= attribute.unlock)) {
                        return attribute;
                    }
                }
            }
            return null;
        }
        public virtual float GetAttributeValue (int pAttribute, bool pCheckLevelCondition = true)
        {
            // A missing or still-locked attribute yields 0, so callers cannot tell it apart from
            // an unlocked attribute whose value is 0.
            var attribute = GetAttribute (pAttribute, pCheckLevelCondition);
            if (attribute != null)
                return attribute.GetValue (getLevel ());
            return 0;
        }
        public virtual List<Attribute> getAttributes ()
        {
            // Creates the list on first use, so callers always get a non-null list they can add
            // to.
            if (mAttributes == null) {
                mAttributes = new List<Attribute> ();
            }
            return mAttributes;
        }
        // Display only effect that level is unlocked
        public virtual string GetBonusDescription (bool pCheckLevelCondition, bool pShowIncrease = false)
        {
            var attributes = getAttributes ();
            var sb = new StringBuilder ();
            // Every included attribute adds one line ending in "\n", including the last one. An
            // increase of 3 is shown as "(+3)", -2 as "(-2)", and 0 adds nothing.
            foreach (var item in attributes) {
                if (!pCheckLevelCondition || (pCheckLevelCondition && getLevel () >= item.unlock)) {
                    var increase = item.increase;
                    sb.Append (item.GetLocalizedBonusDesc (getLevel (), false));
                    if (pShowIncrease) {
                        if (increase > 0) {
                            sb.Append ("(+").Append (increase).Append (")");
                        } else if (increase < 0) {
                            sb.Append ("(").Append (increase).Append (")");
                        }
                    }
                    sb.Append ("\n");
                }
            }
            return sb.ToString ();
        }
        public virtual string GetBonusDescription (int pLevel, bool pShowIncrease = false)
        {
            var attributes = getAttributes ();
            var sb = new StringBuilder ();
            foreach (var item in attributes) {
                // The given pLevel replaces the current level both for the unlock check and in the
                // text, so other levels can be previewed without changing state.
                if (pLevel >= item.unlock) {
                    var increase = item.increase;
                    sb.Append (item.GetLocalizedBonusDesc (pLevel, false));
                    if (pShowIncrease) {
                        if (increase > 0) {
                            sb.Append ("(+").Append (increase).Append (")");
                        } else if (increase < 0) {
                            sb.Append ("(").Append (increase).Append (")");
                        }
                    }
                    sb.Append ("\n");
                }
            }
            return sb.ToString ();
        }
        protected bool ContainAttribute (int pId)
        {
            // A list that was never created counts as containing nothing.
            if (mAttributes == null)
                return false;
            foreach (var item in mAttributes) {
                if (item.id == pId)
                    return true;
            }
            return false;
        }
        public UpgradableData (int pId) : base (pId)
        {
            mLevel = addData<IntegerData> (IntegerData.create (ID_LEVEL, 0));
        }
        public virtual int getLevel ()
        {
            return mLevel.getValue ();
        }
        public virtual void setLevel (int pLevel)
        {
            // The level is stored before refreshAttributes runs, so subclasses rebuild attributes
            // for the new level, and save then writes the result.
            mLevel.setValue (pLevel);
            refreshAttributes ();
            save ();
        }
        public virtual bool levelUp ()
        {
            // Always returns true, because nothing here can refuse a level-up.
            levelUpTo (getLevel () + 1);
            return true;
        }

        public virtual void levelUpTo (int pLevel)
        {
            // Unlike setLevel, this skips refreshAttributes and saves only the level child.
            mLevel.setValue (pLevel);
            mLevel.save ();
        }

        public override void postLoad ()
        {
            base.postLoad ();
            // Passing the loaded level through setLevel runs refreshAttributes and then saves
            // again after loading.
            setLevel (getLevel ());
        }
        protected virtual void refreshAttributes ()
        {
        }
    }
}
