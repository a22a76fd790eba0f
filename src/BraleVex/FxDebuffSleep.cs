/*
 * An FxBuffArmor subclass; its behavior comes entirely from the base class.
 */
namespace BraleVex
{
    public class FxDebuffSleep : FxBuffArmor
    {
    }
}
