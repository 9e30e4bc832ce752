// Stand-in for the CDN: the bundle tree (Version.txt, lists, bundle files) built from the bundle resources under src/.
using System.Security.Cryptography;
using System.Text;

namespace ServerStandIn;

static class Cdn
{
    record Asset(string Name, string Md5, int SizeKb, string File, string ReallyName, bool ArData, byte[] Bytes);

    static readonly string[] Platforms = { "Windows", "Android", "iOS" };
    static readonly List<(string Dir, List<Asset> Assets)> groups = new();
    static Dictionary<string, (byte[] Bytes, bool Text)> files = new();
    static string builtFor;

    // Reads every bundle resource: the plug's, each lobby's and each game's per mould.
    public static void Scan(string src)
    {
        lock (groups)
        {
            groups.Clear();
            builtFor = null;
            AddGroup(src, Path.Combine(src, "AR_Plug", "Bundle_Resource", "Resources", "ar_plug_res"), "");
            foreach (string kind in new[] { "AR_Lobby", "Game" })
            {
                string root = Path.Combine(src, kind);
                if (!Directory.Exists(root)) continue;
                foreach (string dir in Directory.GetDirectories(root).Order(StringComparer.Ordinal))
                {
                    string name = Path.GetFileName(dir), res = Path.Combine(dir, "Bundle_Resource");
                    if (!Directory.Exists(res)) continue;
                    foreach (string mould in Directory.GetDirectories(res, "Mould_*").Order(StringComparer.Ordinal))
                    {
                        string folder = name.ToLowerInvariant() + "_mould" + Path.GetFileName(mould).Substring(6);
                        AddGroup(src, Path.Combine(mould, "Resources", folder), kind + "/" + name + "/" + folder + "/");
                    }
                }
            }
        }
    }

    static void AddGroup(string src, string dir, string cdnDir)
    {
        var assets = new List<Asset>();
        if (Directory.Exists(dir))
        {
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Order(StringComparer.Ordinal))
            {
                if (f.EndsWith(".meta")) continue;
                string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                string ext = Path.GetExtension(f), fileName = Path.GetFileName(f);
                bool ar = rel.StartsWith("ardata/", StringComparison.OrdinalIgnoreCase);
                string name = (ar ? Path.GetFileNameWithoutExtension(f) : rel[..^ext.Length].Replace('/', '_')).ToLowerInvariant();
                byte[] bytes = File.ReadAllBytes(f);
                byte[] md5 = MD5.HashData([.. Encoding.UTF8.GetBytes(Path.GetRelativePath(src, f).Replace('\\', '/')), .. bytes]);
                int kb = Math.Max(1, (bytes.Length + 1023) / 1024);
                assets.Add(new Asset(name, Convert.ToHexStringLower(md5), kb, ar ? fileName : name + ext, fileName, ar, bytes));
            }
        }
        groups.Add((cdnDir, assets));
    }

    // The file at a CDN path (no leading slash) for the given versions, or null.
    public static (byte[] Bytes, bool Text)? Get(string path, int plugVersion, int bundleVersion)
    {
        lock (groups)
        {
            string key = plugVersion + "/" + bundleVersion;
            if (builtFor != key) { files = Build(plugVersion, bundleVersion); builtFor = key; }
            return files.TryGetValue(path, out var file) ? file : null;
        }
    }

    static Dictionary<string, (byte[] Bytes, bool Text)> Build(int plugVersion, int bundleVersion)
    {
        var d = new Dictionary<string, (byte[] Bytes, bool Text)>();
        d[plugVersion + "/Version.txt"] = (Encoding.UTF8.GetBytes(bundleVersion.ToString()), true);
        foreach (string platform in Platforms)
        {
            string v = plugVersion + "/" + bundleVersion + "/" + platform + "/";
            foreach (var (dir, assets) in groups)
            {
                var lines = new List<string>();
                foreach (Asset a in assets)
                {
                    string path = v + dir + a.File;
                    d[path] = (a.Bytes, false);
                    lines.Add(string.Join('\t', a.Name, a.Md5, a.SizeKb, path, a.ReallyName, a.ArData ? 1 : 0));
                }
                d[v + dir + "config.txt"] = (Encoding.UTF8.GetBytes(string.Join('\n', lines)), true);
            }
        }
        return d;
    }
}
