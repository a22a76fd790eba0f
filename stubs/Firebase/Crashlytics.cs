// Stand-in for Firebase Crashlytics (Firebase Unity SDK, namespace Firebase.Crashlytics): a log line goes to
// the engine log (UnityEngine.Debug.Log); nothing is sent.
namespace Firebase.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log("[Crashlytics] " + message);
        }
    }
}
