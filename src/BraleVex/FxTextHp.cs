namespace BraleVex
{
	/// <summary>
	/// A marker type, so hp text gets its own pool.
	/// </summary>
	public class FxTextHp : FxIngameText
	{
	}
}
