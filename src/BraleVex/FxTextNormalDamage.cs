namespace BraleVex
{
	/// <summary>
	/// A marker type, so normal damage text gets its own pool.
	/// </summary>
	public class FxTextNormalDamage : FxIngameText
	{
	}
}
