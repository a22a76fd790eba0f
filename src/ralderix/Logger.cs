namespace ralderix
{
    /// <summary>The framework's logger, named by three skills' using lines (using Logger = ralderix.Logger); they log through UnityEngine.Debug.</summary>
    public static class Logger
    {
    }
}
