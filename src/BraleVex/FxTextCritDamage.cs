namespace BraleVex
{
	/// <summary>
	/// A marker type, so crit damage text gets its own pool.
	/// </summary>
	public class FxTextCritDamage : FxIngameText
	{
	}
}
