// Stand-in for Firebase Analytics (Firebase Unity SDK, namespace Firebase.Analytics): an event and its
// parameters go to the engine log (UnityEngine.Debug.Log); nothing is sent.
using System.Text;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder line = new StringBuilder("[Analytics] ").Append(name);
            foreach (Parameter parameter in parameters)
            {
                line.Append(' ').Append(parameter.mName).Append('=').Append(parameter.mValue);
            }
            UnityEngine.Debug.Log(line.ToString());
        }
    }

    public class Parameter
    {
        internal readonly string mName;
        internal readonly long mValue;

        /// <summary>
        /// Long only here; Firebase also has string, double.
        /// </summary>
        public Parameter(string parameterName, long parameterValue)
        {
            mName = parameterName;
            mValue = parameterValue;
        }
    }
}
