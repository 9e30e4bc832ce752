// Stand-in for Unity's assets: Instantiate's cloning, Resources.Load over the Resources folders, the JSON prefab
// loader, AssetBundle (one asset file a bundle), TextAsset, Texture2D, Sprite and AudioClip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public class Texture2D : Object
    {
        Color32[] pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = Enumerable.Repeat(new Color32(255, 255, 255, 255), width * height).ToArray();
        }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, pixels.Length); }
        public void SetPixels(Color[] colors) { for (int i = 0; i < pixels.Length; i++) pixels[i] = colors[i]; }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                for (int col = 0; col < blockWidth; col++)
                    block[row * blockWidth + col] = pixels[(y + row) * width + x + col];
            return block;
        }
        /// <summary>
        /// Unity's Apply uploads pixel changes to the GPU. Here it does nothing, since SetPixels
        /// and SetPixels32 already write the only pixel array.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// The pivot is stored as passed, in the normalized units Sprite.Create takes, while
        /// Unity's Sprite.pivot reports it in pixels within the rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class AudioClip : Object
    {
        public int samples { get; internal set; }
        public int frequency { get; internal set; }
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }
    }

    public class Material : Object
    {
        /// <summary>
        /// A fixed 2000 here, whereas in Unity a material's renderQueue follows its shader's queue
        /// until it is set.
        /// </summary>
        public int renderQueue = 2000;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            foreach (string root in Directory.Exists(Application.dataPath)
                ? Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories) : new string[0])
            {
                string dir = Path.GetDirectoryName(Path.Combine(root, path));
                if (!Directory.Exists(dir)) continue;
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                {
                    if (!string.Equals(Path.GetFileNameWithoutExtension(file), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)) continue;
                    Object asset = LoadFile(file);
                    if (asset != null && (type == null || type.IsInstanceOfType(asset))) return asset;
                }
            }
            return null;
        }

        /// <summary>Loads one asset file by its extension: .txt TextAsset, .prefab prefab, .png Texture2D, .wav AudioClip.</summary>
        internal static Object LoadFile(string file)
        {
            string full = Path.GetFullPath(file);
            if (cache.TryGetValue(full, out Object done) && done) return done;
            Object asset;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt":
                case ".json":
                    byte[] raw = File.ReadAllBytes(file);
                    asset = new TextAsset { text = new System.Text.UTF8Encoding(false).GetString(raw).TrimStart('\uFEFF'), bytes = raw };
                    break;
                case ".prefab": asset = PrefabLoader.Load(File.ReadAllText(file)); break;
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    // Only the size is read from the PNG header and the pixels are not decoded, so
                    // the texture stays white, unlike a Unity import, which keeps the image.
                    asset = new Texture2D(ReadInt(png, 16), ReadInt(png, 20));
                    break;
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    int rate = BitConverter.ToInt32(wav, 24), block = BitConverter.ToInt16(wav, 32);
                    // Only the sample rate and a frame count from the WAV header are kept, and
                    // unlike a Unity AudioClip this clip holds no sample data.
                    asset = new AudioClip { frequency = rate, samples = (wav.Length - 44) / Math.Max(1, block) };
                    break;
                default: return null;
            }
            if (!(asset is GameObject)) asset.name = name;
            asset.isAsset = true;
            cache[full] = asset;
            return asset;
        }

        static int ReadInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }
    }

    public class AssetBundle : Object
    {
        Object asset;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { asset = Resources.LoadFile(path), name = Path.GetFileName(path) };
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { readyFrame = Time.frameCount + 1, path = path };
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        /// <summary>The bundle's one asset; it carries the name it is asked by (the file is named after its bundle).</summary>
        public Object LoadAsset(string name, Type type)
        {
            // The name is never used to look the asset up, so any name returns it, whereas Unity's
            // LoadAsset gives null for a name the bundle does not hold.
            if (!type.IsInstanceOfType(asset)) return null;
            if (!(asset is GameObject)) asset.name = name;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && asset != null) asset.destroyed = true;
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal string path;
        AssetBundle bundle;
        bool loaded;
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone) return null;
                // Unlike Unity, which loads in the background, the file is opened only on the
                // first read of assetBundle once the request is done, so a missing file is
                // reported then.
                if (!loaded) { bundle = AssetBundle.LoadFromFile(path); loaded = true; }
                return bundle;
            }
        }
    }

    /// <summary>Instantiate: clones a hierarchy, copying serialized fields and remapping references inside the copy.</summary>
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An asset that is neither a GameObject nor a Component comes back as the same object,
            // whereas Unity's Instantiate returns a copy of it.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            EngineHost.WakeTree(copy);
            return original is Component c ? map[c] : copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.layer = src.layer;
            go.SetActiveSilently(src.activeSelf);
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component n;
                if (c is Transform t)
                {
                    if (t is RectTransform) go.AddComponentSilently(typeof(RectTransform));
                    n = go.transform;
                    n.transform.localPosition = t.localPosition; n.transform.localRotation = t.localRotation; n.transform.localScale = t.localScale;
                    // Of a RectTransform's own values only size, anchors and pivot are copied,
                    // whereas Unity's Instantiate copies the whole component.
                    if (t is RectTransform rs && n is RectTransform rn) { rn.sizeDelta = rs.sizeDelta; rn.anchorMin = rs.anchorMin; rn.anchorMax = rs.anchorMax; rn.pivot = rs.pivot; }
                }
                else n = go.AddComponentSilently(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentRef = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) nl.Add(Copy(item, map));
                    return nl;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return value;
            // Fields of a nested plain object are copied whether public or private, except
            // NonSerialized ones, whereas Unity keeps only the fields its serializer takes, public
            // or SerializeField.
            object n = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(n, Copy(f.GetValue(value), map));
            return n;
        }
    }

    /// <summary>Reads the JSON prefab format of DESIGN.md into an asset hierarchy (not in the scene, no messages).</summary>
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static GameObject Load(string json)
        {
            var fixups = new List<Action>();
            GameObject root = Build(JObject.Parse(json), null, fixups);
            foreach (Action a in fixups) a();
            return root;
        }

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            return types[name] = FindAny(name, typeof(Component));
        }

        public static Type FindAny(string name) { return FindAny(name, typeof(object)); }

        static Type FindAny(string name, Type baseType)
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => x.Name == name && baseType.IsAssignableFrom(x)).OrderBy(x => x.Namespace == null ? 0 : 1).FirstOrDefault();
            if (t == null) throw new Exception("prefab: no type " + name);
            return t;
        }

        static GameObject Build(JObject node, Transform parent, List<Action> fixups)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject", true);
            if (node["active"] != null) go.SetActiveSilently((bool)node["active"]);
            if (parent != null) { go.transform.parentRef = parent; parent.children.Add(go.transform); }
            foreach (JObject comp in (node["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = FindType((string)comp["type"]);
                Component c = type == typeof(Transform) ? go.transform : go.AddComponentSilently(type);
                foreach (JProperty p in comp.Properties())
                {
                    if (p.Name == "type") continue;
                    if (c is RectTransform rt && p.Name == "size") { rt.sizeDelta = new Vector2((float)p.Value[0], (float)p.Value[1]); continue; }
                    if (c is UI.Button b && p.Name == "onClick")
                    {
                        JArray call = (JArray)p.Value;
                        fixups.Add(() => b.onClick.AddPersistent(Resolve(go, (string)call[0], FindType((string)call[1])), (string)call[2]));
                        continue;
                    }
                    SetMember(c, go, p.Name, p.Value, fixups);
                }
            }
            if (node["position"] != null) go.transform.localPosition = (Vector3)ToValue(typeof(Vector3), node["position"], go, null);
            if (node["scale"] != null) go.transform.localScale = (Vector3)ToValue(typeof(Vector3), node["scale"], go, null);
            foreach (JObject child in (node["children"] as JArray ?? new JArray()).Cast<JObject>()) Build(child, go.transform, fixups);
            return go;
        }

        static void SetMember(object target, GameObject holder, string name, JToken value, List<Action> fixups)
        {
            FieldInfo f = Cloner.Fields(target.GetType()).FirstOrDefault(x => x.Name == name)
                ?? target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) throw new Exception("prefab: " + target.GetType().Name + " has no field " + name);
            if (typeof(Object).IsAssignableFrom(f.FieldType)) fixups.Add(() => f.SetValue(target, Resolve(holder, (string)value, f.FieldType)));
            else f.SetValue(target, ToValue(f.FieldType, value, holder, fixups));
        }

        static object ToValue(Type t, JToken v, GameObject holder, List<Action> fixups)
        {
            if (v.Type == JTokenType.Null) return null;
            if (t == typeof(Vector3)) return new Vector3((float)v[0], (float)v[1], v.Count() > 2 ? (float)v[2] : 0);
            if (t == typeof(Vector2)) return new Vector2((float)v[0], (float)v[1]);
            if (t == typeof(Color)) return new Color((float)v[0], (float)v[1], (float)v[2], v.Count() > 3 ? (float)v[3] : 1);
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = ((JArray)v).ToList();
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                for (int i = 0; i < items.Count; i++)
                {
                    if (typeof(Object).IsAssignableFrom(et))
                    {
                        list.Add(null);
                        int at = i; string path = (string)items[i];
                        fixups.Add(() => list[at] = Resolve(holder, path, et));
                    }
                    else list.Add(ToValue(et, items[i], holder, fixups));
                }
                if (!t.IsArray) return list;
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                if (fixups != null) fixups.Add(() => list.CopyTo(arr, 0));
                return arr;
            }
            if (v is JObject o)
            {
                object inst = Activator.CreateInstance(t, true);
                foreach (JProperty p in o.Properties()) SetMember(inst, holder, p.Name, p.Value, fixups);
                return inst;
            }
            return v.ToObject(t);
        }

        /// <summary>A path from the holder: "." itself, "a/b" below, ".." up; then the object or its component of that type.</summary>
        static Object Resolve(GameObject holder, string path, Type type)
        {
            if (path == null) return null;
            Transform t = holder.transform;
            foreach (string part in path.Split('/'))
            {
                if (part == "." || part == "") continue;
                t = part == ".." ? t.parent : t.Find(part);
                if (t == null) throw new Exception("prefab: no object at path " + path + " from " + holder.name);
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
            if (type == typeof(Transform)) return t;
            return t.gameObject.GetComponent(type) ?? throw new Exception("prefab: no " + type.Name + " at " + path);
        }
    }
}
