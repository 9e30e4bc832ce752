/*
 * Parses tab-separated text into objects by reflection: each line is a record, and each column
 * fills the next field of the target type. Read and ReadArray fold line endings and drop leading
 * lines. They then dispatch on the requested type to build a dictionary, a list, an array, a
 * single object or a single primitive. Every record goes through ReadLine, which walks the type's
 * fields in the order GetFields returns them and consumes one column per field. A nested class
 * field recurses through ParseClass with a shared column cursor, so its fields take the following
 * columns; empty text gives default values.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/**+
 * 解析表格到class类
 * class属性必须与表格的列数一一对应
*/
public class ReadTable
{
    /// <summary>
    /// startline is the number of leading lines to discard. For a generic Dictionary or List, every
    /// non-empty line becomes an element. For any other class only the first remaining line is
    /// read, a primitive is parsed from the first line, and other types give default(T).
    /// </summary>
    public static T Read<T>(string data, int startline = 0)
    {
        // CRLF is folded to LF before splitting, so a trailing newline leaves one empty last line,
        // which the list and dictionary readers skip.
        string[] temp = data.Replace("\r\n", "\n").Split('\n');
        temp = RemoveContent(temp, startline);
        Type type = typeof(T);
        // Comparing generic type definitions matches any Dictionary<K,V> or List<E>, whatever the
        // type arguments.
        if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<object,object>).GetGenericTypeDefinition())
        {//字典
            return ReadToDic<T>(temp);
        }
        else if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<object>).GetGenericTypeDefinition())
        {//列表
            return ReadToList<T>(temp);
        }
        else if(type.IsClass)
        {//类
            return ReadToClass<T>(temp[0]);
        }
        else if(type.IsPrimitive)
        {
            return (T)ParsePrimitive(typeof(T),temp[0]);
        }
        else
            return default(T);
    }
    /// <summary>
    /// Reads every non-empty line after startline as one T and returns them in file order.
    /// </summary>
    public static T[] ReadArray<T>(string data, int startline = 0)
    {
        string[] temp = data.Replace("\r\n", "\n").Split('\n');
        temp = RemoveContent(temp, startline);
        return ReadToArray<T>(temp);
    }
 
    private static T ReadToList<T>(string[] data)
    {
        // The list is created from T itself, and its element type comes from T's single generic
        // argument.
        IList a = Activator.CreateInstance(typeof(T)) as IList;
        Type[] gen_type = typeof(T).GetGenericArguments();

        for (int i = 0; i < data.Length; i++ )
        {
            // Blank lines are skipped rather than producing default-filled elements.
            if (data[i].Equals(string.Empty))
                continue;
            string[] temp = data[i].Split('\t');
            a.Add(ReadLine(gen_type[0], temp));
        }
        return (T)a;
    }
    /// <summary>
    /// The first column of each line is parsed as the key, and the whole line, first column
    /// included, is read into the value, so the value type's first field also receives the key
    /// column.
    /// </summary>
    private static T ReadToDic<T>(string[] data)
    {
        IDictionary a = Activator.CreateInstance(typeof(T)) as IDictionary;
        Type[] gen_type = typeof(T).GetGenericArguments();

        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].Equals(string.Empty))
                continue;
            string[] temp = data[i].Split('\t');
            object key = ParseObject(gen_type[0], temp[0]);
            // A duplicate key keeps the first line's value; later lines with that key are only
            // logged.
            if (a.Contains(key))
            {
                Debug.LogError("run here");
            }
            else
            {
                object line = ReadLine(gen_type[1], temp);
                a.Add(key, line);
            }
        }
        return (T)a;
    }
    private static T ReadToClass<T>(string data)
    {
        string[] temp = data.Split('\t');
        return (T)ReadLine(typeof(T), temp);
    }
    private static T[] ReadToArray<T>(string[] data)
    {
        // Reuses the list reader with List<T> and copies the result into an array.
        List<T> a = ReadToList<List<T>>(data);
        return a.ToArray();
    }

    /// <summary>
    /// Builds one instance of t from columns that are already split, filling only public instance
    /// fields. If the line has fewer columns than the type has fields, the loop stops and the
    /// remaining fields keep their defaults. Fields of types not listed below consume no column.
    /// E.g. fields int id, string name and float[] vals with columns 3, sword and 1.5,2 give id 3,
    /// name sword and vals {1.5, 2}.
    /// </summary>
    public static object ReadLine(Type t, string[] data, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField)
    {
        if (data == null)
            return null;

        object obj = Activator.CreateInstance(t);
        int datanum = 0;
        try
        {
            foreach (FieldInfo fieldinfo in t.GetFields(flags))
            {
                try
                {
                    if (datanum >= data.Length)
                        break;

                    if (fieldinfo.FieldType.Equals(typeof(string)))
                    {
                        fieldinfo.SetValue(obj, data[datanum++]);
                    }
                    else if (fieldinfo.FieldType.IsPrimitive)
                    {
                        fieldinfo.SetValue(obj, ParsePrimitive(fieldinfo.FieldType, data[datanum++]));
                    }
                    else if (fieldinfo.FieldType.Equals(typeof(Vector3)))
                    {
                        fieldinfo.SetValue(obj, ParseVector3(fieldinfo.FieldType, data[datanum++]));
                    }
                    else if (fieldinfo.FieldType.Equals(typeof(Vector2)))
                    {
                        fieldinfo.SetValue(obj, ParseVector2(fieldinfo.FieldType, data[datanum++]));
                    }
                    else if (fieldinfo.FieldType.IsArray)
                    {
                        fieldinfo.SetValue(obj, ParseArray(fieldinfo.FieldType, data[datanum++]));
                    }
                    else if (fieldinfo.FieldType.IsEnum)
                    {
                        fieldinfo.SetValue(obj, ParseEnum(fieldinfo.FieldType, data[datanum++]));
                    }
                    else if (fieldinfo.FieldType.IsClass)
                    {   
                        // A nested class reads its own fields from the following columns and
                        // advances datanum past them, so later fields of t continue after the
                        // nested object's columns.
                        fieldinfo.SetValue(obj, ParseClass(fieldinfo.FieldType, data, ref datanum));
                    }
                }
                catch (Exception e)
                {
                    // Any parse failure is wrapped with the target type's name; the outer handler
                    // logs it and rethrows it to the caller.
                    throw new NullReferenceException("需要:" + t.Name + "类型", e);
                }

            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            throw;
        }

        return obj;

    }
    /// <summary>
    /// Missing or blank text yields the type's default, 0 or false. Floating types parse with the
    /// invariant culture, so the decimal separator is always a dot, and a type not listed returns
    /// null.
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
            // Only the text 1 is true; 0 and any other text are false.
            if (temp.Equals("0"))
                return false;
            else if(temp.Equals("1"))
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
    private static object ParseVector2(Type t, string data)
    {
        if (data == null)
            return Vector2.zero;
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
            return Vector2.zero;
        // Accepts forms like [1.5,2] or 1.5,2: brackets become spaces, and float.Parse's default
        // style ignores that whitespace. Fewer than two parts throws an index error.
        string[] d = temp.Replace('[', ' ').Replace(']', ' ').Split(',');
        
        return new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture),float.Parse(d[1], CultureInfo.InvariantCulture));
    }

    //解析向量
    private static object ParseVector3(Type t, string data)
    {
        if (data == null)
            return Vector3.zero;
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
            return Vector3.zero;
        // Same format with three parts; e.g. [0,1.5,-2] gives (0, 1.5, -2).
        string[] d = temp.Replace('[', ' ').Replace(']', ' ').Split(',');
        Vector3 v3 = new Vector3(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture));
        return v3;
    }
    //解析数组
    private static object ParseArray(Type t, string data)
    {
        // Missing or blank text gives an empty array of the element type rather than null.
        if (data == null)
            return Array.CreateInstance(t.GetElementType(), 0);
        string temp = data.Trim();
        if (temp.Equals(string.Empty))
            return Array.CreateInstance(t.GetElementType(), 0);

        // Elements are comma separated, and each is parsed by ParseObject for the element type;
        // e.g. 1,2,3 for int[] gives {1, 2, 3}.
        string[] va = temp.Split(',');
        Type element_type = t.GetElementType();
        Array arr = Array.CreateInstance(element_type, va.Length);
        for (int i = 0; i < va.Length; i++)
        {
            arr.SetValue(ParseObject(element_type, va[i]), i);
        }
        return arr;
    }

    /// <summary>
    /// Blank text gives the enum's default value; any other text is read as the underlying integer,
    /// not as a member name.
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
    /// Shared by array elements and dictionary keys; handles strings, primitives, Vector3, arrays
    /// and enums, and returns null for any other type.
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


        return null;
    }

    /// <summary>
    /// Unlike ReadLine, this also fills non-public fields. lieNum is passed by reference, so the
    /// caller's cursor moves past every column this object and its own nested classes consume.
    /// </summary>
    private static object ParseClass(Type t, string[] data,ref int lieNum, BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField)
    {
        if (data == null || data.Length == 0)
            return null;

        object obj = Activator.CreateInstance(t);
        foreach (FieldInfo fieldinfo in t.GetFields(flags))
        {
            // Stops when the columns run out, leaving later fields at their defaults.
            if (lieNum >= data.Length)
                break;
            if (fieldinfo.FieldType.Equals(typeof(string)))
            {
                if (data == null)
                    fieldinfo.SetValue(obj, string.Empty);
                else
                    fieldinfo.SetValue(obj, data[lieNum++]);
            }
            else if (fieldinfo.FieldType.IsPrimitive)
            {
                fieldinfo.SetValue(obj, ParsePrimitive(fieldinfo.FieldType, data[lieNum++]));
            }
            else if (fieldinfo.FieldType.Equals(typeof(Vector2)))
            {
                fieldinfo.SetValue(obj, ParseVector2(fieldinfo.FieldType, data[lieNum++]));
            }
            else if (fieldinfo.FieldType.Equals(typeof(Vector3)))
            {
                fieldinfo.SetValue(obj, ParseVector3(fieldinfo.FieldType, data[lieNum++]));
            }
            else if (fieldinfo.FieldType.IsArray)
            {
                fieldinfo.SetValue(obj, ParseArray(fieldinfo.FieldType, data[lieNum++]));
            }
            else if (fieldinfo.FieldType.IsEnum)
            {
                fieldinfo.SetValue(obj, ParseEnum(fieldinfo.FieldType, data[lieNum++]));
            }
            else if (fieldinfo.FieldType.IsClass)
            {
                fieldinfo.SetValue(obj, ParseClass(fieldinfo.FieldType, data, ref lieNum));
            }
        }

        return obj;
    }
    

    /// <summary>
    /// Drops the first start_index lines; a start_index larger than the line count makes RemoveAt
    /// throw.
    /// </summary>
    private static string[] RemoveContent(string[] content,int start_index)
    {
        List<string> a = new List<string>();
        a.AddRange(content);
        for (int i = 0; i < start_index; i++)
        {
            a.RemoveAt(0);
        }
        return a.ToArray();
    }

}
