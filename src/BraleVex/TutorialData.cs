/*
 * Stores one tutorial's progress as two children: a list of finished step ids (child 0) and a
 * completed flag (child 1).
 */
using ralderix;
namespace BraleVex
{
    public class TutorialData : DataGroup
    {
        BoolData mCompleted;
        IntArrayString mFinishedSteps;
        public bool Completed { get { return mCompleted.getValue (); } }
        public TutorialData (int pId) : base (pId)
        {
            mFinishedSteps = addData<IntArrayString> (new IntArrayString (0, 0));
            mCompleted = addData<BoolData> (new BoolData (1));
        }

        public void SaveStep (int pId)
        {
            // Each step id is added once, but the list is saved even when the id was already
            // there.
            if (!mFinishedSteps.containValue (pId))
                mFinishedSteps.addValue (pId);
            mFinishedSteps.save ();
        }

        public bool IsStepFinished (int pId)
        {
            return mFinishedSteps.containValue (pId);
        }

        public void SetComplete (bool pValue)
        {
            mCompleted.setValue (pValue);
        }
    }
}
