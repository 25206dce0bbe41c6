// Stand-in for the deltaDNA analytics SDK (namespace DeltaDNA): DDNA.Instance with its Settings, StartSDK and
// RecordEvent, GameEvent with AddParam, and Product (items, virtual currencies, real currency) laid out as
// deltaDNA's event JSON. There is no collect server here: recorded events are kept in memory, in the order
// they were recorded (DDNA.Instance.RecordedEvents), and printed through Debug.Log when Settings.DebugMode is
// on, as the SDK does in debug mode. The user id is made once and kept in PlayerPrefs, like the SDK's.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DeltaDNA
{
    /// <summary>SDK settings (the part the game sets).</summary>
    public class Settings
    {
        public bool DebugMode;
        public bool OnFirstRunSendNewPlayerEvent = true;
        public bool OnInitSendGameStartedEvent = true;
    }

    /// <summary>A bag of named parameters, the base of products and event parameters.</summary>
    public class Params
    {
        protected readonly Dictionary<string, object> dict = new Dictionary<string, object>();

        public Params AddParam(string key, object value)
        {
            dict[key] = value;
            return this;
        }

        /// <summary>The parameters as plain dictionaries and lists, nested Params expanded.</summary>
        public Dictionary<string, object> AsDictionary()
        {
            var copy = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in dict)
                copy[kv.Key] = Expand(kv.Value);
            return copy;
        }

        internal static object Expand(object value)
        {
            Params p = value as Params;
            if (p != null) return p.AsDictionary();
            GameEvent e = value as GameEvent;
            if (e != null) return e.AsDictionary();
            if (value is Enum) return value.ToString();
            System.Collections.IList list = value as System.Collections.IList;
            if (list != null && !(value is string))
            {
                var items = new List<object>();
                foreach (object item in list) items.Add(Expand(item));
                return items;
            }
            return value;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(AsDictionary());
        }
    }

    /// <summary>A product: what a transaction gives or costs (items, virtual currencies, real money).</summary>
    public class Product : Params
    {
        public Product AddItem(string name, string type, int amount)
        {
            List<object> items = Items("items");
            items.Add(new Dictionary<string, object>
            {
                { "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } } }
            });
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            List<object> currencies = Items("virtualCurrencies");
            currencies.Add(new Dictionary<string, object>
            {
                { "virtualCurrency", new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } } }
            });
            return this;
        }

        /// <summary>Real money, in the currency's minor units (cents for USD).</summary>
        public Product SetRealCurrency(string type, int amount)
        {
            dict["realCurrency"] = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
            return this;
        }

        private List<object> Items(string key)
        {
            object list;
            if (!dict.TryGetValue(key, out list))
            {
                list = new List<object>();
                dict[key] = list;
            }
            return (List<object>)list;
        }
    }

    /// <summary>A named game event with its parameters.</summary>
    public class GameEvent
    {
        private readonly Params parameters = new Params();

        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public GameEvent AddParam(string key, object value)
        {
            parameters.AddParam(key, value);
            return this;
        }

        public Dictionary<string, object> AsDictionary()
        {
            return new Dictionary<string, object>
            {
                { "eventName", Name },
                { "eventParams", parameters.AsDictionary() }
            };
        }
    }

    /// <summary>One event as the SDK recorded it.</summary>
    public class RecordedEvent
    {
        public string Name;
        public string UserID;
        public string SessionID;
        public string EventUUID;
        public DateTime Timestamp;
        public Dictionary<string, object> Params;
        public string Json;

        public override string ToString() { return Json; }
    }

    /// <summary>The SDK singleton.</summary>
    public class DDNA
    {
        private const string USER_ID_KEY = "DDSDK_USER_ID";
        private static DDNA instance;

        public static DDNA Instance
        {
            get
            {
                if (instance == null) instance = new DDNA();
                return instance;
            }
        }

        private readonly Settings settings = new Settings();
        private readonly List<RecordedEvent> recorded = new List<RecordedEvent>();

        public Settings Settings { get { return settings; } }
        public string ClientVersion { get; set; }
        public string UserID { get; private set; }
        public string SessionID { get; private set; }
        public bool HasStarted { get; private set; }

        /// <summary>Every event recorded since the program started, oldest first.</summary>
        public IList<RecordedEvent> RecordedEvents { get { return recorded.AsReadOnly(); } }

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            StartSDK(envKey, collectURL, engageURL, null);
        }

        /// <summary>
        /// In this stub collectURL and engageURL are never used; in the deltaDNA SDK, recorded
        /// events are uploaded to the collect URL, and Engage requests go to the engage URL.
        /// </summary>
        public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
        {
            bool newPlayer = false;
            if (string.IsNullOrEmpty(userID))
            {
                userID = PlayerPrefs.GetString(USER_ID_KEY, string.Empty);
                if (string.IsNullOrEmpty(userID))
                {
                    userID = Guid.NewGuid().ToString();
                    newPlayer = true;
                }
            }
            if (PlayerPrefs.GetString(USER_ID_KEY, string.Empty) != userID)
            {
                PlayerPrefs.SetString(USER_ID_KEY, userID);
                PlayerPrefs.Save();
            }
            UserID = userID;
            NewSession();
            HasStarted = true;
            if (settings.DebugMode)
                Debug.Log("[DDNA] SDK started, user " + UserID + ", session " + SessionID + ", environment " + envKey);

            if (newPlayer && settings.OnFirstRunSendNewPlayerEvent)
                RecordEvent(new GameEvent("newPlayer"));
            if (settings.OnInitSendGameStartedEvent)
                RecordEvent(new GameEvent("gameStarted").AddParam("clientVersion", ClientVersion ?? string.Empty));
        }

        public void NewSession()
        {
            SessionID = Guid.NewGuid().ToString();
        }

        public DDNA RecordEvent(GameEvent gameEvent)
        {
            if (gameEvent == null) return this;
            if (!HasStarted)
            {
                Debug.Log("[DDNA] event '" + gameEvent.Name + "' recorded before the SDK was started");
            }
            var e = new RecordedEvent
            {
                Name = gameEvent.Name,
                UserID = UserID,
                SessionID = SessionID,
                EventUUID = Guid.NewGuid().ToString(),
                Timestamp = DateTime.UtcNow,
                Params = gameEvent.AsDictionary()["eventParams"] as Dictionary<string, object>,
            };
            e.Json = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "eventName", e.Name },
                { "userID", e.UserID },
                { "sessionID", e.SessionID },
                { "eventUUID", e.EventUUID },
                { "eventTimestamp", e.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff") },
                { "eventParams", e.Params },
            });
            recorded.Add(e);
            if (settings.DebugMode)
                Debug.Log("[DDNA] " + e.Json);
            return this;
        }
    }
}
