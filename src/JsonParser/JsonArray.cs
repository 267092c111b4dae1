using System.Collections;

namespace JsonParser
{
    /// <summary>
    /// A JSON array: an ArrayList whose items are tables, arrays, strings, numbers, booleans or null.
    /// </summary>
    public class JsonArray : ArrayList
    {
    }
}
