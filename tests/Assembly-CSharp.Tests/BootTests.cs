using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    /// <summary>
    /// A device in a temporary folder (data path with the repository's Resources, its own
    /// StreamingAssets and activity, a fresh persistent path) and the game server stand-in in process.
    /// </summary>
    public abstract class BootTest : WorldTest
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
        protected string Streaming { get { return Path.Combine(root, "Assets", "StreamingAssets"); } }
        protected string Download { get { return Path.Combine(root, "server", "download"); } }
        protected readonly int port = FreePort();
        WebApplication server;

        protected BootTest()
        {
            Directory.CreateDirectory(Path.Combine(root, "Assets", "Plugins", "Android"));
            Directory.CreateDirectory(Path.Combine(Streaming, "setup"));
            Directory.CreateDirectory(Path.Combine(Streaming, "other"));
            Directory.CreateDirectory(Download);
            Directory.CreateSymbolicLink(Path.Combine(root, "Assets", "Resources"), Path.Combine(RepoRoot, "Assets", "Resources"));
            File.Copy(Path.Combine(RepoRoot, "Assets", "StreamingAssets", "other", "splash.png"), Path.Combine(Streaming, "other", "splash.png"));
            Pack(Path.Combine(Streaming, "setup", "all.tse"), "C4_UniversalView_DSP_EL.ttf", new byte[0]);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(root, "Assets"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", Path.Combine(root, "persistent"));
            Device("android_test", "1.0.0");
            File.WriteAllText(Path.Combine(root, "server", "channels.txt"), "android_test=7\n");
        }

        public override void Dispose()
        {
            base.Dispose();
            if (server != null)
            {
                server.StopAsync().Wait();
            }
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
            Directory.Delete(root, true);
        }

        protected static byte[] MainDll { get { return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Main.dll")); } }

        /// <summary>The stand-in's bundle: a zip whose first entry is the main asset.</summary>
        protected static void Pack(string file, string entry, byte[] content)
        {
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            using (Stream s = zip.CreateEntry(entry).Open())
            {
                s.Write(content, 0, content.Length);
            }
        }

        protected void Device(string channel, string packageVersion)
        {
            File.WriteAllText(Path.Combine(root, "Assets", "Plugins", "Android", "activity.txt"), "getChannelId=" + channel + "\n");
            File.WriteAllText(Path.Combine(Streaming, "config.txt"), "127.0.0.1:" + port + ";android\n");
            File.WriteAllText(Path.Combine(Streaming, "Resconfig.txt"), packageVersion + "\nres list\n");
        }

        protected void StartServer(string version)
        {
            File.WriteAllText(Path.Combine(root, "server", "updateinfo.txt"), "version_dll=" + version + "\ndll_url={host}\n");
            server = GameServer.Build(port, Path.Combine(root, "server"));
            server.StartAsync().Wait();
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        /// <summary>Steps frames, with real time passing for the downloads, until the condition holds.</summary>
        protected static bool RunUntil(Func<bool> condition, double seconds = 15)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Engine.Step(0.05f);
                Thread.Sleep(2);
            }
            return true;
        }

        protected GameObject uiRoot;

        /// <summary>The first scene: the UI camera and the GameLoader with rootUICamera set.</summary>
        protected GameLoader Boot()
        {
            uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<Camera>();
            return Make<GameLoader>("GameLoader", null, l => l.rootUICamera = uiRoot);
        }

        protected static string Tip { get { return GlobeBriage.GetInst().loadingData.tips.text; } }
        protected string CachedDll { get { return Path.Combine(root, "persistent", "vercache", "a_pp.dp"); } }
    }

    public class BootTests : BootTest
    {
        [Fact]
        public void GameLoader_NewerServerVersion_DownloadsTheDllCachesItAndStartsMain()
        {
            Pack(Path.Combine(Streaming, "a_pp.dp"), "Main.bytes", MainDll);
            Pack(Path.Combine(Download, "a_pp.dp"), "Remote.bytes", MainDll);
            StartServer("1.0.1");
            GameLoader loader = Boot();

            Transform logo = null;
            Assert.True(RunUntil(() => (logo = uiRoot.transform.Find("TSHD_logo(Clone)")) != null));
            UITexture splash = logo.Find("Anchor/InitBg").GetComponent<UITexture>();
            Assert.True(RunUntil(() => splash.mainTexture != null));
            Assert.Equal(256, splash.mainTexture.width);
            Assert.True(RunUntil(() => loader.GetComponent("Main") != null));

            GlobeBriage b = GlobeBriage.GetInst();
            Assert.Equal("https://127.0.0.1:" + port + "/", b.configUrl);
            Assert.Equal("android", b.platformStr);
            Assert.Equal("7", b.PlatformIndex);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Download, "a_pp.dp")), File.ReadAllBytes(CachedDll));
            Assert.Equal("1.0.1", PlayerPrefs.GetString("saveVer"));
            Assert.Equal(new[] { "1", "0", "1" }, b.clientVersion_update);
            Assert.Equal("まもなくゲームが始まります。", Tip);
            Assert.Same(uiRoot.transform, b.loadingData.transform.parent);

            Assert.True(Engine.StepUntil(() => logo == null, 0.05f, 25));     // a second after all.tse loaded
            Assert.True(Time.time >= 1f);

            File.Delete(Path.Combine(Download, "a_pp.dp"));     // the next start takes the cached dll
            Engine.Reset();
            loader = Boot();
            Assert.True(RunUntil(() => loader.GetComponent("Main") != null));
            File.WriteAllText(CachedDll, "cut");                // a cut cached dll is dropped
            Engine.Reset();
            Boot();
            Assert.True(RunUntil(() => GlobeBriage.GetInst().loadingData != null && Tip == StringUtil.GetText("资源初始化失败，请重启再试！")));
            Assert.False(File.Exists(CachedDll));
        }

        [Fact]
        public void GameLoader_SameVersion_TakesTheDllFromStreamingAssets()
        {
            Pack(Path.Combine(Streaming, "a_pp.dp"), "Main.bytes", MainDll);
            Pack(Path.Combine(Download, "a_pp.dp"), "Remote.bytes", MainDll);
            StartServer("1.0.0");
            GameLoader loader = Boot();

            Assert.True(RunUntil(() => loader.GetComponent("Main") != null));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Streaming, "a_pp.dp")), File.ReadAllBytes(CachedDll));
            Assert.Equal("1.0.0", PlayerPrefs.GetString("saveVer"));
        }

        [Fact]
        public void GameLoader_UnknownChannel_ShowsTheSupportTipAndNeverStartsMain()
        {
            Device("no_such_channel", "1.0.0");
            Pack(Path.Combine(Streaming, "a_pp.dp"), "Main.bytes", MainDll);
            StartServer("1.0.0");
            GameLoader loader = Boot();

            Assert.True(RunUntil(() => GlobeBriage.GetInst().loadingData != null && Tip == "読み込みエラー\nカスタマーサポートにご連絡ください。"));
            Assert.False(RunUntil(() => loader.GetComponent("Main") != null, 1));
        }

        [Fact]
        public void GameLoader_ServerDown_TapOnTheBackgroundRetriesAndBootsOnceItAnswers()
        {
            Pack(Path.Combine(Streaming, "a_pp.dp"), "Main.bytes", MainDll);
            Pack(Path.Combine(Download, "a_pp.dp"), "Remote.bytes", MainDll);
            GameLoader loader = Boot();

            Assert.True(RunUntil(() => GlobeBriage.GetInst().loadingData != null && Tip.EndsWith("再試行するにはタップしてください。")));
            Assert.False(RunUntil(() => loader.GetComponent("Main") != null, 0.5));

            StartServer("1.0.1");
            GlobeBriage.GetInst().loadingData.GameBg.SendMessage("OnClick");
            Assert.True(RunUntil(() => loader.GetComponent("Main") != null));
            Assert.Equal("7", GlobeBriage.GetInst().PlatformIndex);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Download, "a_pp.dp")), File.ReadAllBytes(CachedDll));
        }

        [Fact]
        public void GameLoader_BundleWithoutMain_DeletesTheCachedDllAndShowsTheFailureTip()
        {
            byte[] noMain = File.ReadAllBytes(typeof(UIWidget).Assembly.Location);
            Pack(Path.Combine(Download, "a_pp.dp"), "Other.bytes", noMain);
            StartServer("1.0.1");
            GameLoader loader = Boot();

            string failed = StringUtil.GetText("资源初始化失败，请重启再试！");
            Assert.NotEqual("资源初始化失败，请重启再试！", failed);
            Assert.True(RunUntil(() => GlobeBriage.GetInst().loadingData != null && Tip == failed));
            Assert.False(File.Exists(CachedDll));
            Assert.Null(loader.GetComponent("Main"));
        }

        [Fact]
        public void StartAndroid_LoadsMainFromItsBundleLogsTheTypesAndAddsIt()
        {
            Pack(Path.Combine(Streaming, "Main.assetbundle"), "Main.bytes", MainDll);
            string logged = string.Empty;
            Application.LogCallback log = (text, stack, type) => logged += text + "\n";
            Application.logMessageReceived += log;
            try
            {
                StartAndroid loader = Make<StartAndroid>("StartAndroid");
                Assert.True(RunUntil(() => loader.GetComponent("Main") != null, 5));
                Engine.Step(0.05f);
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            Assert.Contains("\nMain\n", logged);
            Assert.Contains("Main started on StartAndroid", logged);
        }

        [Fact]
        public void MiniLoader_CentresTheSplashDrawsTheLastTipAndDestroysTheLogo()
        {
            miniLoader mini = Make<miniLoader>("miniLoader");
            Engine.Step(0.05f);
            Texture logo = mini.logo;
            Assert.Equal(256, logo.width);
            FieldInfo rect = typeof(miniLoader).GetField("rect", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(new Rect(352, 256, 256, 128), (Rect)rect.GetValue(mini));
            mini.setTip("first");
            mini.setTip("last");
            Assert.Equal("last", typeof(miniLoader).GetField("tip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mini).ToString());
            Engine.Step(0.05f);

            UnityEngine.Object.Destroy(mini.gameObject);
            Engine.Step(0.05f);
            Assert.True(logo == null);
        }

        [Fact]
        public void GlobeBriage_LoaderHelpers_ErrorFlagCoroutinesOnMainGoAndTipsOnlyInDllMode()
        {
            Pack(Path.Combine(Streaming, "a_pp.dp"), "Main.bytes", MainDll);
            GameLoader loader = Boot();
            GlobeBriage b = GlobeBriage.GetInst();
            Assert.Same(loader, RunUntil(() => b.mainGo == loader) ? b.mainGo : null);

            string text = null;
            bool? failed = null;
            b.StartCoroutine(Path.Combine(Streaming, "Resconfig.txt"), (www, isError) => { text = www.text; failed = isError; });
            Assert.True(RunUntil(() => failed.HasValue));
            Assert.False(failed.Value);
            Assert.StartsWith("1.0.0", text);
            failed = null;
            b.StartCoroutine(Path.Combine(Streaming, "missing.txt"), (www, isError) => failed = isError);
            Assert.True(RunUntil(() => failed.HasValue));
            Assert.True(failed.Value);

            Assert.True(RunUntil(() => b.loadingData != null));
            LoadingWindowData view = b.loadingData;
            b.useDll = false;
            b.DestoryGameTips();
            Assert.Same(view, b.loadingData);
            b.useDll = true;
            b.DestoryGameTips();
            Assert.Null(b.loadingData);
            Engine.Step(0.05f);
            Assert.True(view == null);
        }
    }
}
