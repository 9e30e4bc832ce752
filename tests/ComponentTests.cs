/*
 * Exercises single plug components: the splash countdown, the sound manager's sources and music
 * crossfade, the QR encoder, the scrolling text ticker, the off-screen arrow, clouds, the render
 * queue, panels, the warp list and the package label. Most tests build a minimal hierarchy by hand
 * with Add and Rect, then step frames through EngineHost and check positions, volumes, texts or
 * times. The splash, sound and label tests boot the whole plug instead, since they depend on
 * downloaded or packaged resources. Tests without a server pass startServer false to Reset.
 */
using System.Text.RegularExpressions;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class ComponentTests
{
    /// <summary>
    /// The directory where boot caches the downloaded files. The splash test changes files here and
    /// relies on a keepCache reset to keep them.
    /// </summary>
    static string Cache => Application.temporaryCachePath + "/100003/1001/Windows/";
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Parenting is optional. Without a parent the object is a scene root.
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }
    static RectTransform Rect(string name, float w, float h, Transform parent = null)
    {
        var rt = Add<RectTransform>(name, parent);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    [Fact]
    public void Splash_Counts321ThenGoesOn_WithoutArtAtOnce()
    {
        Harness.Reset();
        // The first boot only fills the cache with config.txt and the splash textures.
        Harness.BootToLobby();
        // The day's background joins the cached plug list and bundles.
        string day = GameHelper.GetSysTime("MMdd");
        // Copies an existing splash texture under today's MMdd name, and adds a config line
        // pointing to it, so the next boot finds a background for today.
        File.Copy(Cache + "texture_splash_1.png", Cache + "texture_splash_" + day + ".png");
        File.AppendAllText(Cache + "config.txt", "\ntexture_splash_" + day + "\tday\t1\t100003/1001/Windows/texture_splash_" + day + ".png\t" + day + ".png\t0");
        // keepCache keeps the edited files, so the second boot reads them from the cache.
        Harness.Reset(keepCache: true);
        Harness.Boot();
        // One frame lets GlobalManager start before polling begins.
        EngineHost.Frame(1 / 30f);
        var seen = new List<string>(); // background and count shown
        Assert.True(Harness.Until(() =>
        {
            SplashPanel panel = SingletonUI<SplashPanel>.Instance;
            string shown = panel != null && panel.text.sprite != null ? panel.bg.sprite.name + " " + panel.text.sprite.name : null;
            // Appends a background and count pair only when it differs from the previous one, so
            // each count shown over many frames is recorded once.
            if (shown != null && (seen.Count == 0 || seen[^1] != shown)) seen.Add(shown);
            return Harness.State != "Init";
        }, 10));
        // Today's background is shown with 3, then 2, then 1, and nothing else appears before the
        // state leaves Init.
        Assert.Equal(new[] { day + " 3", day + " 2", day + " 1" }, seen);
        // About one second per count, so three counts end between 3 and 3.3 s.
        Assert.InRange(Time.time, 3f, 3.3f);

        // The day's background missing from the cache: the splash is released at once.
        File.Delete(Cache + "texture_splash_" + day + ".png");
        Harness.Reset(keepCache: true);
        Harness.Boot();
        EngineHost.Frame(1 / 30f);
        Assert.True(Harness.Until(() => Harness.State != "Init", 10));
        Assert.InRange(Time.time, 0f, 0.2f);
        Assert.Null(EngineHost.FindAny("splashpanel"));
    }

    static SoundManager BootWithSounds()
    {
        Harness.Reset();
        StandInServer.Data.lobby = "prirorex";
        Harness.BootToLobby("prirorex_mould1_start");
        return SoundManager.Instance;
    }

    static GameObject SceneMusic(string clip)
    {
        var go = new GameObject("music " + clip);
        // The object is inactive while the fields are set, because activating it runs OnEnable.
        // Scene_Music would otherwise start with an empty clip name.
        go.SetActive(false);
        var music = go.AddComponent<Scene_Music>();
        music.mMusic_Soruce = ResourceSource.lobby;
        music.mMusic_Name = clip;
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void Sound_SceneMusicCrossFades_AnimSoundOnEnter()
    {
        SoundManager sound = BootWithSounds();
        SceneMusic("show");
        // The first scene music fades in to volume 1 within two seconds.
        Assert.True(Harness.Until(() => sound.mMusics[0].volume >= 1, 2));
        GameObject gold = SceneMusic("gold");
        EngineHost.RunFor(0.5f);
        // The new track takes mMusics[0] and the old one moves to [1]. Halfway through, both are
        // playing, and the new one's volume of 0.3 to 0.7 fits a crossfade of about one second.
        Assert.Equal(new[] { "gold", "show" }, sound.mMusics.Select(s => s.clip.name));
        Assert.True(sound.mMusics.All(s => s.isPlaying));
        Assert.InRange(sound.mMusics[0].volume, 0.3f, 0.7f);
        // The old track stops within the next second, and the new one is then at full volume.
        Assert.True(Harness.Until(() => !sound.mMusics[1].isPlaying, 1));
        Assert.Equal(1f, sound.mMusics[0].volume);
        gold.SetActive(false);
        // Deactivating the object that requested the music stops it immediately, with no fade.
        Assert.False(sound.mMusics[0].isPlaying);

        var box = Add<Animator>("box");
        box.states.Add(new AnimatorState { name = "open" });
        var enter = ScriptableObject.CreateInstance<Anim_Sound>();
        enter.mEnter_Sound_Source = ResourceSource.lobby;
        enter.mEnter_Sound_Name = "open";
        // The Anim_Sound behaviour attached to the state plays its clip when the animator enters
        // that state, on the same Play call.
        box.AddStateBehaviour("open", enter);
        box.Play("open");
        Assert.Equal("open", sound.mSounds[0].clip.name);
        Assert.True(sound.mSounds[0].isPlaying);
    }

    [Fact]
    public void Sound_BusySources_StopByName_NoFade()
    {
        SoundManager sound = BootWithSounds();
        foreach (string clip in new[] { "show", "gold", "open", "gold", "dropdown", "open" })
            sound.PlaySound(ResourceSource.lobby, clip);
        // Six clips go to five sources. Once all five are busy, the sixth, "open", replaces "show"
        // in the first source.
        Assert.Equal(new[] { "open", "gold", "open", "gold", "dropdown" }, sound.mSounds.Select(s => s.clip.name));
        sound.StopSound("gold");
        // StopSound stopped only the first playing "gold". The second "gold" at index 3 keeps
        // playing.
        Assert.Equal(new[] { true, false, true, true, true }, sound.mSounds.Select(s => s.isPlaying));
        sound.PlaySound(ResourceSource.lobby, "show");
        // The next clip goes to the idle source at index 1.
        Assert.Equal("show", sound.mSounds[1].clip.name);
        EngineHost.RunFor(0.3f);
        Assert.DoesNotContain(sound.mSounds, s => s.isPlaying);

        sound.PlayMusic(ResourceSource.lobby, "show");
        // With these arguments "gold" starts at once at volume 0.5 and "show" stops, with no
        // crossfade.
        sound.PlayMusic(ResourceSource.lobby, "gold", true, 0.5f, false);
        Assert.Equal(0.5f, sound.mMusics[0].volume);
        Assert.Equal(new[] { true, false }, sound.mMusics.Select(s => s.isPlaying));
        // StopMusic matches by clip name, so naming the stopped "show" leaves "gold" playing.
        sound.StopMusic("show");
        Assert.True(sound.mMusics[0].isPlaying);
        sound.StopMusic("gold");
        Assert.False(sound.mMusics[0].isPlaying);
    }

    [Fact]
    public void QrCode_CropDecodesBack()
    {
        Harness.Reset(startServer: false);
        var barcode = Add<Barcode>("qr");
        barcode.scanImgae = Add<Image>("scan");
        string url = "http://203.0.113.10:5438/activity?id=1001&user=13800000000";
        // The QR image is encoded at 256 pixels, and the shown sprite is a 222-pixel crop held in
        // encoded1.
        barcode.UpdateQrCode(url);
        Assert.Equal(256, barcode.encoded.width);
        Sprite sprite = barcode.scanImgae.sprite;
        Assert.Same(barcode.encoded1, sprite.texture);
        Assert.Equal(222f, sprite.rect.width);

        // The red channel serves as grey, since the QR pixels are black or white.
        Color32[] pixels = sprite.texture.GetPixels32();
        var gray = new byte[222 * 222];
        for (int y = 0; y < 222; y++)
            for (int x = 0; x < 222; x++) gray[(221 - y) * 222 + x] = pixels[y * 222 + x].r; // texture rows run bottom-up
        var bitmap = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(gray, 222, 222, RGBLuminanceSource.BitmapFormat.Gray8)));
        // Decoding the cropped sprite gives back the exact URL, so the crop keeps the whole code.
        Assert.Equal(url, new QRCodeReader().decode(bitmap)?.Text);
    }

    static TextIncubater Ticker(float speed)
    {
        var ticker = Rect("ticker", 1280, 120);
        ticker.gameObject.AddComponent<Image>();
        // The template TextItem is disabled, so only the clones the incubater spawns pass Items'
        // enabled filter.
        var template = Rect("item", 10, 40, ticker);
        var item = template.gameObject.AddComponent<TextItem>();
        item.enabled = false;
        item.speed = speed;
        item.currentText = Add<Text>("text", template);
        item.TextColors = new[] { Color.white };
        var incubater = ticker.gameObject.AddComponent<TextIncubater>();
        incubater.item = item;
        incubater.ScrollArea = Rect("area", 1280, 120, ticker);
        return incubater;
    }

    /// <summary>
    /// Only enabled items count, which excludes the template.
    /// </summary>
    static List<string> Items() { return UnityEngine.Object.FindObjectsOfType<TextItem>().Where(i => i.enabled).Select(i => i.text).ToList(); }

    [Fact]
    public void Ticker_SpawnsScrollsAndRemoves()
    {
        Harness.Reset(startServer: false);
        TextIncubater ticker = Ticker(300);
        Image background = ticker.GetComponent<Image>();
        Assert.True(Harness.Until(() => Items().Count > 0, 30));
        // The first item appears between 10 and 29.1 s after start, which bounds the spawn
        // interval.
        Assert.InRange(Time.time, 10f, 29.1f);
        // One more frame so the spawned item has its text set.
        EngineHost.Frame(1 / 30f);
        // The text is a fixed prefix, then a number starting with 1 masked as three digits, four
        // asterisks and four digits, then one of two fixed endings.
        Assert.Matches(new Regex(@"^恭喜1\d\d\*{4}\d{4}(获得10元话费|寻到宝箱,获得100金币)$"), Items()[0]);
        // The ticker's background Image is shown while an item scrolls.
        Assert.True(Harness.Shows("****") && background.enabled);
        var item = GameObject.Find("item(Clone)").transform;
        float x = item.localPosition.x;
        EngineHost.Frame(0.1f);
        // A speed of 300 over 0.1 s moves the clone 30 units to the left.
        Assert.Equal(x - 30, item.localPosition.x, 3);
        float t = Time.time;
        // Removal takes more than 4.2 s, which fits crossing the 1280-wide area at 300 units per
        // second (about 4.27 s).
        Assert.True(Harness.Until(() => Items().Count == 0, 10) && Time.time - t > 4.2f);
        EngineHost.Frame(1 / 30f);
        // The background is hidden again once no item is left.
        Assert.False(background.enabled);
        Assert.False(Harness.Shows("****"));
    }

    [Fact]
    public void Ticker_ActiveTimesAndWeights()
    {
        Harness.Reset(startServer: false);
        // A fixed seed makes the weighted picks repeatable, so the ratio bounds below hold on
        // every run.
        UnityEngine.Random.InitState(6);
        // Speed 0 keeps every spawned item in place, so all of them can be counted afterwards.
        TextIncubater ticker = Ticker(0);
        ticker.MinIntervalTime = 0;
        ticker.MaxIntervalTime = 1; // an item every frame
        // One frame first, so the replacement config is set after the component has started.
        EngineHost.Frame(1 / 30f);
        // The half of the day that excludes the current hour, so entry 2 is inactive now despite
        // its weight of 100.
        string elsewhen = DateTime.Now.Hour >= 12 ? "0000-1159" : "1200-2359";
        TextIncubater.dmConfig = new Dictionary<string, Data_DMTexts>
        {
            { "1", new Data_DMTexts { id = "1", activeTime = "0000-2359", weight = 3, textDesc = "A{0}" } },
            { "2", new Data_DMTexts { id = "2", activeTime = elsewhen, weight = 100, textDesc = "B{0}" } },
            { "3", new Data_DMTexts { id = "3", activeTime = "0000-2359", weight = 7, textDesc = "C{0}" } },
        };
        EngineHost.RunFor(10);
        List<string> texts = Items();
        int a = texts.Count(t => t.StartsWith("A")), c = texts.Count(t => t.StartsWith("C"));
        Assert.Equal(0, texts.Count(t => t.StartsWith("B")));
        // Ten seconds at about one item per frame gives roughly 300 items.
        Assert.InRange(a + c, 295, 301);
        // Only entries 1 and 3 are active, so entry 1's expected share is 3 / (3 + 7) = 0.3.
        Assert.InRange(a / (float)(a + c), 0.22f, 0.38f);

        TextIncubater.dmConfig.Remove("1");
        TextIncubater.dmConfig.Remove("3");
        EngineHost.RunFor(1);
        // With only the inactive entry left, no item spawns, and the count stays unchanged.
        Assert.Equal(texts.Count, Items().Count);
    }

    static RectTransform Arrow(Vector3 target)
    {
        var camera = Add<Camera>("camera");
        // A 50 × 50 arrow on a 1280 × 720 canvas, so its centre can reach at most 640 − 25 = 615
        // on x and 360 − 25 = 335 on y.
        var arrow = Rect("arrow", 50, 50, Rect("canvas", 1280, 720));
        var box = new GameObject("target");
        box.transform.position = target;
        arrow.gameObject.AddComponent<PointToTargetInUI>().Init(camera, box);
        // One frame lets PointToTargetInUI place and turn the arrow.
        EngineHost.Frame(1 / 30f);
        return arrow;
    }

    [Fact]
    public void Arrow_AtEdgeTowardsTarget_AndBehind()
    {
        Harness.Reset(startServer: false);
        var arrow = Arrow(new Vector3(5, 5, 10));
        Assert.Equal(45f, arrow.localEulerAngles.z, 2);
        // The diagonal direction meets the top edge first, giving (335, 335).
        Assert.Equal(new Vector2(335, 335), arrow.anchoredPosition);

        arrow = Arrow(new Vector3(-5, -5, 10));
        Assert.Equal(225f, arrow.localEulerAngles.z, 2);
        Assert.Equal(new Vector2(-335, -335), arrow.anchoredPosition);

        arrow = Arrow(new Vector3(5, 5, -10)); // behind: 45 becomes 22.5
        Assert.Equal(22.5f, arrow.localEulerAngles.z, 2);
        // A target behind the camera halves the angle to 22.5°, pinning x to the right edge at
        // 615, with y = 640 · tan 22.5° − 25 ≈ 240.1.
        Assert.Equal(615f, arrow.anchoredPosition.x, 2);
        Assert.Equal(640 * Mathf.Tan(22.5f * Mathf.Deg2Rad) - 25, arrow.anchoredPosition.y, 2);
    }

    [Fact]
    public void Clouds_Wrap_RenderQueue()
    {
        Harness.Reset(startServer: false);
        var sky = Add<CloudAnima>("clouds");
        Transform small = new GameObject("small").transform, big = new GameObject("big").transform;
        small.SetParent(sky.transform);
        big.SetParent(sky.transform);
        small.localPosition = new Vector3(-3.45f, 1, 0);
        big.localScale = new Vector3(2, 2, 2);
        EngineHost.Frame(1 / 30f);
        // Each frame moves a child 0.1 to the left, divided by its scale, so the child at scale 2
        // moves 0.05.
        Assert.Equal(-3.55f, small.localPosition.x, 4);
        Assert.Equal(-0.05f, big.localPosition.x, 4);
        EngineHost.Frame(1 / 30f);
        // Past its left bound the small cloud reappears on the right, at 3.4 rather than −3.65.
        Assert.Equal(3.4f, small.localPosition.x, 4);

        var renderer = Add<SkinnedMeshRenderer>("model");
        renderer.materials = new[] { new Material(), new Material() };
        renderer.gameObject.AddComponent<SetRenderQueue>();
        // SetRenderQueue gives the first material queue 3000 and the second 2000.
        Assert.Equal(new[] { 3000, 2000 }, renderer.materials.Select(m => m.renderQueue));
    }

    [Fact]
    public void AimAndLock_Success()
    {
        Harness.Reset(startServer: false);
        var animator = Add<Animator>("aimandlockpanel");
        animator.states = new List<AnimatorState>
        {
            new AnimatorState { name = "idle" },
            new AnimatorState { name = "aimed", length = 0.5f, next = "locking" },
            new AnimatorState { name = "locking", length = 1f },
        };
        var panel = animator.gameObject.AddComponent<AimAndLockPanel>();
        panel.uiAnimator = animator;
        panel.playIdle();
        EngineHost.RunFor(2);
        // Idle alone never reports success.
        Assert.False(panel.IsOpenSuccess);
        panel.playLock();
        EngineHost.RunFor(1.2f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("locking"));
        Assert.False(panel.IsOpenSuccess);
        // Success arrives 1.2 to 1.7 s after playLock, which matches the end of "locking".
        // playIdle clears it again.
        Assert.True(Harness.Until(() => panel.IsOpenSuccess, 0.5f));
        panel.playIdle();
        Assert.False(panel.IsOpenSuccess);
    }

    [Fact]
    public void Panels_WebView_Progress_Test()
    {
        Harness.Reset();
        var canvas = Rect("canvas", 1280, 720);
        var lockPanel = Rect("lockpanel", 600, 600, canvas).gameObject.AddComponent<ArLockPanel>();
        lockPanel.Open();
        // The lock panel shows and hides through its scale (1 or 0), and _Open tracks the state.
        Assert.True(lockPanel._Open && lockPanel.transform.localScale.x == 1);
        lockPanel.Close();
        Assert.True(!lockPanel._Open && lockPanel.transform.localScale.x == 0);

        var location = Rect("locationpanel", 600, 300, canvas).gameObject.AddComponent<LocationPanel>();
        location.closeButton = Add<Button>("close", location.transform);
        Add<Text>("hint", location.transform).text = "请到活动区域内";
        // InitButton wires the close button, so invoking its onClick hides the hint text.
        location.InitButton();
        location.Open();
        Assert.True(Harness.Shows("请到活动区域内"));
        location.closeButton.onClick.Invoke();
        Assert.False(Harness.Shows("请到活动区域内"));

        var web = Rect("uniwebviewpanel", 1280, 720, canvas).gameObject.AddComponent<UniWebViewPanel>();
        web.closeButton = Add<Button>("close", web.transform);
        // One frame lets the web panel start before Open.
        EngineHost.Frame(1 / 30f);
        int closed = 0;
        web.Open(() => closed++);
        web.closeButton.onClick.Invoke();
        // The close button only invokes the callback passed to Open. The panel itself stays open
        // until Close is called.
        Assert.True(web._Open && closed == 1);
        web.Close();
        Assert.True(!web._Open && web.transform.localScale.x == 0);
        Assert.Equal((1280, 720, 1), (UniWebViewHelper.screenWidth, UniWebViewHelper.screenHeight, UniWebViewHelper.screenScale));
        Assert.Equal("file:///android_asset/h5/index.html", UniWebViewHelper.streamingAssetURLForPath("h5/index.html"));

        var progress = Rect("progresspanel", 600, 100, canvas).gameObject.AddComponent<ProgressPanel>();
        progress.mImage = Rect("bar", 600, 20, progress.transform);
        progress.mText = Add<Text>("text", progress.transform);
        progress.Open("加载中");
        EngineHost.Frame(1 / 30f);
        // The bar starts at scale 0, and the task added next fills it past 0.9 when the download
        // finishes.
        Assert.True(Harness.Shows("加载中") && progress.mImage.localScale.x == 0);
        progress.AddTask(new WWW("http://bundles.example/100003/Version.txt"), 10);
        Assert.True(Harness.Until(() => progress.mImage.localScale.x > 0.9f));
        progress.Close();
        Assert.False(Harness.Shows("加载中"));

        Add<test>("test");
        EngineHost.Frame(1 / 30f);
        // The test component logs the persistent data path on its first frame.
        Assert.True(Harness.Logged("error: " + Application.persistentDataPath));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WarpContentItem()
    {
        Harness.Reset(startServer: false);
        var list = Add<UIWarpContent>("list");
        var filled = new List<(string, int)>();
        list.onInitializeItem = (go, i) => filled.Add((go.name, i));
        var item = Add<UIWarpContentItem>("row", list.transform);
        item.WarpContent = list;
        item.Index = 7;
        // Setting Index places row 7 at y = −700.
        Assert.Equal(new Vector3(0, -700, 0), item.transform.localPosition);
        item.Index = 12;
        item.Index = -1;
        // Each valid index reaches onInitializeItem with the object renamed to the zero-padded
        // index. Index −1 never reaches it.
        Assert.Equal(new[] { ("07", 7), ("12", 12) }, filled);
    }

    [Fact]
    public void PackageLabel_FpsAndVersions()
    {
        Harness.Reset();
        Harness.Boot();
        EngineHost.RunFor(1);
        // With the packaged config, no FPS label appears even after a second.
        Assert.False(Harness.Shows("@FPS"));

        // show_package_version=1 in a copy of the package config
        Harness.Reset();
        // Switching show_package_version from 0 to 1 in a copied config turns the label on at the
        // next boot.
        Harness.PlugConfig("show_package_version=0", "show_package_version=1");
        Harness.Boot();
        EngineHost.Frame(1 / 30f);
        // The first reading shows 60, before a full second of frames has been measured.
        Assert.True(Harness.Shows("@FPS :60,Plug_V:100003, Package_V:10001"));
        EngineHost.RunFor(1.1f);
        // After 1.1 s at the pace the frames are stepped here, the reading is 30.
        Assert.True(Harness.Shows("@FPS :30,Plug_V:100003, Package_V:10001"));
    }
}
