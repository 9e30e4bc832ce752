/*
 * Turns an object's public instance fields into one tab-separated line, the column layout
 * ReadTable reads back. Each supported field writes its text followed by a tab. A nested class
 * writes its own fields inline, so they fill consecutive columns, as ReadTable's nested parsing
 * expects.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Reflection;

public class WriteTable
{
    /// <summary>
    /// Returns an empty string for null, so a null nested object writes no columns at all; a null
    /// string field writes just the tab.
    /// </summary>
    public static string ParseClass<T>(T data, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField)
    {
        if (data == null)
            return string.Empty;
        string strdata = string.Empty;

        foreach(FieldInfo loop_field in data.GetType().GetFields(flags))
        {
            if (loop_field.FieldType.Equals(typeof(string)))
            {
                strdata += (string)loop_field.GetValue(data) + "\t";
            }
            else if (loop_field.FieldType.IsPrimitive)
            {
                strdata += ParsePrimitive(loop_field.GetValue(data));
            }
            else if (loop_field.FieldType.Equals(typeof(Vector3)))
            {
                strdata += ParseVector3((Vector3)loop_field.GetValue(data));
            }
            else if (loop_field.FieldType.IsArray)
            {
                // Arrays put a comma after every element; e.g. {1, 2} becomes 1,2, followed by a
                // tab, and a null array writes only the tab.
                strdata += ParseArray((Array)loop_field.GetValue(data));
            }
            else if (loop_field.FieldType.IsEnum)
            {
                // Enums are written as their integer value; the unboxing cast needs an int-backed
                // enum and throws for other underlying types.
                strdata += ParseEnum(loop_field.GetValue(data));
            }
            else if (loop_field.FieldType.IsClass)
            {
                strdata += ParseClass(loop_field.GetValue(data));
            }
        }
        return strdata;
    }
    /// <summary>
    /// Picks a writer by the value's runtime type; unsupported types give an empty string.
    /// </summary>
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
            str += Convert.ToString(array.GetValue(i), CultureInfo.InvariantCulture) + ",";
        }
        return str + "\t";
    }

    private static string ParseVector3(Vector3 data)
    {
        // Written as [x,y,z] in the invariant culture, the bracketed form that ReadTable's vector
        // parser strips.
        return "[" + data.x.ToString(CultureInfo.InvariantCulture) + "," + data.y.ToString(CultureInfo.InvariantCulture) + "," + data.z.ToString(CultureInfo.InvariantCulture) + "]" + "\t";
    }

    private static string ParseEnum(object data)
    {
        return ((int)data).ToString() + "\t";
    }

    //解析基础数据类型
    private static string ParsePrimitive(object data)
    {
        // Booleans become 0 or 1 to match the reader; other primitives use the invariant culture,
        // so floats always use a dot.
        if (data.GetType().Equals(typeof(bool)))
        {
            if ((bool)data == false)
                return "0" + "\t";
            else
                return "1" + "\t";
        }
        else
            return Convert.ToString(data, CultureInfo.InvariantCulture) + "\t";
    }
}
