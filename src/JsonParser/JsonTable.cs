using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace JsonParser
{
    /// <summary>
    /// A JSON object: a Hashtable from keys to tables, arrays, strings, numbers, booleans or null,
    /// filled with Add and written out with ToJson.
    /// </summary>
    public class JsonTable : Hashtable
    {
        /// <summary>
        /// Writes the table and everything nested in it as JSON text. Key order follows the
        /// Hashtable, so it is not the order of Add.
        /// </summary>
        public string ToJson()
        {
            StringBuilder builder = new StringBuilder();
            Write(builder, this);
            return builder.ToString();
        }

        private static void Write(StringBuilder builder, Object value)
        {
            if (value == null) builder.Append("null");
            else if (value is String) WriteString(builder, (String)value);
            else if (value is Boolean) builder.Append((Boolean)value ? "true" : "false");
            else if (value is Hashtable)
            {
                builder.Append('{');
                string separator = "";
                foreach (DictionaryEntry entry in (Hashtable)value)
                {
                    builder.Append(separator);
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    Write(builder, entry.Value);
                    separator = ",";
                }
                builder.Append('}');
            }
            else if (value is ArrayList)
            {
                builder.Append('[');
                for (int i = 0; i < ((ArrayList)value).Count; i++)
                {
                    if (i > 0) builder.Append(',');
                    Write(builder, ((ArrayList)value)[i]);
                }
                builder.Append(']');
            }
            // Anything else is a number (int or double), written without the culture's separators.
            else builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Quotes the text, escaping quotes, backslashes and control characters.
        /// </summary>
        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                if (c == '"' || c == '\\') builder.Append('\\').Append(c);
                else if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
                else builder.Append(c);
            }
            builder.Append('"');
        }
    }
}
