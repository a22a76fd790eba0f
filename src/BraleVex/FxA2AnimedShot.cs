/*
 * Uses FxBuffArmor's appear-then-idle loop unchanged, with no members of its own.
 */
namespace BraleVex
{
    public class FxA2AnimedShot : FxBuffArmor
    {
    }
}
