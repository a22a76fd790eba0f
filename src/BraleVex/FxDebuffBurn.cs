/*
 * Takes all behavior from FxBuffArmor, adding no members or overrides.
 */
namespace BraleVex
{
    public class FxDebuffBurn : FxBuffArmor
    {
    }
}
