/*
 * Event naming an unlocked skin by its id together with its SkinType.
 */
using ralderix;

namespace BraleVex
{
    public class UnlockSkinEvent : GameEvent
    {
        public int id;
        public SkinType skinType;

        public UnlockSkinEvent(int pId, SkinType pSkinType)
        {
            id = pId;
            skinType = pSkinType;
        }
    }
}
