namespace BraleVex.UI
{
    // A rank bar whose progress, once there is some, fills at least minFill of it (the bar's rounded end).
    public class ProgressBar2 : ProgressBar
    {
        public float minFill
        {
            get { return mMinFill; }
            // Takes effect at the next rank, value or total set; setting it alone does not redraw.
            set { mMinFill = value; }
        }
    }
}
