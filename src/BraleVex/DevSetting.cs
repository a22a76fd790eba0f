/*
 * Holds developer configuration in an asset loaded from Resources on first use: server URLs and
 * the server choice, log and FPS toggles, a list of build directives, cheat flags and test account
 * fields. Static properties wrap the singleton so callers can read settings without holding a
 * reference, and MainUrl picks the URL for the chosen server. SwithLiveDev sets a group of these
 * fields at once for a live or a dev setup.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.Inspector;

namespace BraleVex
{
    [CreateAssetMenu(fileName = "DevSetting", menuName = "Assets/Scriptable Objects/Create Dev Setting")]
    public class DevSetting : ScriptableObject
    {
        /// <summary>
        /// A name paired with an on/off flag; an entry built with the empty constructor starts
        /// enabled.
        /// </summary>
        [System.Serializable]
        public class Directive
        {
            public string name;
            public bool enabled = true;
            public Directive() { }
            public Directive(string pName, bool pEnable)
            {
                name = pName;
                enabled = pEnable;
            }
        }

        private static DevSetting mInstance;

        public enum ServerType
        {
            None = 0,
            Localhost = 1,
            Dev = 2,
            Live = 3
        }

        /// <summary>
        /// Loads the asset from Resources/Collection/DevSetting on first access and caches it;
        /// unlike the attributes collection, it has no parsing step. If the asset is missing, this
        /// returns null and the properties below that read instance fail.
        /// </summary>
        public static DevSetting instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = Resources.Load<DevSetting>("Collection/DevSetting");
                }
                return mInstance;
            }
        }

        public static string CrashEmail
        {
            get
            {
                return instance.crashEmail;
            }
        }

        [Separator("-- COMMON --")]
        public string localhostUrl;
        public string devServerUrl;
        public string liveServerUrl;
        public string crashEmail;
        public bool enableLog;
        public ServerType server;
        public bool showFPS;

        [Separator("-- BUILD --")]
        [ReadOnly]
        public List<Directive> defines;

        [Separator("-- CHEATS --")]
        [SerializeField] private bool mCheatGeneral;
        [SerializeField] private bool mCheatPets;
        [SerializeField] private bool mCheatHeroes;
        [SerializeField] private bool mCheatLeader;
        [SerializeField] private bool mCheatTime;
        [SerializeField] private bool mCheatBuilding;
        [SerializeField] private bool mUseDevAccount;

        [Separator("-- TEST --")]
        public string testUserId;
        public string testUserName;
        public string testEmail;

        /// <summary>
        /// Picks the URL field for the current server value; None, or any value without a case,
        /// yields an empty string. Example: server Dev returns devServerUrl.
        /// </summary>
        public static string MainUrl
        {
            get
            {
                switch (instance.server)
                {
                    case ServerType.Localhost: return instance.localhostUrl;
                    case ServerType.Dev: return instance.devServerUrl;
                    case ServerType.Live: return instance.liveServerUrl;
                }
                return "";
            }
        }

        public static bool EnableLog
        {
            get { return instance.enableLog; }
            set { instance.enableLog = value; }
        }

        public static ServerType Server { get { return instance.server; } }

        public static bool ShowFPS
        {
            get { return instance.showFPS; }
            set { instance.showFPS = value; }
        }

        /// <summary>
        /// Each cheat getter answers false whatever the serialized field holds, while the setter
        /// still stores the value in that field; mUseDevAccount is written only through
        /// UserDevAccount.
        /// </summary>
        public static bool CheatGeneral { get { return false; } set { instance.mCheatGeneral = value; } }
        public static bool CheatPets { get { return false; } set { instance.mCheatPets = value; } }
        public static bool CheatHeroes { get { return false; } set { instance.mCheatHeroes = value; } }
        public static bool CheatLeader { get { return false; } set { instance.mCheatLeader = value; } }
        public static bool CheatTime { get { return false; } set { instance.mCheatTime = value; } }
        public static bool CheatBuilding { get { return false; } set { instance.mCheatBuilding = value; } }
        public static bool UserDevAccount { get { return false; } set { instance.mUseDevAccount = value; } }

        /// <summary>
        /// The dev setup turns logging and the FPS display on and selects the dev server, leaving
        /// the cheat flags as they are. The live setup turns both off, selects the live server and
        /// clears the six cheat flags. Neither branch changes mUseDevAccount or the URLs.
        /// </summary>
        public void SwithLiveDev(bool pIsLive)
        {
            if(!pIsLive)
            {
                enableLog = true;
                server = ServerType.Dev;
                showFPS = true;
            }
            else
            {
                enableLog = false;
                server = ServerType.Live;
                showFPS = false;
                mCheatPets = false;
                mCheatHeroes = false;
                mCheatLeader = false;
                mCheatTime = false;
                mCheatGeneral = false;
                mCheatBuilding = false;
            }
        }
    }
}
