/*
 * Holds two integer constants naming panel animation states: appear and hide.
 */
namespace BraleVex.UI
{
    public class PanelAnimation
    {
        public const int APPEAR = 1;
        public const int HIDE = 2;
    }
}
