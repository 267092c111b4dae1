/*
 * Holds one JSON value and accepts only a JsonTable, ArrayList, String, Double or Boolean,
 * unwrapping a JsonObject passed in to the value it carries. The To* accessors convert or cast the
 * stored value when called and throw if it does not fit. GetRealType classifies the stored value.
 */
using System;
using System.Collections;

namespace JsonParser
{
    public class JsonObject
    {
        public enum Types { Hashtable, ArrayList, String, Double, Boolean }
        private Object data;

        public JsonObject(Object JsonData)
        {
            GetInput(JsonData);
        }

        private void GetInput(Object input)
        {
            int c = 0;
            if (input == null) throw new NullReferenceException();
            // Recursing on the inner value means a JsonObject never wraps another JsonObject, and
            // the inner value goes through the same type check.
            if (input is JsonObject) { GetInput(((JsonObject)input).ToObject()); return; }
            c += Convert.ToInt32(input is JsonTable);           //Counter for valid types
            c += Convert.ToInt32(input is ArrayList);
            c += Convert.ToInt32(input is String);
            c += Convert.ToInt32(input is Double);
            c += Convert.ToInt32(input is Boolean);
            if (c == 0) throw new InvalidCastException();       //If counter indicates no valid types, throw exception.
            data = input;
        }

        public Object ToObject()
        {
            return data;
        }

        public double ToDouble()
        {
            return Convert.ToDouble(data);
        }

        public Boolean ToBoolean()
        {
            return Convert.ToBoolean(data);
        }

        public JsonTable ToTable()
        {
            return (JsonTable)data;
        }

        public JsonArray ToArray()
        {
            return (JsonArray)data;
        }

        public override string ToString()
        {
            return data.ToString();
        }

        /// <summary>
        /// Declared with new, so it hides object.GetType only when called through a JsonObject
        /// reference, where it reports the wrapped value's type.
        /// </summary>
        public new System.Type GetType()
        {
            return data.GetType();
        }

        public Types GetRealType()
        {
            // The checks run in this order, and anything not matched, including a String, falls
            // through to Types.String.
            if (data is Hashtable) return Types.Hashtable;
            if (data is ArrayList) return Types.ArrayList;
            if (data is Double) return Types.Double;
            if (data is Boolean) return Types.Boolean;
            return Types.String;
        }
    }
}
