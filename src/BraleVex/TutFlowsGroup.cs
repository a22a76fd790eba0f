/*
 * Registers thirteen tutorials, with ids 10 to 130 in steps of ten, as children of one sub-group.
 * All the methods find a tutorial by scanning that sub-group's children for a matching id. Finish
 * marks the tutorial complete and raises TutorialFinishedEvent, and an unregistered id is silently
 * ignored. IsFinished treats an unregistered id as finished.
 */
using System.Collections.Generic;
using ralderix;
namespace BraleVex
{
    public class TutFlowsGroup : DataGroup
    {
        /// <summary>
        /// These values are the child ids of the TutorialData objects created below, and every
        /// lookup here matches against them.
        /// </summary>
        public const int TUT_1_TAP = 10;
        public const int TUT_2_UPGRADE = 20;
        public const int TUT_3_RANK_UP = 30;
        public const int TUT_4_BUILDING = 40;
        public const int TUT_5_POWERUP = 50;
        public const int TUT_6_PRESTIGE = 60;
        public const int TUT_7_ARTIFACT = 70;
        public const int TUT_8_EQUIP_ITEM = 80;
        public const int TUT_9_BLACKSMITH = 90;
        public const int TUT_10_EVOLE_ITEM = 100;
        public const int TUT_11_EVOLE_HERO = 110;
        public const int TUT_12_DUNGEON = 120;
        public const int TUT_13_FREE_CHEST = 130;

        private DataGroup mGroup;

        public TutFlowsGroup (int pId)
            : base (pId)
        {
            // All tutorials live under this single sub-group with child id 0.
            mGroup = addData<DataGroup> (new DataGroup (0));

            mGroup.addData<TutorialData> (new TutorialData (TUT_1_TAP));
            mGroup.addData<TutorialData> (new TutorialData (TUT_2_UPGRADE));
            mGroup.addData<TutorialData> (new TutorialData (TUT_3_RANK_UP));
            mGroup.addData<TutorialData> (new TutorialData (TUT_4_BUILDING));
            mGroup.addData<TutorialData> (new TutorialData (TUT_5_POWERUP));
            mGroup.addData<TutorialData> (new TutorialData (TUT_6_PRESTIGE));
            mGroup.addData<TutorialData> (new TutorialData (TUT_7_ARTIFACT));
            mGroup.addData<TutorialData> (new TutorialData (TUT_8_EQUIP_ITEM));
            mGroup.addData<TutorialData> (new TutorialData (TUT_9_BLACKSMITH));
            mGroup.addData<TutorialData> (new TutorialData (TUT_10_EVOLE_ITEM));
            mGroup.addData<TutorialData> (new TutorialData (TUT_11_EVOLE_HERO));
            mGroup.addData<TutorialData> (new TutorialData (TUT_12_DUNGEON));
            mGroup.addData<TutorialData> (new TutorialData (TUT_13_FREE_CHEST));
        }

        /// <summary>
        /// There is no check of Completed beforehand, so calling Finish twice on the same tutorial
        /// raises TutorialFinishedEvent twice.
        /// </summary>
        public void Finish (int pTutId)
        {
            foreach (TutorialData data in mGroup.getChildDatas()) {
                if (data.getId () == pTutId) {
                    data.SetComplete (true);
                    RGame.raiseEvent (new TutorialFinishedEvent (pTutId));
                }
            }
        }

        public void Reset (int pTutId)
        {
            // Clearing is left to the tutorial's resetData. No event is raised, and an unknown id
            // does nothing.
            foreach (TutorialData data in mGroup.getChildDatas()) {
                if (data.getId () == pTutId)
                    data.resetData ();
            }
        }

        public bool IsFinished (int pTutId)
        {
            // When no child matches, the loop falls through to return true, so an unregistered id
            // counts as finished. GetTutorial returns null in the same case.
            foreach (TutorialData data in mGroup.getChildDatas()) {
                if (data.getId () == pTutId)
                    return data.Completed;
            }
            return true;
        }

        public List<TutorialData> GetTutorialsCompleted ()
        {
            // A new list is built on every call, so callers may change it freely.
            List<TutorialData> result = new List<TutorialData> ();

            foreach (TutorialData data in mGroup.getChildDatas()) {
                if (data.Completed) {
                    result.Add (data);
                }
            }
            return result;
        }

        public TutorialData GetTutorial (int pTutId)
        {
            foreach (TutorialData data in mGroup.getChildDatas()) {
                if (data.getId () == pTutId)
                    return data;
            }

            return null;
        }
    }
}
