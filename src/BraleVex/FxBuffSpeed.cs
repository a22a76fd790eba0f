/*
 * A FxBuffArmor subclass with no members, so appear-then-idle applies unchanged.
 */
namespace BraleVex
{
    public class FxBuffSpeed : FxBuffArmor
    {
    }
}
