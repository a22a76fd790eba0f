/*
 * Loops like FxBuffArmor: appear, then idle, with no added members.
 */
namespace BraleVex
{
    public class FxBuffRegen : FxBuffArmor
    {
    }
}
