/*
 * Keeps a saved version code as child 0. recordVersion writes REQUIRE_VERSION_CODE (0) and saves
 * it. isSaveDataNeedToBeCleared reports true only when the stored code is below zero.
 */
using ralderix;

namespace BraleVex
{
    public class VersionManager : DataGroup
    {
        private const int REQUIRE_VERSION_CODE = 0;
        IntegerData mCurrentSavedVersionCode;
        public VersionManager (int pId) : base (pId)
        {
            mCurrentSavedVersionCode = addData<IntegerData> (IntegerData.create (0));
        }
        public bool isSaveDataNeedToBeCleared ()
        {
            return mCurrentSavedVersionCode.getValue () < 0;
        }
        public void recordVersion ()
        {
            mCurrentSavedVersionCode.setValue (REQUIRE_VERSION_CODE);
            mCurrentSavedVersionCode.save ();
        }
    }
}
