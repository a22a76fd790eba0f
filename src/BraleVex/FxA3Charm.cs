/*
 * Shares FxBuffArmor's appear-then-idle loop; it defines nothing further.
 */
namespace BraleVex
{
    public class FxA3Charm : FxBuffArmor
    {
    }
}
