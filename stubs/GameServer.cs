// Stand-in for the game's server: an HttpListener on 127.0.0.1 at a port it picks, one player in
// memory, and the master texts and a new pet's first words from GameServerData.json.
//
// Word classes (UserCharacterWordModelManager.Hinshi numbers), a plain rule on each word's ending:
// in Japanese script, ending in い an adjective (2), in an u-row kana a verb (1), else a noun (4);
// any other word, ending in "ly" an adverb (5), in "ing" or "ed" with five letters or more a verb (1),
// in "ful", "ous", "ive" or "able" an adjective (2), else a noun (4).
// A word holding Japanese script is of region "jp", any other of "en".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer : IDisposable
{
    public string url;
    HttpListener listener = new HttpListener();
    JsonNode data;
    JsonArray masterText = new JsonArray();
    JsonArray words = new JsonArray();
    JsonObject userMap;
    int tweetCount;

    public GameServer(int tutorialProgress, int gems)
    {
        data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData.json")));
        foreach (var text in data["master_text"].AsObject())
        {
            masterText.Add(new JsonObject { ["text_id"] = text.Key, ["region"] = "en", ["text"] = text.Value[0].DeepClone() });
            masterText.Add(new JsonObject { ["text_id"] = text.Key, ["region"] = "jp", ["text"] = text.Value[1].DeepClone() });
        }
        foreach (var word in data["user_character_word"].AsArray()) addWord(word.DeepClone().AsObject());
        userMap = new JsonObject
        {
            ["user_id"] = 1, ["tutorial_progress"] = tutorialProgress, ["crystal"] = 0, ["crystal_free"] = gems,
            ["transfer_code"] = string.Empty, ["transfer_version"] = 0, ["ad_count"] = 0, ["last_ad_at"] = 0
        };
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    void serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            JsonObject reply;
            lock (this) reply = answer(context.Request.Url.Segments.Last(), body.Length == 0 ? null : JsonNode.Parse(body));
            context.Response.StatusCode = reply == null ? 404 : 200;
            var bytes = Encoding.UTF8.GetBytes(reply == null ? "{}" : reply.ToJsonString());
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    JsonObject answer(string api, JsonNode input)
    {
        var reply = new JsonObject();
        switch (api)
        {
            case "home":
                reply["user_map"] = userMap.DeepClone();
                reply["user_character_word"] = words.DeepClone();
                reply["master_text"] = masterText.DeepClone();
                return reply;
            case "post":
                tweetCount++;
                reply["user_tweet_record"] = new JsonObject { ["learn"] = 0, ["favorite"] = 0, ["retweet"] = 0, ["tweet_count"] = tweetCount };
                return reply;
            case "my_tweets":
                var characterId = (int)input["character_id"];
                var learned = new JsonArray();
                foreach (var word in ((string)input["tweet"]).Split(new[] { "||||", " " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (words.Any(w => (int)w["character_id"] == characterId && (string)w["word"] == word)) continue;
                    var item = new JsonObject { ["character_id"] = characterId, ["region"] = region(word), ["hinshi"] = hinshi(word), ["word"] = word };
                    learned.Add(addWord(item).DeepClone());
                }
                var cost = number("state_character_list_latest_tweet_crystal");
                var fromFree = Math.Min(cost, (int)userMap["crystal_free"]);
                userMap["crystal_free"] = (int)userMap["crystal_free"] - fromFree;
                userMap["crystal"] = (int)userMap["crystal"] - (cost - fromFree);
                reply["learn_word_count"] = learned.Count;
                reply["word_analysis"] = learned;
                reply["user_character_word"] = words.DeepClone();
                reply["user_map"] = userMap.DeepClone();
                return reply;
            case "ad_check":
                var lastAd = DateTimeOffset.FromUnixTimeSeconds((int)userMap["last_ad_at"]).ToLocalTime().Date;
                reply["can_watch_ad"] = lastAd != DateTime.Today;
                return reply;
            case "ad_watch":
                userMap["crystal_free"] = (int)userMap["crystal_free"] + number("state_home_ad_crystal");
                userMap["ad_count"] = (int)userMap["ad_count"] + 1;
                userMap["last_ad_at"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                reply["user_map"] = userMap.DeepClone();
                return reply;
        }
        return null;
    }

    JsonObject addWord(JsonObject word)
    {
        word["id"] = words.Count + 1;
        words.Add(word);
        return word;
    }

    int number(string textId)
    {
        return int.Parse((string)data["master_text"][textId][0]);
    }

    static bool japanese(char c)
    {
        return (c >= '\u3040' && c <= '\u30ff') || (c >= '\u4e00' && c <= '\u9fff');
    }

    static string region(string word)
    {
        return word.Any(japanese) ? "jp" : "en";
    }

    static int hinshi(string word)
    {
        if (word.Any(japanese))
        {
            return word.EndsWith("い") ? 2 : "うくぐすつぬぶむる".Contains(word[word.Length - 1]) ? 1 : 4;
        }
        if (word.EndsWith("ly")) return 5;
        if (word.Length >= 5 && (word.EndsWith("ing") || word.EndsWith("ed"))) return 1;
        return new[] { "ful", "ous", "ive", "able" }.Any(word.EndsWith) ? 2 : 4;
    }
}
