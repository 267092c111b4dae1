using System;
using System.Globalization;

/// <summary>
/// A JSON array as the callbacks read it and the requests fill it: items are JsonObjects, JsonArrays,
/// strings, doubles, booleans or null.
/// </summary>
public class JsonArray : JsonParser.JsonArray
{
    /// <summary>
    /// The item at index as an int (a number or a numeric string), or null for a JSON null.
    /// </summary>
    public int? GetInt(int index)
    {
        return this[index] == null ? (int?)null : Convert.ToInt32(this[index], CultureInfo.InvariantCulture);
    }
}
