/*
 * Game event with no fields, so receiving this type is the whole message.
 */
using ralderix;

namespace BraleVex
{
    public class HasClaimableChallengeEvent: GameEvent
    {
       
    }
}
