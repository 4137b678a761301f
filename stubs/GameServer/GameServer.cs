// Stand-in for the game's own server: the commands GameServerHelper (and MailManager) post to urlCommon, the time
// service under urlGeneral, and the asset host (GameConfig.ServerAssetsUrl) served from a folder. It answers from a
// world file (world.json beside it: friends and their maps, events on offer, the balloon event's bots, mails,
// wishing-tree taps, a copy of the player, the lowest app version it takes), re-read when it changes, and from what
// the game has sent it (gifts sent and asked, feedback, time offsets; the mails accepted and the player's saved copy,
// kept in a state file across runs when given); an accepted gift is acknowledged. Reached in-process through the
// engine stand-in's UrlLoader.Handler, which the Player (--server, --assets DIR) and tests set with Attach; nothing
// else is reached.
// The tracker's events (posted to Tracker.baseUrl) are logged one a line, as the commands are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

public class GameServer
{
    private readonly string _worldFile;
    private JsonObject _world;
    private DateTime _worldTime;

    // What the game has sent, by player uid.
    private readonly Dictionary<string, HashSet<string>> _giftsSent = new Dictionary<string, HashSet<string>>();
    public readonly Dictionary<string, HashSet<string>> GiftsAsked = new Dictionary<string, HashSet<string>>();
    public readonly List<string> Feedback = new List<string>();
    private readonly Dictionary<string, long> _timeOffsets = new Dictionary<string, long>();
    // By uid: the mails accepted ("acceptedMails") and the user's saved copy ("users"); in _stateFile when there is one.
    private readonly string _stateFile;
    private readonly JsonObject _state;

    public GameServer(string worldFile, string stateFile = null)
    {
        _worldFile = worldFile;
        _stateFile = stateFile;
        _state = stateFile != null && File.Exists(stateFile) ? JsonNode.Parse(File.ReadAllText(stateFile)).AsObject()
            : new JsonObject { ["acceptedMails"] = new JsonObject(), ["users"] = new JsonObject() };
    }

    private void SaveState()
    {
        if (_stateFile != null)
            File.WriteAllText(_stateFile, _state.ToJsonString());
    }

    // The file beside this project in the repository holding Assets/.
    public static string DefaultWorldFile(string assetsPath)
    {
        return Path.Combine(Path.GetDirectoryName(assetsPath.TrimEnd('/', '\\')), "stubs", "GameServer", "world.json");
    }

    // Hands the game's hosts to the server (null: they stay offline) and the asset host to assetsDir (null: offline).
    public static void Attach(GameServer server, string assetsDir)
    {
        UrlLoader.Handler = (string url, byte[] body, Dictionary<string, string> headers, Dictionary<string, string> responseHeaders, out long code) =>
        {
            code = 0;
            GameServerHelper helper = GameServerHelper.Instance;
            if (server != null && helper != null)
            {
                if (url == helper.urlCommon)
                    return server.Command(body, headers, responseHeaders, helper.signKey, out code);
                if (url.StartsWith(helper.urlGeneral + "/", StringComparison.Ordinal))
                    return server.TimeService(url.Substring(helper.urlGeneral.Length), out code);
                Tracker tracker = helper.GetComponent<Tracker>();
                if (tracker != null && url == tracker.baseUrl)
                    return server.Track(body, headers, tracker.signKey, out code);
            }
            if (assetsDir != null && url.StartsWith(GameConfig.ServerAssetsUrl, StringComparison.Ordinal))
            {
                string path = Path.Combine(assetsDir, Uri.UnescapeDataString(url.Substring(GameConfig.ServerAssetsUrl.Length)));
                code = File.Exists(path) ? 200 : 404;
                return code == 200 ? File.ReadAllBytes(path) : null;
            }
            return null;
        };
    }

    private JsonObject World
    {
        get
        {
            DateTime time = File.GetLastWriteTimeUtc(_worldFile);
            if (_world == null || time != _worldTime)
            {
                _world = JsonNode.Parse(File.ReadAllText(_worldFile)).AsObject();
                _worldTime = time;
            }
            return _world;
        }
    }

