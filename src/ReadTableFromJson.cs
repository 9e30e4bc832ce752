/*
 * Rebuilds objects from JSON text by reflection, in the shape WriteTableToJson writes. ReadLine
 * deserializes one JSON object into a name-to-value dictionary and fills each public instance
 * field whose name appears there. Every value is treated as a string: primitives, enums, vectors
 * and arrays are parsed from text. Nested class fields hold their own JSON text, which ReadLine
 * parses recursively. Vectors and arrays use | between parts instead of the commas used by the
 * tab-separated reader.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
/**+
 * 解析表格到class类
 * class属性必须与表格的列数一一对应
*/
public class ReadTableFromJson
{  
 
 

    /// <summary>
    /// Fields missing from the JSON keep the values the constructor gave them. Apart from string
    /// fields, values are cast to string, so the JSON must hold them as strings. E.g. an id entry
    /// with text 3 and a pos entry with text 0|1|2 set id to 3 and pos to (0, 1, 2).
    /// </summary>
    public static object ReadLine(Type t, string data, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField)
    {
        if (data == null)
            return null;

        object obj = Activator.CreateInstance(t);

        Dictionary<string,object> dic = Json.Deserialize(data) as Dictionary<string,object>;

        foreach (FieldInfo fieldinfo in t.GetFields(flags))
        {
            if (!dic.ContainsKey(fieldinfo.Name))
                continue;

            if (fieldinfo.FieldType.Equals(typeof(string)))
            {
                fieldinfo.SetValue(obj, dic[fieldinfo.Name]);
            }
            else if (fieldinfo.FieldType.IsPrimitive)
            {
                fieldinfo.SetValue(obj, ParsePrimitive(fieldinfo.FieldType, (string)dic[fieldinfo.Name]));
            }
            else if (fieldinfo.FieldType.Equals(typeof(Vector3)))
            {
                fieldinfo.SetValue(obj, ParseVector3(fieldinfo.FieldType, (string)dic[fieldinfo.Name]));
            }
            else if (fieldinfo.FieldType.IsArray)
            {
                fieldinfo.SetValue(obj, ParseArray(fieldinfo.FieldType, (string)dic[fieldinfo.Name]));
            }
            else if (fieldinfo.FieldType.IsEnum)
            {
                fieldinfo.SetValue(obj, ParseEnum(fieldinfo.FieldType, (string)dic[fieldinfo.Name]));
            }
            else if (fieldinfo.FieldType.IsClass)
            {
                // A nested class is stored as a JSON string of its own, so a recursive ReadLine
                // call parses it.
                fieldinfo.SetValue(obj, ReadLine(fieldinfo.FieldType, (string)dic[fieldinfo.Name]));
            }
        }
        return obj;
    }
    /// <summary>
    /// Same rules as the tab reader: blank or missing text gives the default, only 1 is true for
    /// bool, floating types use the invariant culture, and unlisted types return null.
    /// </summary>
    private static object ParsePrimitive(Type t, string data)
    {
        if (data == null)
            return Activator.CreateInstance(t);
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
            return Activator.CreateInstance(t);

        if (t.Equals(typeof(int)))
        {
            return int.Parse(temp);
        }
        else if (t.Equals(typeof(float)))
        {
            return float.Parse(temp, CultureInfo.InvariantCulture);
        }
        else if (t.Equals(typeof(bool)))
        {
            if (temp.Equals("0"))
                return false;
            else if (temp.Equals("1"))
                return true;
            else
                return false;
        }
        else if (t.Equals(typeof(short)))
        {
            return short.Parse(temp);
        }
        else if (t.Equals(typeof(byte)))
        {
            return byte.Parse(temp);
        }
        else if (t.Equals(typeof(ushort)))
        {
            return ushort.Parse(temp);
        }
        else if (t.Equals(typeof(uint)))
        {
            return uint.Parse(temp);
        }
        else if (t.Equals(typeof(long)))
        {
            return long.Parse(temp);
        }
        else if (t.Equals(typeof(char)))
        {
            return char.Parse(temp);
        }
        else if (t.Equals(typeof(double)))
        {
            return double.Parse(temp, CultureInfo.InvariantCulture);
        }
        else if (t.Equals(typeof(ulong)))
        {
            return ulong.Parse(temp);
        }

        return null;
    }

    //解析向量
    private static object ParseVector3(Type t, string data)
    {
        if (data == null)
            return Vector3.zero;
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
            return Vector3.zero;
        // Expects the x|y|z form; fewer than three parts throws an index error.
        string[] d = temp.Split('|');
        Vector3 v3 = new Vector3(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture));
        return v3;
    }
    //解析数组
    private static object ParseArray(Type t, string data)
    {
        if (data == null)
            return Array.CreateInstance(t.GetElementType(), 0);
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
            return Array.CreateInstance(t.GetElementType(), 0);

        // Parts are split on |, and each is parsed by ParseObject, so class elements are JSON
        // texts handed to ReadLine.
        string[] va = temp.Split('|');
        Type element_type = t.GetElementType();
        Array arr = Array.CreateInstance(element_type, va.Length);
        for (int i = 0; i < va.Length; i++)
        {
            arr.SetValue(ParseObject(element_type, va[i]), i);
        }
        return arr;
    }

    /// <summary>
    /// Non-blank text is parsed as the underlying integer value; blank text gives the enum default.
    /// </summary>
    private static object ParseEnum(Type t, string data)
    {
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
        {
            object e = Activator.CreateInstance(t);
            return e;
        }
        else
            return int.Parse(temp);
    }

    /// <summary>
    /// Unlike the tab reader, this also handles class types by reading them as JSON; other unlisted
    /// types give null.
    /// </summary>
    private static object ParseObject(Type t, string data)
    {
        if (t.Equals(typeof(string)))
        {
            if (data == null)
                return string.Empty;
            return data;
        }
        else if (t.IsPrimitive)
        {
            return ParsePrimitive(t, data);
        }
        else if (t.Equals(typeof(Vector3)))
        {
            return ParseVector3(t, data);
        }
        else if (t.IsArray)
        {
            return ParseArray(t, data);
        }
        else if (t.IsEnum)
        {
            return ParseEnum(t, data);
        }
        else if (t.IsClass)
        {
            return ReadLine(t, data);
        }

        return null;
    }
}
