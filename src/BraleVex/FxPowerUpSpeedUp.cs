/*
 * Empty InGameFx subclass whose own type keeps it in a separate pool from other effects.
 */
namespace BraleVex
{
	public class FxPowerUpSpeedUp : InGameFx
	{
	}
}
