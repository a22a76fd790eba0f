namespace ralderix
{
    /// <summary>
    /// A node of the saved data tree. It is saved through PlayerPrefs under the path of ids from the root of
    /// its tree ("3.1.0"), so a tree built again with the same ids loads the same values.
    /// </summary>
    public abstract class FunData
    {
        private readonly int mId;
        private DataGroup mParent;

        protected FunData(int pId)
        {
            mId = pId;
        }

        public int getId()
        {
            return mId;
        }

        internal void setParent(DataGroup pParent)
        {
            mParent = pParent;
        }

        protected string getKey()
        {
            return mParent == null ? mId.ToString() : mParent.getKey() + "." + mId;
        }

        /// <summary>False while this node or a group above it has its saving turned off.</summary>
        protected virtual bool isSaveEnabled()
        {
            return mParent == null || mParent.isSaveEnabled();
        }

        protected bool isRoot()
        {
            return mParent == null;
        }

        public abstract void load();

        public virtual void postLoad()
        {
        }

        public abstract void save();

        public abstract void resetData();
    }
}
