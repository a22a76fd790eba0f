namespace BraleVex.UI
{
    // Where a hint or pointer stands against its target.
    public enum Alignment
    {
        /// <summary>
        /// Nine positions in a 3x3 grid, read row by row from the top left.
        /// </summary>
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BotLeft,
        Bot,
        BotRight
    }
}
