/*
 * Empty InGameFx subclass; its distinct type gives it its own pool, which FxUtils uses for effect
 * id 28.
 */
namespace BraleVex
{
	public class FxPowerUpBuffShield : InGameFx
	{
	}
}
