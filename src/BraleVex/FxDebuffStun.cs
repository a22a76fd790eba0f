/*
 * Inherits FxBuffArmor's appear animation and idle loop without changes.
 */
namespace BraleVex
{
    public class FxDebuffStun : FxBuffArmor
    {
    }
}
