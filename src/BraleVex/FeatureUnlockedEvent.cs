/*
 * Has no constructor, so the feature field is set after creation.
 */
using ralderix;

namespace BraleVex
{
    public class FeatureUnlockedEvent : GameEvent
    {
        public int feature;
    }
}