    private static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    private static string Md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(new UTF8Encoding(false).GetBytes(text))).ToLowerInvariant();
    }

    // The body's text when its "sign" header is the MD5 of it and the key, else null.
    private static string Signed(byte[] body, Dictionary<string, string> headers, string signKey)
    {
        string message = body != null ? Encoding.UTF8.GetString(body) : string.Empty;
        string sign = null;
        if (headers != null)
            headers.TryGetValue("sign", out sign);
        return sign == Md5(message + signKey) ? message : null;
    }

    // A signed JSON message in, a signed JSON reply out: "ret" 0 and the command's fields, or "ret" 1 for a
    // message whose sign doesn't match or an unknown command.
    private byte[] Command(byte[] body, Dictionary<string, string> headers, Dictionary<string, string> responseHeaders, string signKey, out long code)
    {
        code = 200;
        string message = Signed(body, headers, signKey);
        JsonObject reply = new JsonObject { ["ret"] = 1 };
        if (message != null)
        {
            JsonObject request = JsonNode.Parse(message).AsObject();
            string cmd = (string)request["cmd"];
            JsonObject answer = Answer(cmd, request, headers);
            Debug.Log("[GameServer] " + cmd + (answer == null ? ": unknown command" : ""));
            if (answer != null)
                reply = answer;
        }
        string text = reply.ToJsonString();
        responseHeaders["sign"] = Md5(text + signKey);
        return Encoding.UTF8.GetBytes(text);
    }

    // The tracker's post: a signed JSON message whose items each hold an action, the player's level and the values
    // v1, v2...; each item is logged as "[GameServer] track <action> <level>: v1, v2...". A wrong sign answers 400.
    private byte[] Track(byte[] body, Dictionary<string, string> headers, string signKey, out long code)
    {
        string message = Signed(body, headers, signKey);
        code = message != null ? 200 : 400;
        if (message == null)
            return null;
        foreach (JsonNode item in JsonNode.Parse(message)["items"].AsArray())
        {
            List<string> values = new List<string>();
            for (int i = 1; item["v" + i] != null; i++)
                values.Add((string)item["v" + i]);
            Debug.Log("[GameServer] track " + (string)item["action"] + " " + (int)item["level"] + ": " + string.Join(", ", values));
        }
        return Encoding.UTF8.GetBytes("{\"ret\":0}");
    }

    private static HashSet<string> Of(Dictionary<string, HashSet<string>> sets, string uid)
    {
        if (!sets.TryGetValue(uid, out HashSet<string> set))
            sets[uid] = set = new HashSet<string>();
        return set;
    }

    private static JsonArray Strings(IEnumerable<string> values)
    {
        return new JsonArray(values.Select(v => (JsonNode)v).ToArray());
    }

    private JsonObject Answer(string cmd, JsonObject request, Dictionary<string, string> headers)
    {
        string uid = (string)request["uid"] ?? string.Empty;
        JsonObject world = World;
        JsonObject reply = new JsonObject { ["ret"] = 0 };
        switch (cmd)
        {
            case "save":
            {
                // An app below the world's minVersion saves nothing; a save that doesn't follow the server's copy of the
                // user (its own last save, else the world's user) gets that copy back.
                if (int.Parse(headers["version"]) < ((int?)world["minVersion"] ?? 0))
                    return new JsonObject { ["ret"] = GameServerHelper.RetVersionLow };
                JsonNode copy = _state["users"][uid] ?? world["user"];
                int syncNum = (int)request["syncNum"];
                if (copy != null && (int?)copy["syncNum"] != syncNum)
                    return new JsonObject { ["ret"] = GameServerHelper.RetSyncConflict, ["data"] = copy.DeepClone() };
                JsonObject data = JsonNode.Parse((string)request["data"]).AsObject();
                data["syncNum"] = syncNum + 1;
                reply["syncNum"] = syncNum + 1;
                _state["users"][uid] = data;
                SaveState();
                break;
            }
            case "acceptGift":
                break;
            case "getIfSrUsesr":
                reply["srVersion"] = string.Empty;
                break;
            case "getFriendList":
                reply["friends"] = new JsonArray(world["friends"].AsArray().Select(f => (JsonNode)new JsonObject
                {
                    ["uid"] = f["uid"]?.DeepClone(), ["name"] = f["name"]?.DeepClone(), ["fbId"] = f["fbId"]?.DeepClone(),
                    ["fbName"] = f["fbName"]?.DeepClone(), ["level"] = f["level"]?.DeepClone(),
                    ["avatarId"] = f["avatarId"]?.DeepClone(), ["maxRoom"] = f["maxRoom"]?.DeepClone(),
                }).ToArray());
                goto case "getFrequentlyUpdateData";
            case "getFrequentlyUpdateData":
                reply["giftSended"] = Strings(Of(_giftsSent, uid));
                reply["giftAsked"] = Strings(Of(GiftsAsked, uid));
                break;
            case "getWishingTreeTaps":
                reply["taps"] = world["wishingTreeTaps"]?.DeepClone() ?? 0;
                break;
            case "visit":
            {
                string vid = (string)request["vid"];
                JsonNode friend = world["friends"].AsArray().FirstOrDefault(f => (string)f["uid"] == vid);
                if (friend == null)
                    return new JsonObject { ["ret"] = 2 };
                JsonObject data = (friend["map"]?.DeepClone() as JsonObject) ?? new JsonObject();
                data["vid"] = vid;
                data["vfbId"] = friend["fbId"]?.DeepClone();
                data["vfbName"] = friend["fbName"]?.DeepClone();
                reply["data"] = data;
                break;
            }
            case "sendGift":
            case "askGift":
            {
                string[] friends = request["friends"].AsArray().Select(f => (string)f).ToArray();
                Of(cmd == "sendGift" ? _giftsSent : GiftsAsked, uid).UnionWith(friends);
                Debug.Log("[GameServer] " + cmd + " to " + string.Join(", ", friends));
                break;
            }
            case "uploadFeedback":
                Feedback.Add((string)request["content"]);
                Debug.Log("[GameServer] feedback: " + (string)request["content"]);
                break;
            case "getEventCRobotsInfo":
            {
                int count = (int)request["count"];
                reply["robots"] = new JsonArray(world["robots"].AsArray().Take(count)
                    .Select(name => (JsonNode)new JsonObject { ["name"] = name.DeepClone(), ["fbID"] = string.Empty }).ToArray());
                break;
            }
            case "getVaildActivityIDs":
                reply["activityIDs"] = new JsonArray(Offered(world).Select(e => (JsonNode)new JsonObject
                {
                    ["activityID"] = e["activityID"].DeepClone(), ["type"] = e["type"].DeepClone(),
                }).ToArray());
                break;
            case "getActivityInfo":
            {
                HashSet<int> ids = new HashSet<int>(JsonNode.Parse((string)request["activityIDs"]).AsArray().Select(i => (int)i));
                reply["activities"] = new JsonArray(Offered(world).Where(e => ids.Contains((int)e["activityID"])).Select(e =>
                {
                    JsonObject a = e.DeepClone().AsObject();
                    a["startAt"] = Now + (long)e["start"];
                    a["endAt"] = Now + (long)e["end"];
                    a.Remove("start");
                    a.Remove("end");
                    return (JsonNode)a;
                }).ToArray());
                reply["serverTime"] = Now;
                break;
            }
            case "getMailList":
                reply["mails"] = new JsonArray(Mails(world, uid).Select(m => m.DeepClone()).ToArray());
                break;
            case "acceptMail":
            {
                string id = (string)request["id"];
                if (!Mails(world, uid).Any(m => (string)m["id"] == id))
                    return new JsonObject { ["ret"] = 2 };
                (_state["acceptedMails"][uid] ??= new JsonArray()).AsArray().Add(id);
                SaveState();
                break;
            }
            default:
                return null;
        }
        return reply;
    }

    // The world's mails that the player has not accepted.
    private IEnumerable<JsonNode> Mails(JsonObject world, string uid)
    {
        JsonArray accepted = _state["acceptedMails"][uid]?.AsArray();
        return (world["mails"]?.AsArray() ?? new JsonArray()).Where(m => accepted == null || !accepted.Any(a => (string)a == (string)m["id"]));
    }

    // The events whose window, relative to now, holds now.
    private static IEnumerable<JsonNode> Offered(JsonObject world)
    {
        return world["events"].AsArray().Where(e => (long)e["start"] <= 0 && (long)e["end"] > 0);
    }

    // The time service: a plain number of seconds, this machine's clock plus the offset a player has set.
    private byte[] TimeService(string path, out long code)
    {
        code = 200;
        int query = path.IndexOf('?');
        Dictionary<string, string> args = new Dictionary<string, string>();
        if (query >= 0)
        {
            foreach (string pair in path.Substring(query + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            path = path.Substring(0, query);
        }
        string uid;
        args.TryGetValue("uid", out uid);
        uid = uid ?? string.Empty;
        switch (path)
        {
            case "/time/real":
                break;
            case "/time/user/offset":
                _timeOffsets[uid] = long.Parse(args["offset"]);
                break;
            case "/time/user/reset":
                _timeOffsets.Remove(uid);
                break;
            case "/time/user":
                break;
            default:
                code = 404;
                return null;
        }
        long offset;
        _timeOffsets.TryGetValue(uid, out offset);
        return Encoding.UTF8.GetBytes((Now + (path == "/time/real" ? 0 : offset)).ToString());
    }
}
