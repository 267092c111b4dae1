/*
 * Dictionary of named values whose Add forwards straight to the base.
 */
using System.Collections.Generic;

public class ParameterCollection : Dictionary<string, object> {

    public void Add(string key, object value) {
        base.Add(key, value);
    }

}
