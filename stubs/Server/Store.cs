// Stands in for the game server of Magnate: what it keeps of what clients send (players, sessions,
// scores, chips, friend requests, friendships, profiles, challenge progress...) and the answer of
// each path. Requests and answers use the field names of the client's models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace MagnateServer
{
    public sealed class Store
    {
        public const int GroupSize = 100;
        const string Guest = "Guest";

        public sealed class Player
        {
            public int id;
            public string beuid, name = Guest, deviceid, fbid = "", gcuid = "", gpuid = "", ddnaid = "", email = "", userAB = "A";
            public DateTime created_at;
            public JsonObject userdata = new JsonObject
            {
                ["multiplier"] = 1, ["diamonds"] = 0, ["admultiplier"] = 2, ["chips"] = 0, ["onlinePriority"] = false
            };
            public JsonArray liveops = new JsonArray();
            public string profile = "";
            public Dictionary<string, Dictionary<string, int>> challenges = new Dictionary<string, Dictionary<string, int>>();
            public List<JsonObject> log = new List<JsonObject>();
        }

        public sealed class Score
        {
            public int id, badge, eventgroup, lastposition;
            public int row; // where the player's last score put it, counted from 0
            public string username;
            public double amount;
            public long order;
        }

        // Chip status, the game's Renmera_script.CHIP_STATUS: 0 waiting to be collected, 1 collected.
        public const int WaitCollect = 0, Collected = 1;

        public sealed class ChipRecord
        {
            public int id, sender_id, destiny_id, numchips, status;
            public double time_expires, time_collect_expires;
        }

        public sealed class FriendRequest
        {
            public int id, sender_id, receiver_id, status; // 0 pending, 1 accepted, 2 deleted
        }

        readonly object _sync = new object();
        public readonly GameData Data;
        public readonly List<Player> Players = new List<Player>();
        readonly Dictionary<string, Player> _sessions = new Dictionary<string, Player>();
        public readonly Dictionary<string, Dictionary<int, Score>> Rankings = new Dictionary<string, Dictionary<int, Score>>();
        public readonly List<ChipRecord> Chips = new List<ChipRecord>();
        public readonly List<FriendRequest> Requests = new List<FriendRequest>();
        readonly HashSet<(int, int)> _friendships = new HashSet<(int, int)>();
        int _nextPlayer = 1, _nextChip = 1, _nextRequest = 1;
        long _order;

        public Store(GameData data)
        {
            Data = data;
        }

        public JsonNode Answer(string path, JsonObject q, string ticket)
        {
            lock (_sync)
            {
                DateTime now = DateTime.UtcNow;
                switch (path)
                {
                    case "health":
                        return new JsonObject { ["status"] = "ok", ["players"] = Players.Count, ["time"] = now };
                    case "time":
                        return new JsonObject { ["time"] = now, ["timestamp"] = (now - DateTime.UnixEpoch).TotalSeconds };
                    case "login":
                        return Login(q, now);
                }
                Player me;
                if (string.IsNullOrEmpty(ticket) || !_sessions.TryGetValue(ticket, out me))
                    throw new ApiException(401, "NotAuthenticated", "No valid session: log in first");
                switch (path)
                {
                    // rankings
                    case "userscore": return UpdateScore(me, q, now);
                    case "ranking": return Ranking(q, now, null);
                    case "ranking/friends": return Ranking(q, now, FriendRankingIds(me, q));
                    case "ranking/position": return Position(me, q, now, false);
                    case "history/position": return Position(me, q, now, true);
                    case "ranking/totalPlayers":
                        return new JsonObject { ["totalplayers"] = RankingOf(Data.RankingKey(S(q, "eventid"), now)).Count };
                    // events and challenges
                    case "events": return EventList(q, now);
                    case "events/status": return new JsonObject { ["status"] = Data.StatusOf(S(q, "eventid"), now) };
                    case "user/get/challenges": return Challenges(me, q);
                    case "user/update/challenges": return UpdateChallenge(me, q);
                    case "config/event": return EventConf(q);
                    // player data
                    case "user/get/data": return PlayerData(me);
                    case "user/update/data": return UpdatePlayerData(me, q);
                    case "user/init/priority": me.userdata["onlinePriority"] = false; return Ok();
                    case "user/duplicate": return Result(FindByName(S(q, "name"), me) != null ? "true" : "false");
                    case "profile/put": me.profile = S(q, "profile") ?? string.Empty; return Ok();
                    case "saveActionLog":
                        me.log.Add(Stamp(q, me, now));
                        if (me.log.Count > 1000) me.log.RemoveAt(0);
                        return Ok();
                    // chips
                    case "chips/send": return SendChip(me, q);
                    case "chips/multiple": return SendChips(me, q);
                    case "chips/collect": return CollectChip(me, q);
                    case "chips/get": return GetChips(me);
                    // friends
                    case "friend/request/send": return SendRequest(me, q);
                    case "friend/request/update": return UpdateRequest(me, q);
                    case "friend/request/get": return GetRequests(me);
                    // shop, live ops, deals
                    case "user/add/iap":
                    case "receipt/validate":
                        me.log.Add(Stamp(q, me, now));
                        return Result("INVALID"); // no store pays here: every receipt is refused
                    case "liveops/get": return LiveOps(me);
                    case "liveops/buy": return BuyLiveOp(me, q, now);
                    case "deals/get": return Deals(q, now);
                }
                throw new ApiException(404, "NotFound", "No such path: " + path);
            }
        }

        //---------- helpers
        static string S(JsonObject q, string key)
        {
            JsonNode n = q[key];
            if (n == null) return null;
            return n.GetValueKind() == System.Text.Json.JsonValueKind.String ? (string)n : n.ToJsonString();
        }

        static int I(JsonObject q, string key)
        {
            JsonNode n = q[key];
            if (n == null) return 0;
            if (n.GetValueKind() == System.Text.Json.JsonValueKind.String) { int.TryParse((string)n, out int v); return v; }
            return (int)Math.Round((double)n);
        }

        static double D(JsonObject q, string key)
        {
            JsonNode n = q[key];
            if (n == null) return 0;
            if (n.GetValueKind() == System.Text.Json.JsonValueKind.String) { double.TryParse((string)n, out double v); return v; }
            return (double)n;
        }

        static bool B(JsonObject q, string key)
        {
            JsonNode n = q[key];
            if (n == null) return false;
            var kind = n.GetValueKind();
            if (kind == System.Text.Json.JsonValueKind.True) return true;
            if (kind == System.Text.Json.JsonValueKind.Number) return (double)n != 0;
            if (kind == System.Text.Json.JsonValueKind.String) return string.Equals((string)n, "true", StringComparison.OrdinalIgnoreCase);
            return false;
        }

        static List<int> Ints(JsonObject q, string key)
        {
            var list = new List<int>();
            if (q[key] is JsonArray a)
                foreach (JsonNode n in a)
                    if (n != null) list.Add((int)Math.Round((double)n));
            return list;
        }

        static JsonObject Result(string result) { return new JsonObject { ["result"] = result }; }
        static JsonObject Ok() { return Result("OK"); }

        static JsonObject Stamp(JsonObject q, Player me, DateTime now)
        {
            var o = (JsonObject)q.DeepClone();
            o["_player"] = me.id;
            o["_time"] = now;
            return o;
        }

        Player ById(int id) { return Players.Find(p => p.id == id); }

        Player FindByName(string name, Player except)
        {
            if (string.IsNullOrWhiteSpace(name) || string.Equals(name.Trim(), Guest, StringComparison.OrdinalIgnoreCase))
                return null;
            return Players.Find(p => p != except && string.Equals(p.name, name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        static JsonObject Friend(Player p)
        {
            if (p == null)
                return new JsonObject { ["id"] = 0, ["beuid"] = "", ["name"] = "", ["fbid"] = "", ["gpuid"] = "" };
            return new JsonObject { ["id"] = p.id, ["beuid"] = p.beuid, ["name"] = p.name, ["fbid"] = p.fbid, ["gpuid"] = p.gpuid };
        }

        static (int, int) Pair(int a, int b) { return a < b ? (a, b) : (b, a); }
        bool AreFriends(int a, int b) { return _friendships.Contains(Pair(a, b)); }
        List<Player> FriendsOf(Player me)
        {
            return Players.Where(p => p != me && AreFriends(me.id, p.id)).ToList();
        }

        //---------- login
        JsonNode Login(JsonObject q, DateTime now)
        {
            string loginid = S(q, "loginid");
            Player me = string.IsNullOrEmpty(loginid) ? null : Players.Find(p => p.beuid == loginid);
            bool created = me == null;
            if (created)
            {
                me = new Player
                {
                    id = _nextPlayer++,
                    beuid = string.IsNullOrEmpty(loginid) ? Guid.NewGuid().ToString("N") : loginid,
                    created_at = now
                };
                Players.Add(me);
            }
            me.deviceid = S(q, "deviceid") ?? me.deviceid;
            string ticket = Guid.NewGuid().ToString("N");
            _sessions[ticket] = me;
            return new JsonObject { ["id"] = me.id, ["beuid"] = me.beuid, ["sessionticket"] = ticket, ["newlycreated"] = created };
        }

        //---------- player data
        JsonNode PlayerData(Player me)
        {
            var iaps = new JsonArray();
            return new JsonObject
            {
                ["id"] = me.id, ["beuid"] = me.beuid, ["name"] = me.name, ["fbid"] = me.fbid, ["gcuid"] = me.gcuid,
                ["gpuid"] = me.gpuid, ["deviceid"] = me.deviceid, ["ddnaid"] = me.ddnaid, ["email"] = me.email,
                ["userAB"] = me.userAB, ["created_at"] = me.created_at,
                ["userdata"] = me.userdata.DeepClone(), ["iapreceipts"] = iaps, ["liveops"] = me.liveops.DeepClone()
            };
        }

        JsonNode UpdatePlayerData(Player me, JsonObject q)
        {
            string name = S(q, "name");
            if (!string.IsNullOrWhiteSpace(name)) me.name = name.Trim();
            me.fbid = S(q, "fbid") ?? me.fbid;
            me.gcuid = S(q, "gcuid") ?? me.gcuid;
            me.gpuid = S(q, "gpuid") ?? me.gpuid;
            me.ddnaid = S(q, "ddnaid") ?? me.ddnaid;
            me.email = S(q, "email") ?? me.email;
            me.userAB = S(q, "userAB") ?? me.userAB;
            if (q["userdata"] is JsonObject data)
                foreach (var kv in data)
                    me.userdata[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
            return Ok();
        }

        //---------- rankings
        Dictionary<int, Score> RankingOf(string key)
        {
            if (!Rankings.TryGetValue(key, out var ranking))
                Rankings[key] = ranking = new Dictionary<int, Score>();
            return ranking;
        }

        static List<Score> Sorted(IEnumerable<Score> scores)
        {
            return scores.OrderByDescending(s => s.amount).ThenBy(s => s.order).ToList();
        }

        static int PositionIn(Dictionary<int, Score> ranking, int id, int eventgroup)
        {
            if (!ranking.TryGetValue(id, out var mine)) return 0;
            var list = Sorted(ranking.Values.Where(s => eventgroup <= 0 || s.eventgroup == eventgroup));
            return list.IndexOf(mine) + 1;
        }

        JsonNode UpdateScore(Player me, JsonObject q, DateTime now)
        {
            string username = S(q, "username");
            if (!string.IsNullOrWhiteSpace(username) && (string.IsNullOrEmpty(me.name) || me.name == Guest))
                me.name = username.Trim();
            var ranking = RankingOf(Data.RankingKey(S(q, "eventid"), now));
            // lastposition: the row where the player's previous score put it, counted from 0 (RankingElement compares
            // it with position - 1); a newcomer's is the row it enters at.
            bool newcomer = !ranking.TryGetValue(me.id, out var score);
            if (newcomer)
            {
                score = new Score { id = me.id, eventgroup = 1 + ranking.Count / GroupSize };
                ranking[me.id] = score;
            }
            else
            {
                score.lastposition = score.row;
            }
            score.username = string.IsNullOrWhiteSpace(username) ? me.name : username.Trim();
            score.amount = D(q, "amount");
            score.badge = I(q, "badge");
            score.order = ++_order;
            score.row = PositionIn(ranking, me.id, 0) - 1;
            if (newcomer)
                score.lastposition = score.row;
            return new JsonObject { ["eventgroup"] = score.eventgroup };
        }

        List<int> FriendRankingIds(Player me, JsonObject q)
        {
            var ids = Ints(q, "ids");
            if (ids.Count == 0) ids.AddRange(FriendsOf(me).Select(p => p.id));
            ids.Add(me.id);
            return ids;
        }

        JsonNode Ranking(JsonObject q, DateTime now, List<int> only)
        {
            var ranking = RankingOf(Data.RankingKey(S(q, "eventid"), now));
            int eventgroup = only == null ? I(q, "eventgroup") : 0;
            int count = I(q, "numresults");
            if (count <= 0) count = 100;
            var list = Sorted(ranking.Values.Where(s => (eventgroup <= 0 || s.eventgroup == eventgroup) && (only == null || only.Contains(s.id))));
            var board = new JsonArray();
            foreach (Score s in list.Take(count))
                board.Add(new JsonObject
                {
                    ["id"] = s.id, ["username"] = s.username, ["amount"] = s.amount, ["badge"] = s.badge, ["lastposition"] = s.lastposition
                });
            return new JsonObject { ["leaderboard"] = board };
        }

        JsonNode Position(Player me, JsonObject q, DateTime now, bool history)
        {
            string beuid = S(q, "beuid");
            Player who = string.IsNullOrEmpty(beuid) ? me : (Players.Find(p => p.beuid == beuid) ?? me);
            string eventid = S(q, "eventid");
            int group = I(q, "eventgroup");
            int position = 0;
            if (history)
            {
                // The last position of a finished period: last week's for a weekly tournament.
                string previous = Data.RankingKey(eventid, now, true);
                if (Rankings.TryGetValue(previous, out var last))
                    position = PositionIn(last, who.id, group);
            }
            if (position == 0)
                position = PositionIn(RankingOf(Data.RankingKey(eventid, now)), who.id, group);
            return new JsonObject { ["position"] = position };
        }

        //---------- events, challenges, configurations
        JsonNode EventList(JsonObject q, DateTime now)
        {
            string eventid = S(q, "eventid"), type = S(q, "type");
            var events = new JsonArray();
            foreach (JsonObject ev in Data.Events)
            {
                if (!string.IsNullOrEmpty(eventid) && !string.Equals((string)ev["eventid"], eventid, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!string.IsNullOrEmpty(type) && !string.Equals((string)ev["type"], type, StringComparison.OrdinalIgnoreCase))
                    continue;
                events.Add(Data.EventItem(ev, now));
            }
            return new JsonObject { ["events"] = events };
        }

        JsonNode Challenges(Player me, JsonObject q)
        {
            string beuid = S(q, "beuid");
            Player who = string.IsNullOrEmpty(beuid) ? me : (Players.Find(p => p.beuid == beuid) ?? me);
            string eventid = S(q, "eventid") ?? string.Empty;
            who.challenges.TryGetValue(eventid, out var progress);
            JsonArray list = Data.ChallengesOf(eventid);
            foreach (JsonNode c in list)
            {
                string id = (string)c["challengeid"];
                c["currentvalue"] = progress != null && id != null && progress.TryGetValue(id, out int v) ? v : 0;
            }
            return new JsonObject { ["challenges"] = list };
        }

        JsonNode UpdateChallenge(Player me, JsonObject q)
        {
            string eventid = S(q, "eventid") ?? string.Empty, id = S(q, "challengeid");
            if (string.IsNullOrEmpty(id))
                throw new ApiException(400, "InvalidRequest", "challengeid is missing");
            if (!me.challenges.TryGetValue(eventid, out var progress))
                me.challenges[eventid] = progress = new Dictionary<string, int>();
            progress[id] = I(q, "value");
            return Ok();
        }

        JsonNode EventConf(JsonObject q)
        {
            string jsonid = S(q, "jsonid");
            string json = Data.EventJson(jsonid), xml = Data.LevelXml();
            if (json == null || xml == null)
                throw new ApiException(404, "NotFound", "No configuration for event theme '" + jsonid + "'");
            return new JsonObject
            {
                ["jsonid"] = jsonid,
                ["version"] = Data.JsonVersionOf(jsonid),
                ["json"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(json)),
                ["xml"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml))
            };
        }

        //---------- chips
        static JsonObject ChipJson(ChipRecord c)
        {
            return new JsonObject
            {
                ["id"] = c.id, ["sender_id"] = c.sender_id, ["destiny_id"] = c.destiny_id, ["numchips"] = c.numchips,
                ["status"] = c.status, ["time_expires"] = c.time_expires, ["time_collect_expires"] = c.time_collect_expires
            };
        }

        ChipRecord NewChip(Player me, int destiny, JsonObject q)
        {
            if (destiny == me.id || ById(destiny) == null)
                return null;
            var chip = new ChipRecord
            {
                id = _nextChip++, sender_id = me.id, destiny_id = destiny, numchips = I(q, "numchips"), status = WaitCollect,
                time_expires = D(q, "time_expires"), time_collect_expires = D(q, "time_collect_expires")
            };
            Chips.Add(chip);
            return chip;
        }

        JsonNode SendChip(Player me, JsonObject q)
        {
            return Result(NewChip(me, I(q, "destiny_id"), q) != null ? "OK" : "NOT_FOUND");
        }

        JsonNode SendChips(Player me, JsonObject q)
        {
            var sent = new JsonArray();
            foreach (int destiny in Ints(q, "ids").Distinct())
            {
                ChipRecord chip = NewChip(me, destiny, q);
                if (chip != null) sent.Add(ChipJson(chip));
            }
            return new JsonObject { ["numsent"] = sent.Count, ["chips"] = sent };
        }

        JsonNode CollectChip(Player me, JsonObject q)
        {
            int id = I(q, "id");
            ChipRecord chip = Chips.Find(c => c.id == id && c.destiny_id == me.id);
            if (chip == null) return Result("NOT_FOUND");
            if (chip.status != WaitCollect) return Result("ALREADY_COLLECTED");
            chip.status = Collected;
            return Ok();
        }

        JsonNode GetChips(Player me)
        {
            var received = new JsonArray();
            foreach (ChipRecord c in Chips.Where(c => c.destiny_id == me.id && c.status == WaitCollect))
                received.Add(ChipJson(c));
            var sent = new JsonArray();
            foreach (var last in Chips.Where(c => c.sender_id == me.id).GroupBy(c => c.destiny_id))
                sent.Add(ChipJson(last.OrderBy(c => c.id).Last()));
            return new JsonObject { ["received"] = received, ["sent"] = sent };
        }

        //---------- friends
        JsonObject RequestJson(FriendRequest r)
        {
            return new JsonObject
            {
                ["id"] = r.id, ["sender"] = Friend(ById(r.sender_id)), ["receiver"] = Friend(ById(r.receiver_id)), ["status"] = r.status
            };
        }

        JsonNode SendRequest(Player me, JsonObject q)
        {
            string beuid = S(q, "beuid");
            Player to = !string.IsNullOrEmpty(beuid) ? Players.Find(p => p.beuid == beuid && p != me) : FindByName(S(q, "name"), me);
            if (to == null)
                return Result("NOT_FOUND");
            if (AreFriends(me.id, to.id) || Requests.Exists(r => r.status == 0 &&
                    ((r.sender_id == me.id && r.receiver_id == to.id) || (r.sender_id == to.id && r.receiver_id == me.id))))
                return Result("PENDING");
            Requests.Add(new FriendRequest { id = _nextRequest++, sender_id = me.id, receiver_id = to.id, status = 0 });
            return Ok();
        }

        JsonNode UpdateRequest(Player me, JsonObject q)
        {
            int id = I(q, "id");
            bool accept = B(q, "accept");
            FriendRequest r = Requests.Find(x => x.id == id && x.status == 0 && (x.receiver_id == me.id || (!accept && x.sender_id == me.id)));
            if (r == null)
            {
                // No request: deleting a friend by beuid ends the friendship.
                Player other = Players.Find(p => p.beuid == S(q, "beuid"));
                if (!accept && other != null && _friendships.Remove(Pair(me.id, other.id)))
                    return Ok();
                return Result("NOT_FOUND");
            }
            r.status = accept ? 1 : 2;
            if (accept)
                _friendships.Add(Pair(r.sender_id, r.receiver_id));
            return Ok();
        }

        JsonNode GetRequests(Player me)
        {
            var sent = new JsonArray();
            var received = new JsonArray();
            foreach (FriendRequest r in Requests.Where(r => r.status == 0))
            {
                if (r.sender_id == me.id) sent.Add(RequestJson(r));
                else if (r.receiver_id == me.id) received.Add(RequestJson(r));
            }
            var friends = new JsonArray();
            foreach (Player p in FriendsOf(me)) friends.Add(Friend(p));
            return new JsonObject { ["sent"] = sent, ["received"] = received, ["friends"] = friends };
        }

        //---------- live ops, deals
        bool Bought(Player me, JsonNode op)
        {
            string liveopId = (string)op["liveop_id"];
            return me.liveops.Any(x => (string)x["liveop_id"] == liveopId);
        }

        JsonNode LiveOps(Player me)
        {
            var list = new JsonArray();
            foreach (JsonNode op in Data.LiveOps())
            {
                if ((int?)op["uses"] == 1 && Bought(me, op))
                    continue; // a single-use offer this player has bought already
                list.Add(op.DeepClone());
            }
            return new JsonObject { ["liveops"] = list };
        }

        JsonNode BuyLiveOp(Player me, JsonObject q, DateTime now)
        {
            string id = S(q, "id");
            JsonNode op = Data.LiveOps().FirstOrDefault(o => (string)o["id"] == id || (string)o["liveop_id"] == id);
            if (op == null)
                return Result("NOT_FOUND");
            me.liveops.Add(new JsonObject { ["liveop_id"] = (string)op["liveop_id"], ["date"] = now });
            return Ok();
        }

        JsonNode Deals(JsonObject q, DateTime now)
        {
            int level = I(q, "businesslevel");
            var all = Data.Deals();
            var mine = all.Where(d => (int?)d["businesslevel"] == level).ToList();
            if (mine.Count == 0)
                mine = all.Where(d => ((int?)d["businesslevel"] ?? 0) == 0).ToList();
            var deals = new JsonArray();
            foreach (JsonNode d in mine)
            {
                int index = (int?)d["businesindex"] ?? 0;
                deals.Add(new JsonObject
                {
                    ["dealtoken"] = "DEAL_" + level + "_" + index + "_" + now.ToString("yyyyMMdd"),
                    ["businesindex"] = index,
                    ["price"] = (int?)d["price"] ?? 0,
                    ["duration"] = (double?)d["duration"] ?? 3600,
                    ["booster"] = (double?)d["booster"] ?? 0
                });
            }
            return new JsonObject { ["deals"] = deals };
        }
    }
}
