/*
 * Serializes an object's public instance fields into a JSON object keyed by field name, with every
 * value stored as a string, the shape ReadTableFromJson expects. Primitives, enums, vectors and
 * arrays are flattened to text. A nested class is serialized to its own JSON text and stored as a
 * string value, so nesting is recursive.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;


public class WriteTableToJson
{
    public static string ParseClass<T>(T data, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField)
    {
        if (data == null)
            return string.Empty;

        Dictionary<string, string> strdata = new Dictionary<string, string>();

        foreach (FieldInfo loop_field in data.GetType().GetFields(flags))
        {
            if (loop_field.FieldType.Equals(typeof(string)))
            {

                // Strings are stored unchanged, including null.
                strdata.Add(loop_field.Name, (string)loop_field.GetValue(data));
            }
            else if (loop_field.FieldType.IsPrimitive)
            {
                strdata.Add(loop_field.Name, ParsePrimitive(loop_field.GetValue(data)));
            }
            else if (loop_field.FieldType.Equals(typeof(Vector3)))
            {
                strdata.Add(loop_field.Name, ParseVector3((Vector3)loop_field.GetValue(data)));
            }
            else if (loop_field.FieldType.IsArray)
            {
                strdata.Add(loop_field.Name, ParseArray((Array)loop_field.GetValue(data)));
            }
            else if (loop_field.FieldType.IsEnum)
            {
                strdata.Add(loop_field.Name, ParseEnum(loop_field.GetValue(data)));
            }
            else if (loop_field.FieldType.IsClass)
            {
                // The nested object's JSON becomes a string value here, so the reader has to parse
                // it a second time.
                strdata.Add(loop_field.Name, ParseClass(loop_field.GetValue(data)));
            }
        }
        return Json.Serialize(strdata);
    }
    private static string ParseObject(object data)
    {
        if (data.GetType().Equals(typeof(string)))
        {
            if (data == null)
                return string.Empty;
            return (string)data;
        }
        else if (data.GetType().IsPrimitive)
        {
            return ParsePrimitive(data);
        }
        else if (data.GetType().Equals(typeof(Vector3)))
        {
            return ParseVector3((Vector3)data);
        }
        else if (data.GetType().IsArray)
        {
            return ParseArray((Array)data);
        }
        else if (data.GetType().IsEnum)
        {
            return ParseEnum(data);
        }
        return string.Empty;

    }
    private static string ParseArray(Array array)
    {
        string str = string.Empty;
        for (int i = 0; array != null && i < array.Length; i++)
        {
            object tem = array.GetValue(i);
            // Non-string class elements are written as JSON text; strings and value types use
            // invariant-culture text.
            if(tem != null && tem.GetType().IsClass && !(tem is string))
            {
                str += ParseClass(tem);
            }
            else
            {
                str += Convert.ToString(tem, CultureInfo.InvariantCulture);
            }

            // Separators go only between elements; e.g. {1, 2, 3} gives 1|2|3, and an empty or
            // null array gives an empty string.
            if (i < array.Length - 1)
                str += "|";
        }
        return str;
    }

    private static string ParseVector3(Vector3 data)
    {
        // Written as x|y|z, the form ReadTableFromJson splits on |.
        return data.x.ToString(CultureInfo.InvariantCulture) + "|" + data.y.ToString(CultureInfo.InvariantCulture) + "|" + data.z.ToString(CultureInfo.InvariantCulture);
    }

    private static string ParseEnum(object data)
    {
        // Written as the integer value; the cast needs an int-backed enum.
        return ((int)data).ToString() ;
    }

    //解析基础数据类型
    private static string ParsePrimitive(object data)
    {
        // Booleans become 0 or 1, matching the reader, where only 1 reads as true.
        if (data.GetType().Equals(typeof(bool)))
        {
            if ((bool)data == false)
                return "0";
            else
                return "1";
        }
        else
            return Convert.ToString(data, CultureInfo.InvariantCulture);
    }
}
