// Stand-in for the game's server (BraleVex.ServerManager, the maker's online service: server time and the
// running timed event). No server is reached: the first time the game asks, a connection object of the running
// game is made, and on the next frame it reports itself synced, with this machine's clock as server time, and
// fires onInitialized. The running event comes from the environment variable BRALEVEX_EVENT (1..5, the ids of
// ralderix.GameEvent's EVENT_* constants and of the data's tabEvent / attribute 1006; anything else or unset:
// no event). An event runs in weekly sessions, each ending when the local Sunday ends.
using System;
using UnityEngine;
using Utilities.Common;

namespace BraleVex
{
    public static class ServerManager
    {
        private const string EVENT_VARIABLE = "BRALEVEX_EVENT";

        private const int FIRST_EVENT = 1;
        private const int LAST_EVENT = 5;

        public static Action onInitialized;

        // The connection is an object of the running game, so Player.Reset (a new run) forgets it.
        private static Connection sConnection;

        public static bool Synced
        {
            get { return getConnection().mSynced; }
        }

        public static bool SyncedTime
        {
            get { return Synced; }
        }

        public static DateTime? GetCurrentTime()
        {
            if (!Synced)
            {
                return null;
            }
            return DateTime.Now;
        }

        // 0 while not synced or when no event runs.
        public static int GetCurrentEvent()
        {
            return Synced ? getConnection().mEvent : 0;
        }

        public static bool HasEvent()
        {
            return GetCurrentEvent() != 0;
        }

        public static bool HasEvent(int pEvent)
        {
            return pEvent != 0 && GetCurrentEvent() == pEvent;
        }

        // Seconds till the running session of pEvent ends; 0 if pEvent is not running.
        public static double GetCountdownOfEvent(int pEvent)
        {
            if (!HasEvent(pEvent))
            {
                return 0;
            }
            DateTime tNow = DateTime.Now;
            return (TimeHelper.GetEndTimeOfWeekDay(tNow, DayOfWeek.Sunday) - tNow).TotalSeconds;
        }

        // Seconds till the next session of pEvent starts: the running event's next session starts when this one
        // ends; of any other event the server announces none (0).
        public static double GetCountdownToNextEvent(int pEvent)
        {
            return GetCountdownOfEvent(pEvent);
        }

        private static Connection getConnection()
        {
            if (sConnection == null)
            {
                sConnection = new GameObject("~GameServer").AddComponent<Connection>();
            }
            return sConnection;
        }

        private static int readEvent()
        {
            int tEvent;
            if (int.TryParse(Environment.GetEnvironmentVariable(EVENT_VARIABLE), out tEvent)
                && tEvent >= FIRST_EVENT && tEvent <= LAST_EVENT)
            {
                return tEvent;
            }
            return 0;
        }

        private class Connection : MonoBehaviour
        {
            internal bool mSynced;
            internal int mEvent;

            private void Start()
            {
                mEvent = readEvent();
                mSynced = true;
                onInitialized.Raise();
            }
        }
    }
}
