/*
 * Same appear-then-idle animation as FxBuffArmor; nothing else is defined.
 */
namespace BraleVex
{
    public class FxDebuffPoison : FxBuffArmor
    {
    }
}
