using System;
using System.Globalization;
using System.Text;

/// <summary>
/// Decodes the game server's answers. Objects become JsonObjects, arrays JsonArrays, numbers
/// doubles, and true/false/null booleans and null.
/// </summary>
public static class Json
{
    /// <summary>
    /// Stands for an answer that is not a JSON object: malformed text, an array or a bare value.
    /// </summary>
    private class NotAnObject : IJsonResult
    {
        public JsonObject ToObject()
        {
            return null;
        }
    }

    /// <summary>
    /// Decodes text that must hold one JSON object. Anything else, malformed text included, gives a
    /// result that is not a JsonObject rather than an exception.
    /// </summary>
    public static IJsonResult Decode(string text)
    {
        try
        {
            int index = 0;
            object value = ParseValue(text, ref index);
            SkipWhitespace(text, ref index);
            // Text left over after the first value, as in "{}x", also makes the answer not an
            // object.
            if (index == text.Length && value is JsonObject) return (JsonObject)value;
        }
        catch (FormatException)
        {
        }
        return new NotAnObject();
    }

    /// <summary>
    /// Anything that is not an object, array, string or literal falls through to ParseNumber, which
    /// reports the unexpected character.
    /// </summary>
    private static object ParseValue(string text, ref int index)
    {
        SkipWhitespace(text, ref index);
        char c = Peek(text, index);
        if (c == '{') return ParseObject(text, ref index);
        if (c == '[') return ParseArray(text, ref index);
        if (c == '"') return ParseString(text, ref index);
        if (Literal(text, ref index, "true")) return true;
        if (Literal(text, ref index, "false")) return false;
        if (Literal(text, ref index, "null")) return null;
        return ParseNumber(text, ref index);
    }

    private static JsonObject ParseObject(string text, ref int index)
    {
        JsonObject result = new JsonObject();
        Expect(text, ref index, '{');
        SkipWhitespace(text, ref index);
        // An empty object needs this check because the loop always reads a key first; "{"a":1,}"
        // still fails, since ParseString then meets '}'.
        if (Peek(text, index) == '}') { index++; return result; }
        do
        {
            string key = ParseString(text, ref index);
            Expect(text, ref index, ':');
            // A repeated key keeps its last value.
            result[key] = ParseValue(text, ref index);
        } while (Separator(text, ref index, '}'));
        return result;
    }

    private static JsonArray ParseArray(string text, ref int index)
    {
        JsonArray result = new JsonArray();
        Expect(text, ref index, '[');
        SkipWhitespace(text, ref index);
        if (Peek(text, index) == ']') { index++; return result; }
        do
        {
            result.Add(ParseValue(text, ref index));
        } while (Separator(text, ref index, ']'));
        return result;
    }

    /// <summary>
    /// Reads the character after an item: true for a comma, false for the closing character.
    /// </summary>
    private static bool Separator(string text, ref int index, char close)
    {
        SkipWhitespace(text, ref index);
        char c = Peek(text, index++);
        if (c != ',' && c != close) throw new FormatException("Expected ',' or '" + close + "' at " + (index - 1));
        return c == ',';
    }

    private static string ParseString(string text, ref int index)
    {
        Expect(text, ref index, '"');
        StringBuilder builder = new StringBuilder();
        for (char c = Peek(text, index++); c != '"'; c = Peek(text, index++))
        {
            if (c != '\\')
            {
                builder.Append(c);
                continue;
            }
            c = Peek(text, index++);
            if (c == 'u')
            {
                // Checks that four characters remain, so a cut-off escape raises FormatException,
                // which Decode catches, not an out-of-range error from Substring.
                Peek(text, index + 3);
                builder.Append((char)int.Parse(text.Substring(index, 4), NumberStyles.AllowHexSpecifier));
                index += 4;
            }
            else if ("\"\\/bfnrt".IndexOf(c) >= 0) builder.Append("\"\\/\b\f\n\r\t"["\"\\/bfnrt".IndexOf(c)]);
            else throw new FormatException("Unknown escape \\" + c + " at " + (index - 1));
        }
        return builder.ToString();
    }

    private static double ParseNumber(string text, ref int index)
    {
        int start = index;
        while (index < text.Length && "+-0123456789.eE".IndexOf(text[index]) >= 0) index++;
        double number;
        // Only the run of number characters is parsed: "-1.5e3" gives -1500, and an empty run,
        // meaning an unexpected character, fails.
        if (!double.TryParse(text.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            throw new FormatException("Unexpected character at " + start);
        return number;
    }

    private static bool Literal(string text, ref int index, string word)
    {
        // A word cut off by the end of the text, such as "tru", does not match.
        if (string.CompareOrdinal(text, index, word, 0, word.Length) != 0) return false;
        index += word.Length;
        return true;
    }

    private static void Expect(string text, ref int index, char c)
    {
        SkipWhitespace(text, ref index);
        if (Peek(text, index) != c) throw new FormatException("Expected '" + c + "' at " + index);
        index++;
    }

    private static char Peek(string text, int index)
    {
        // The end of the text is reported as FormatException, so Decode turns unterminated input
        // into a not-object result.
        if (index >= text.Length) throw new FormatException("Unexpected end of JSON text");
        return text[index];
    }

    private static void SkipWhitespace(string text, ref int index)
    {
        while (index < text.Length && char.IsWhiteSpace(text[index])) index++;
    }
}
