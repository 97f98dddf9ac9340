using System.Collections.Generic;

namespace gs.data
{
    /// <summary>
    /// Helpers for plain data: dictionaries built inline, and delta operations applied to them.
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// Obj("a", 1, "b", true) gives {"a": 1, "b": true}.
        /// </summary>
        public static IDictionary<string, object> Obj(params object[] keyValues)
        {
            var obj = new Dictionary<string, object>();
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                obj[(string)keyValues[i]] = keyValues[i + 1];
            }
            return obj;
        }

        /// <summary>
        /// Applies the operations in order. Each is a dictionary: {"op": "set", "path": "b/main/f",
        /// "value": …} stores the value under the path, {"op": "del", "path": "b/old"} removes it.
        /// The path's keys are separated by "/". With createPaths, missing dictionaries on the way
        /// are created; otherwise an operation whose path does not exist is skipped.
        /// </summary>
        public static void ApplyDelta(IDictionary<string, object> target, IList<object> delta, bool createPaths)
        {
            foreach (IDictionary<string, object> operation in delta)
            {
                string[] keys = ((string)operation["path"]).Split('/');
                IDictionary<string, object> parent = target;
                for (int i = 0; i < keys.Length - 1 && parent != null; i++)
                {
                    object child;
                    if (!parent.TryGetValue(keys[i], out child) && createPaths)
                    {
                        child = new Dictionary<string, object>();
                        parent[keys[i]] = child;
                    }
                    parent = child as IDictionary<string, object>;
                }

                if (parent == null)
                    continue;

                string key = keys[keys.Length - 1];
                if ((string)operation["op"] == "del")
                {
                    parent.Remove(key);
                }
                else
                {
                    parent[key] = operation["value"];
                }
            }
        }
    }
}
