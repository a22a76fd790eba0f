/*
 * Declares a BuildingView subclass that adds no members of its own.
 */
namespace BraleVex.UI
{
    public class BlacksmithView : BuildingView
    {
    }
}
