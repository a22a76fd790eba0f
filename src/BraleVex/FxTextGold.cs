namespace BraleVex
{
	/// <summary>
	/// A marker type, so gold text gets its own pool.
	/// </summary>
	public class FxTextGold : FxIngameText
	{
	}
}
