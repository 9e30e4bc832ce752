/*
 * Unit checks of the plug-in's text tables, JSON rows, activity lookup, bag arguments, encryption
 * and HTTP request building, driven through Harness with the server either stopped or started.
 * Each test calls Harness.Reset first, so engine state, GlobalData and the cache start clean, and
 * tests run one after another as Harness disables parallel runs. The row types declared here give
 * the table readers a known column layout to parse and write back.
 */
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

public enum RowKind { Plain, Gold }
public class RowPart { public string tag; public int count; }
/// <summary>
/// Field order is column order: the nested part takes the columns after kind, so a Row line has
/// nine cells.
/// </summary>
public class Row { public int id; public string name; public bool on; public Vector3 pos; public int[] ids; public string[] tags; public RowKind kind; public RowPart part; }
public class Spot { public string key; public Vector2 uv; public bool shown; }

public class TableAndMessageTests
{
    /// <summary>
    /// Worked row: id 7, name box, on 1 (true), pos as a bracketed vector, ids 4,5, tags x,y, kind
    /// 1 read as RowKind.Gold by index, then the part's tag gold and count 2.
    /// </summary>
    const string Line = "7\tbox\t1\t[1,2.5,3]\t4,5\tx,y\t1\tgold\t2";

    /// <summary>
    /// Eight bytes, the size of a DES key, and used as both key and IV below.
    /// </summary>
    const string DesKey = "k8Bytes!";

