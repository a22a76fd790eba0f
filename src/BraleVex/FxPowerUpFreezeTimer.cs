/*
 * Adds no behaviour to InGameFx; its distinct type only gives it a separate pool key.
 */
namespace BraleVex
{
	public class FxPowerUpFreezeTimer : InGameFx
	{
	}
}
