// Stands in for the game server of Magnate: the data it serves but does not take from clients,
// read from its data folder (MAGNATE_SERVER_DATA, or data/ beside the program):
//   events.json        events and the weekly tournament; dates are days from today (UTC), so an
//                      event is running whenever the server starts; "weekly" ones run Monday to Monday,
//                      each week its own, its id the Monday's date (yyyyMMdd)
//   events/<jsonid>.json (or event_config.json when its jsonID is that theme) and event.xml
//                      the configuration of an event level (config/event); event.xml, the level of every theme,
//                      is the game's own src/Assets/Resources/Levels/event.xml, copied there by Server.csproj
//   liveops.json, deals.json
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace MagnateServer
{
    public sealed class GameData
    {
        public string Folder { get; private set; }
        /// <summary>Day 0 of the events' dates: the day (UTC) the server started.</summary>
        public DateTime Anchor { get; private set; }

        readonly List<JsonObject> _events = new List<JsonObject>();
        JsonArray _liveOps, _deals;

        public static GameData Load(string folder)
        {
            if (string.IsNullOrEmpty(folder))
                folder = Environment.GetEnvironmentVariable("MAGNATE_SERVER_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Path.GetDirectoryName(typeof(GameData).Assembly.Location) ?? AppContext.BaseDirectory, "data");
            var data = new GameData { Folder = Path.GetFullPath(folder), Anchor = DateTime.UtcNow.Date };
            if (ReadJson("events.json") is JsonArray events)
                foreach (JsonNode e in events)
                    if (e is JsonObject o)
                        data._events.Add(o);
            data._liveOps = ReadJson("liveops.json") as JsonArray ?? new JsonArray();
            data._deals = ReadJson("deals.json") as JsonArray ?? new JsonArray();
            return data;

            JsonNode ReadJson(string name)
            {
                string path = Path.Combine(data.Folder, name);
                return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) : null;
            }
        }

        public static JsonNode Copy(JsonNode node)
        {
            return node == null ? null : node.DeepClone();
        }

        //---------- events
        public sealed class EventDates
        {
            public int Id;
            public DateTime Init, End;
            public string RankingKey;      // weekly events: one ranking a week
            public string PreviousRankingKey;
        }

        public IEnumerable<JsonObject> Events { get { return _events; } }

        public JsonObject FindEvent(string eventid)
        {
            if (string.IsNullOrEmpty(eventid))
                return null;
            return _events.Find(e => string.Equals((string)e["eventid"], eventid, StringComparison.OrdinalIgnoreCase));
        }

        public EventDates DatesOf(JsonObject ev, DateTime now)
        {
            var d = new EventDates();
            string eventid = (string)ev["eventid"];
            if (ev["weekly"] != null && (bool)ev["weekly"])
            {
                int sinceMonday = ((int)now.DayOfWeek + 6) % 7;
                d.Init = now.Date.AddDays(-sinceMonday);
                d.End = d.Init.AddDays(7);
                d.Id = int.Parse(d.Init.ToString("yyyyMMdd"));
                d.RankingKey = eventid + "@" + d.Init.ToString("yyyyMMdd");
                d.PreviousRankingKey = eventid + "@" + d.Init.AddDays(-7).ToString("yyyyMMdd");
            }
            else
            {
                double start = ev["startdays"] != null ? (double)ev["startdays"] : -1;
                double length = ev["durationdays"] != null ? (double)ev["durationdays"] : 7;
                d.Id = (int?)ev["id"] ?? 0;
                d.Init = Anchor.AddDays(start);
                d.End = d.Init.AddDays(length);
                d.RankingKey = eventid;
                d.PreviousRankingKey = eventid;
            }
            return d;
        }

        /// <summary>1 running, 0 finished (or unknown), 2 not started yet.</summary>
        public int StatusOf(string eventid, DateTime now)
        {
            JsonObject ev = FindEvent(eventid);
            if (ev == null)
                return 0;
            EventDates d = DatesOf(ev, now);
            if (now < d.Init)
                return 2;
            return now < d.End ? 1 : 0;
        }

        /// <summary>The ranking an event id keeps its scores in (weekly events: this week's).</summary>
        public string RankingKey(string eventid, DateTime now, bool previous = false)
        {
            JsonObject ev = FindEvent(eventid);
            if (ev == null)
                return eventid ?? string.Empty;
            EventDates d = DatesOf(ev, now);
            return previous ? d.PreviousRankingKey : d.RankingKey;
        }

        /// <summary>The event as the client's EventItem.</summary>
        public JsonObject EventItem(JsonObject ev, DateTime now)
        {
            EventDates d = DatesOf(ev, now);
            return new JsonObject
            {
                ["id"] = d.Id,
                ["eventid"] = (string)ev["eventid"],
                ["jsonid"] = (string)ev["jsonid"] ?? string.Empty,
                ["jsonversion"] = (int?)ev["jsonversion"] ?? 1,
                ["type"] = (string)ev["type"] ?? "LEVEL",
                ["ispremiumevent"] = (bool?)ev["ispremiumevent"] ?? false,
                ["premiumprice"] = (int?)ev["premiumprice"] ?? 0,
                ["active"] = now >= d.Init && now < d.End,
                ["dateinit"] = d.Init,
                ["dateend"] = d.End,
                ["rewards"] = Copy(ev["rewards"]) ?? new JsonArray()
            };
        }

        public JsonArray ChallengesOf(string eventid)
        {
            JsonObject ev = FindEvent(eventid);
            return ev == null ? new JsonArray() : (Copy(ev["challenges"]) as JsonArray ?? new JsonArray());
        }

        /// <summary>The version of the configuration of an event theme (jsonid), from its event.</summary>
        public int JsonVersionOf(string jsonid)
        {
            JsonObject ev = _events.Find(e => string.Equals((string)e["jsonid"], jsonid, StringComparison.OrdinalIgnoreCase));
            return ev == null ? 1 : ((int?)ev["jsonversion"] ?? 1);
        }

        //---------- files of an event theme
        public string EventJson(string jsonid)
        {
            string json = ReadThemeFile("events", jsonid, ".json");
            if (json != null)
                return json;
            string path = Path.Combine(Folder, "event_config.json");
            if (string.IsNullOrEmpty(jsonid) || !File.Exists(path))
                return null;
            json = File.ReadAllText(path);
            JsonObject config = JsonNode.Parse(json) as JsonObject;
            return config != null && string.Equals((string)config["jsonID"], jsonid, StringComparison.OrdinalIgnoreCase) ? json : null;
        }

        public string LevelXml()
        {
            return File.ReadAllText(Path.Combine(Folder, "event.xml"));
        }

        string ReadThemeFile(string sub, string jsonid, string extension)
        {
            if (string.IsNullOrEmpty(jsonid) || jsonid.IndexOfAny(new[] { '/', '\\', '.' }) >= 0)
                return null;
            string path = Path.Combine(Folder, sub, jsonid + extension);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        //---------- the rest
        public JsonArray LiveOps() { return (JsonArray)_liveOps.DeepClone(); }
        public JsonArray Deals() { return (JsonArray)_deals.DeepClone(); }
    }
}
