using System;
using System.Reflection;

/**
 * 解析 key=value 文本到class类, 每行一个, bool 为 1/0
*/
public class ReadKeyValue
{
    public static T Read<T>(string data) where T : new()
    {
        T obj = new T();
        foreach (string line in data.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split <= 0)
                continue;
            FieldInfo field = typeof(T).GetField(line.Substring(0, split).Trim());
            if (field == null)
                continue;
            string value = line.Substring(split + 1).Trim();
            if (field.FieldType == typeof(bool))
                field.SetValue(obj, value == "1" || value.ToLower() == "true");
            else
                field.SetValue(obj, Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
        }
        return obj;
    }
}