    [Fact]
    public void Tables_ReadWriteJson_SelectActivity_BagArgment()
    {
        // No server is needed, since only parsing and lookups are checked.
        Harness.Reset(startServer: false);
        // in a comma-decimal locale, tables still read and write decimal points
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The German culture writes decimals with a comma, so any culture-dependent parse of 2.5
        // or 0.5 would fail here.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        // dictionary: two header lines skipped by startline; Vector2 and bools 0/1
        var spots = ReadTable.Read<Dictionary<string, Spot>>("key\tuv\tshown\n#\nbox\t[0.5,2]\t1\ncoin\t[1,1]\t0\n", 2);
        Assert.Equal(new[] { "box", "coin" }, spots.Keys);
        Assert.Equal(new Vector2(0.5f, 2), spots["box"].uv);
        Assert.True(spots["box"].shown);
        Assert.False(spots["coin"].shown);
        // list (as the bundle lists are read): an empty line is skipped
        var bundles = ReadTable.Read<List<Data_Bundle>>("a\tm1\t12\tp/a\ta.prefab\t0\n\nb\tm2\t3\tp/b\tb.png\t1\n");
        Assert.Equal(new[] { "p/a", "p/b" }, bundles.Select(b => b.bundle_path));
        Assert.Equal(1, bundles[1].is_ardata);
        Assert.Equal(1001, ReadTable.Read<int>("1001\n")); // Version.txt
        // class: vector, arrays, enum, a nested class taking the following columns
        Row row = ReadTable.Read<Row>(Line);
        Assert.Equal((7, "box", true, new Vector3(1, 2.5f, 3), RowKind.Gold, "gold", 2),
            (row.id, row.name, row.on, row.pos, row.kind, row.part.tag, row.part.count));
        Assert.Equal(new[] { 4, 5 }, row.ids);
        Assert.Equal(new[] { "x", "y" }, row.tags);
        // startline 1 skips the header line; the second data line is the same row with id 8 and
        // name bag.
        Row[] rows = ReadTable.ReadArray<Row>("id\tname\n" + Line + "\n" + Line.Replace("7\tbox", "8\tbag") + "\n", 1);
        Assert.Equal(new[] { 7, 8 }, rows.Select(r => r.id));

        // The writer ends every array element with a comma and every cell with a tab, so its
        // output is not the input Line.
        Assert.Equal("7\tbox\t1\t[1,2.5,3]\t4,5,\tx,y,\t1\tgold\t2\t", WriteTable.ParseClass(row));
        string json = WriteTableToJson.ParseClass(row);
        Assert.Contains("\"pos\":\"1|2.5|3\"", json);
        Assert.Contains("\"tags\":\"x|y\"", json);
        var back = (Row)ReadTableFromJson.ReadLine(typeof(Row), json);
        // Compared through JsonUtility because Row has no equality of its own.
        Assert.Equal(JsonUtility.ToJson(row), JsonUtility.ToJson(back));
        // a null array writes an empty cell, a null element an empty value
        row.ids = null;
        row.tags = new[] { "x", null };
        Assert.Equal("7\tbox\t1\t[1,2.5,3]\t\tx,,\t1\tgold\t2\t", WriteTable.ParseClass(row));
        Assert.Contains("\"ids\":\"\",\"tags\":\"x|\"", WriteTableToJson.ParseClass(row));

        // activities as the login fills them
        GlobalMsgData.plug_data = JsonUtility.FromJson<jsondata_plug_data>(
            "{\"flag\":1,\"result\":{\"Activity\":[{\"activityId\":1001,\"gameName\":\"ixbevan\",\"mouldName\":\"mould1\"}]}}");
        jsondata_activity_data act = GlobalMsgData.GetSelectActivity(1001);
        // The lookup hands back a copy of the stored activity, not the stored object itself; an
        // unknown id gives null.
        Assert.NotSame(GlobalMsgData.plug_data.result.Activity[0], act);
        Assert.Equal(("ixbevan", "mould1"), (act.gameName, act.mouldName));
        Assert.Null(GlobalMsgData.GetSelectActivity(1002));

        var bag = new Data_Bag { bag_dict_argment = new Dictionary<string, int> { { "30", 100 }, { "5", 9 } } };
        Data_Bag_Argment arg = bag.GetBagArgment();
        // With entries "30"->100 and "5"->9, the first entry's key becomes baseCatchRate 30 and
        // its value randomCatchRate 100.
        Assert.Equal((30, 100), (arg.baseCatchRate, arg.randomCatchRate));
        bag.bag_dict_argment.Clear();
        Assert.Null(bag.GetBagArgment());
        bag.bag_dict_argment["rate"] = 1;
        // A key that is not a number fails the integer parse.
        Assert.Throws<FormatException>(() => bag.GetBagArgment());
        System.Globalization.CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void ReadTable_DuplicateKeysBadCellsAndShortLines()
    {
        Harness.Reset(startServer: false);
        // a repeated key keeps the first line and logs
        var d = ReadTable.Read<Dictionary<int, Data_Activity>>("1001\t2\ta\n1001\t3\tb\n");
        Assert.Equal("a", d[1001].icon_name);
        Assert.True(Harness.Logged("run here"));
        // bool other than 0/1 is false, empty cells keep defaults, missing columns too
        Row row = ReadTable.Read<Row>("3\t\t2\t\t\t");
        // Expected: 3, empty name, "2" read as false, empty pos as zero, empty ids as a
        // zero-length array, and the missing kind and part columns left at their defaults.
        Assert.Equal((3, "", false, Vector3.zero, 0, RowKind.Plain, null), (row.id, row.name, row.on, row.pos, row.ids.Length, row.kind, row.part));
        // a cell that does not parse fails the read, naming the type, with the parse error inside, and logs
        EngineHost.Log.Clear();
        // "x" cannot parse as the int id, which is the cell that fails here.
        var failed = Assert.Throws<NullReferenceException>(() => ReadTable.Read<Row>("x\tbox"));
        Assert.Contains("Row", failed.Message);
        Assert.IsType<FormatException>(failed.InnerException);
        Assert.True(Harness.Logged("需要:Row类型"));
    }

    [Fact]
    public void Encryption_And_NoNetworkFailure_OnNextUpdate_OnMainThread()
    {
        Harness.Reset(startServer: false);
        GameObject managers = Harness.Boot();
        EncryManager enc = EncryManager.Instance;
        // DES both ways with the key set by SetDesKey (key = IV)
        enc.SetDesKey(DesKey);
        const string plain = "customerId=13800000000&opTime=0 你好";
        string des = enc.Encrypt(plain, EncryType.DES);
        Assert.NotEqual(plain, des);
        Assert.Equal(plain, enc.Decrypt(des));
        byte[] key = System.Text.Encoding.UTF8.GetBytes(DesKey);
        Assert.Equal(plain, EncryptHelper.DESDecrypt(des, key, key));
        // RSA: what the server encrypts with the public half decrypts with EncryManager's key (RSA and None)
        string pub = StandInServer.PublicKey;
        const string secret = "{\"secId\":7,\"secKey\":\"abcdefgh\"}";
        Assert.Equal(secret, enc.Decrypt(EncryptHelper.RSAEncrypt(secret, pub), EncryType.RSA));
        // EncryType.None has the same value as SimpleRSA, so this decrypts with RSA too.
        Assert.Equal(secret, enc.Decrypt(EncryptHelper.RSAEncrypt(secret, pub), EncryType.None));

        // Sets the native user id 42 that appears as id=42 in request URLs.
        managers.SendMessage("CallBack_NativeInfo", "{\"userID\":42}");
        Application.internetReachability = NetworkReachability.NotReachable;
        HttpRespondData failed = null;
        int thread = 0;
        bool ok = false;
        MessageManager.Instance.HttpSend(MsgUrl.MSG_CurrencyQuery, r => ok = true,
            r => { failed = r; thread = Environment.CurrentManagedThreadId; }, EncryType.DES, "13800000000", 3);
        Assert.Null(failed);
        // The failure is not raised inside HttpSend; one frame runs it, on the thread that drives
        // the frames.
        EngineHost.Frame(1f / 30);
        Assert.Equal("网络未开启", failed.respond);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        Assert.False(ok);
        // The failure URL shows the plain key=value data, not the DES text, with opTime 0.
        Assert.Equal(GameConfig.cServerAddress + "/PELVORIXManage/activityConfiguration/activityCurrencyQuery?id=42&data=customerId=13800000000&goodsType=3&opTime=0", failed.url);
        Assert.True(Harness.Logged(failed.url + ":网络未开启"));

        // SendMsg with values keeps the server address's https
        GameConfig.cServerAddress = "https://203.0.113.10:5438";
        WWW sent = null;
        // The '?orgId' part names the value "org"; the expected url below has no query, so the
        // value goes elsewhere.
        MessageManager.Instance.SendMsg("/ZHBSManage/plugout/saveUserOperate?orgId", w => sent = w, w => sent = w, "org");
        Assert.True(Harness.Until(() => sent != null));
        Assert.Equal("https://203.0.113.10:5438/ZHBSManage/plugout/saveUserOperate", sent.url);
    }

    [Fact]
    public void HttpRequestData_BodiesForValuesOnlyDesAndGet()
    {
        Harness.Reset(startServer: false);
        Harness.Boot().SendMessage("CallBack_NativeInfo", "{\"userID\":42}");
        EncryManager.Instance.SetDesKey(DesKey);
        MessageManager.opTime = 5;

        // None / SimpleRSA: values only, a missing value leaves its '&', then opTime; RSA-encrypted
        var rsa = new HttpRequestData("http://h/login?orgId;customerId;vip", null, null, EncryType.SimpleRSA, "org", 7);
        Assert.Equal("http://h/login", rsa.url);
        Assert.Equal("http://h/login?id=42&data=org&7&&5", rsa.error_notice_url);
        Assert.StartsWith("id=42&data=", rsa.url_data);
        // Skipping the 11 characters of "id=42&data=" leaves Base64 of one 128-byte RSA block, the
        // size a 1024-bit key gives.
        Assert.Equal(128, Convert.FromBase64String(rsa.url_data.Substring(11)).Length);
        Assert.True(rsa.IsPost());

        // DES: key=value pairs, a missing value as "key=", opTime counted on; data decrypts with the DES key
        var des = new HttpRequestData("http://h/query?customerId;goodsType;extra", null, null, EncryType.DES, "138", 3);
        Assert.StartsWith("id=42&data=", des.url_data);
        // opTime was 5 for the RSA request and is 6 here, so each request with data counts it on
        // by one.
        Assert.Equal("customerId=138&goodsType=3&extra=&opTime=6", EncryManager.Instance.Decrypt(des.url_data.Substring(11)));
        Assert.Equal(new Uri("http://h/query"), des.request.RequestUri);

        // GET: no '?', the url kept, no body, opTime untouched
        var get = new HttpRequestData("http://h/api/getApiVersion", null, null, EncryType.DES);
        Assert.Equal(("http://h/api/getApiVersion", "http://h/api/getApiVersion"), (get.url, get.respond.url));
        Assert.False(get.IsPost());
        // 5 before, used by the RSA and DES requests, 7 after; the GET left it alone.
        Assert.Equal(7, MessageManager.opTime);
    }

    [Fact]
    public void HttpSend_ServerAnswerHandedBackOnMainThread()
    {
        Harness.Reset();
        Harness.BootToLobby();
        string answer = null;
        int thread = 0;
        MessageManager.Instance.HttpSend(MsgUrl.MSG_CurrencyQuery,
            r => { answer = EncryManager.Instance.Decrypt(r.respond); thread = Environment.CurrentManagedThreadId; },
            null, EncryType.DES, GlobalData.gNativeInfo.phoneNum, 3);
        // Still null right after the call: the answer arrives only in a later frame.
        Assert.Null(answer);
        Assert.True(Harness.Until(() => answer != null, 10));
        Assert.Contains("numberCurrency", answer);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        Assert.Empty(EngineHost.Exceptions);
    }
}
