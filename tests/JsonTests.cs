/*
 * Checks the game's JSON decoder and request writer. Json.Decode returns an IJsonResult whose
 * runtime type is JsonObject for a well-formed top-level object, and ToObject then gives that
 * object; for the malformed or non-object answers tested here it gives null. Values are read
 * through typed getters that return nullable results. The request test builds nested
 * JsonParser.JsonTable and JsonArray values, writes them with ToJson, and decodes the text again
 * to compare.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The game's JSON classes: decoding server answers, writing requests, and malformed answers.
/// </summary>
public class JsonTests
{
    [Fact]
    public void ServerAnswerIsReadAsTheCallbacksReadIt()
    {
        // A user__initGame / user__statusUpdate / relations__getVisitLog mix.
        string answer = "{ \"items\": [ {\"id\": 1, \"name\": \"Wheat \\\"gold\\\"\\n\\u00e9\\/\", \"category\": \"crop\","
            + " \"thrashReward\": 1.5e0, \"harvest_xp\": -2, \"event\": null} ],"
            + " \"marketFee\": 0.1, \"loginbonus\": true, \"sysNewsIds\": [3, 14],"
            + " \"list\": {\"2016-01-02\": {\"user\": true, \"friend\": false}},"
            + " \"new\": \"1\", \"groupRequests\": \"1\", \"recipes\": [] }";

        IJsonResult result = Json.Decode(answer);

        Assert.Equal(typeof(JsonObject), result.GetType());
        JsonObject data = result.ToObject();
        List<string> names = new List<string>();
        foreach (JsonObject entry in data.GetArray("items"))
        {
            Assert.Equal(1, entry.GetInt("id").Value);
            Assert.Equal(-2, entry.GetInt("harvest_xp").Value);
            // 1.5e0 is read as the double 1.5, which compares equal to 1.5f after the cast.
            Assert.Equal(1.5f, (float)entry.GetDouble("thrashReward").Value);
            Assert.True(entry.ContainsKey("event"));
            // A key holding null is present but its getter gives null, so only ContainsKey tells a
            // null value from a missing key.
            Assert.Null(entry.GetInt("event"));
            names.Add(entry.GetString("name"));
        }
        // The escapes decode to quote marks, a newline, é, and a plain slash from \/.
        Assert.Equal(new[] { "Wheat \"gold\"\n\u00e9/" }, names);
        Assert.Equal(0.1, data.GetDouble("marketFee").Value);
        Assert.True(data.GetBool("loginbonus").Value);
        Assert.Equal(14, data.GetArray("sysNewsIds").GetInt(1).Value);
        Assert.Empty(data.GetArray("recipes"));
        Assert.Equal("1", data.GetString("new"));
        // The string "1" under groupRequests still comes back from GetInt as 1, so the integer
        // getter converts numeric strings.
        Assert.Equal(1, data.GetInt("groupRequests") ?? 0);

        JsonObject visits = data.GetObject("list");
        foreach (var key in visits.Keys)
        {
            Assert.Equal("2016-01-02", key.ToString());
            Assert.True(visits.GetObject(key.ToString()).ContainsValue(false));
        }
        // ContainsValue looks only at direct values: the nested visit entry holds false, but the
        // top-level object has no false of its own.
        Assert.False(data.ContainsValue(false));

        // Missing keys give null rather than throwing.
        Assert.False(data.ContainsKey("ssid"));
        Assert.Null(data.GetInt("ssid"));
        Assert.Null(data.GetString("ssid"));
        Assert.Null(data.GetArray("ssid"));
        Assert.Null(data.GetObject("ssid"));
    }

    [Fact]
    public void RequestTableIsWrittenAndReadBack()
    {
        // Shaped like NetworkRequests' batch__processCalls and messages__deleteMultiple requests.
        JsonArray ids = new JsonArray();
        ids.Add(7);
        ids.Add(-12);
        JsonParser.JsonTable inner = new JsonParser.JsonTable();
        inner.Add("request", "production__collect");
        inner.Add("requestID", 0);
        JsonArray requests = new JsonArray();
        requests.Add(inner);
        JsonParser.JsonTable parameter = new JsonParser.JsonTable();
        // A null value is written out and read back as a present key whose value is null.
        parameter.Add("ssid", null);
        // Quotes, a backslash, an apostrophe, a newline, a tab and a non-ASCII letter must all
        // survive ToJson followed by Decode.
        parameter.Add("name", "Tom \"T\" \\ O'Neil\n\tü");
        parameter.Add("onStart", true);
        parameter.Add("ids", ids);
        parameter.Add("requests", requests);
        JsonParser.JsonTable request = new JsonParser.JsonTable();
        request.Add("request", "batch__processCalls");
        request.Add("data", parameter);

        JsonObject decoded = Json.Decode(request.ToJson()).ToObject();

        Assert.Equal("batch__processCalls", decoded.GetString("request"));
        JsonObject data = decoded.GetObject("data");
        Assert.True(data.ContainsKey("ssid"));
        Assert.Null(data.GetString("ssid"));
        Assert.Equal("Tom \"T\" \\ O'Neil\n\tü", data.GetString("name"));
        Assert.True(data.GetBool("onStart").Value);
        Assert.Equal(-12, data.GetArray("ids").GetInt(1).Value);
        // The array indexer returns an untyped element, so the nested request is cast to
        // JsonObject.
        JsonObject batched = (JsonObject)data.GetArray("requests")[0];
        Assert.Equal("production__collect", batched.GetString("request"));
        Assert.Equal(0, batched.GetInt("requestID").Value);
    }

    [Theory]
    [InlineData("{\"coins\": 5")]
    [InlineData("{\"coins\": 5,}")]
    [InlineData("{\"name\": \"a\\q\"}")]
    [InlineData("{} {}")]
    [InlineData("[{\"coins\": 5}]")]
    public void AnswerThatIsNotAnObjectIsNoJsonObject(string answer)
    {
        IJsonResult result = Json.Decode(answer);

        Assert.NotEqual(typeof(JsonObject), result.GetType());
        // Callers spot a bad answer by a null from ToObject rather than by catching an exception.
        Assert.Null(result.ToObject());
    }
}
