/*
 * Wraps Unity's JsonUtility so that lists, arrays and null can be converted: a list is put inside
 * a Pack object under "data", and that wrapper text is cut off or added back.
 */
using UnityEngine;
using System.Collections;

public static class JsonUtil
{
    public static string ToJson<T>(T obj)
    {
        if (obj == null)
        {
            return "null";
        }
        else if (typeof(T).GetInterface("IList") != null)
        {
            string json = JsonUtility.ToJson(new Pack<T> { data = obj });
            // Drops the leading {"data": (8 characters) and the closing brace. For example,
            // {"data":[1,2]} has length 14, and Substring(8, 5) gives [1,2].
            return json.Substring(8, json.Length - 9);
        }
        else
        {
            return JsonUtility.ToJson(obj);
        }
    }

    public static T FromJson<T>(string json)
    {
        if (json == "null" && typeof(T).IsClass)
        {
            return default(T);
        }
        else if (typeof(T).GetInterface("IList") != null)
        {
            return JsonUtility.FromJson<Pack<T>>("{\"data\":" + json + "}").data;
        }
        else
        {
            return JsonUtility.FromJson<T>(json);
        }
    }

    private class Pack<T>
    {
        public T data;
    }

}
