using Firebase.Analytics;

namespace BraleVex
{
    // The game's analytics: each event goes to Firebase Analytics.
    public class FirebaseManager
    {
        public static void LogEvent(string pEventName)
        {
            FirebaseAnalytics.LogEvent(pEventName);
        }

        // pFlag: true for uses and purchases, false for ads watched, as the callers pass it; nothing in the game
        // tells what the maker's back end did with it, so the event is logged the same either way.
        public static void LogEvent(string pEventName, bool pFlag)
        {
            LogEvent(pEventName);
        }

        /// <summary>
        /// pParameterValues must have at least as many entries as pParameterNames; extra values are
        /// ignored, and each name-value pair becomes one Parameter in the same order.
        /// </summary>
        public static void LogEvent(string pEventName, string[] pParameterNames, int[] pParameterValues)
        {
            Parameter[] parameters = new Parameter[pParameterNames.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i] = new Parameter(pParameterNames[i], pParameterValues[i]);
            }
            FirebaseAnalytics.LogEvent(pEventName, parameters);
        }
    }
}
