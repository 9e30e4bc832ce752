using System.IO;
using UnityEngine;

public class FileTable
{
    //把StreamingAssets下的文件拷到缓存目录
    public static void MoveStreamFileToCache(string file_name)
    {
        string target = Application.temporaryCachePath + "/" + file_name;
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        File.Copy(Application.streamingAssetsPath + "/" + file_name, target, true);
    }

    //读取文本,文件不存在时返回空字符串
    public static string ReadFile(string path)
    {
        if (!File.Exists(path))
            return string.Empty;
        return File.ReadAllText(path);
    }

    //保存文件,写不进去时返回false
    public static bool SaveFile(string path, byte[] data)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(path + " " + e.Message);
            return false;
        }
    }
}
