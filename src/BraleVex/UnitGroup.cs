/*
 * Plain list of CharacterData with lookup by id. getUnitById returns the first match or null, so
 * any later unit sharing an id is never returned.
 */
using System.Collections.Generic;

namespace BraleVex
{
    public class UnitGroup
    {
        List<CharacterData> mDatas;
        public UnitGroup ()
        {
            mDatas = new List<CharacterData> ();
        }

        public void addData (CharacterData pData)
        {
            mDatas.Add (pData);
        }

        public CharacterData getUnitById (int pId)
        {
            for (int i = 0; i < mDatas.Count; i++) {
                if (mDatas [i].getId () == pId)
                    return mDatas [i];
            }
            return null;
        }
    }
}
