using System;
using System.Globalization;

/// <summary>
/// A decoded JSON object of a server answer. Each getter gives null when the key is missing or its
/// value is JSON null; numbers are stored as doubles and converted on reading.
/// </summary>
public class JsonObject : JsonParser.JsonTable, IJsonResult
{
    public JsonObject ToObject()
    {
        return this;
    }

    /// <summary>
    /// A number or a numeric string as an int; a fraction is rounded to the nearest even int.
    /// </summary>
    public int? GetInt(string key)
    {
        return this[key] == null ? (int?)null : Convert.ToInt32(this[key], CultureInfo.InvariantCulture);
    }

    public double? GetDouble(string key)
    {
        return this[key] == null ? (double?)null : Convert.ToDouble(this[key], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A boolean, "true"/"false", or a number (zero is false).
    /// </summary>
    public bool? GetBool(string key)
    {
        return this[key] == null ? (bool?)null : Convert.ToBoolean(this[key], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A string as it is; a number or boolean as its invariant text.
    /// </summary>
    public string GetString(string key)
    {
        return this[key] == null ? null : Convert.ToString(this[key], CultureInfo.InvariantCulture);
    }

    public JsonArray GetArray(string key)
    {
        return (JsonArray)this[key];
    }

    public JsonObject GetObject(string key)
    {
        return (JsonObject)this[key];
    }
}
