/*
 * Runs the network scripts against a separate game server process. The fixture starts the server
 * and learns its address from its startup line. It makes that address the proxy every HTTP request
 * goes through, so the host names in the scripts reach it. Tests call the protocols through Send,
 * which waits on the host's frame loop for an answer, and ServerDown points the proxy at a dead
 * port to reach the failure paths. The last few tests check URL, encryption and helper utilities
 * without a request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Auth = WebProtocol_AccountAuth;

// Starts the game server stand-in (stubs/GameServer) on a free loopback port, and points the engine's HTTP client
// at it as the http_proxy setting does, so the scripts' host names reach it.
public sealed class GameServerFixture : IDisposable
{
    // The engine's HTTP client reads its proxy once, so it is set before any request.
    internal static readonly WebProxy Proxy = new WebProxy();
    /// <summary>
    /// Runs as the test assembly loads, before any test, so the one proxy object is in place from
    /// the first request; afterwards only its Address changes.
    /// </summary>
    [ModuleInitializer]
    internal static void UseProxy() { HttpClient.DefaultProxy = Proxy; }

    readonly Process server;
    internal readonly Uri Address;

    public GameServerFixture()
    {
        string dir = AppContext.BaseDirectory;
        // Climbs from the test output directory to the folder that holds the server project.
        while (!File.Exists(Path.Combine(dir, "stubs/GameServer/GameServer.csproj")))
            dir = Path.GetDirectoryName(dir);
        // Port 0 asks the server to pick a free port, which it reports in its startup line.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --project \"" + Path.Combine(dir, "stubs/GameServer") + "\" -- 0");
        start.RedirectStandardOutput = true;
        server = Process.Start(start);
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("GameServer listening on "))
        {
        }
        // 24 is the length of "GameServer listening on ", so the rest of the line is the address.
        Address = new Uri(line.Substring(24));
        Proxy.Address = Address;
        // Keeps draining the server's output so it never blocks on a full pipe.
        server.StandardOutput.ReadToEndAsync();
    }

    public void Dispose()
    {
        Proxy.Address = null;
        // Kills the whole process tree, including the server that dotnet run started.
        server.Kill(true);
    }
}

[Collection("Engine")]
public class NetworkTests : EngineTest, IClassFixture<GameServerFixture>
{
    readonly GameServerFixture server;

    public NetworkTests(GameServerFixture server)
    {
        this.server = server;
    }

    /// <summary>
    /// VersionChecker calls back by method name; Done counts the calls.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public int calls;
        void Done() { calls++; }
    }

    class ExistIDProbe : WebProtocol_ExistID
    {
        /// <summary>
        /// Feeds a raw answer to the protected Ack, with false as its first argument.
        /// </summary>
        public int Answer(string result) { return Ack(false, result); }
    }

    static Receiver CheckVersion()
    {
        Receiver target = new GameObject("Target").AddComponent<Receiver>();
        Singleton<VersionChecker>.Instance.StartChecker(target.gameObject, "Done");
        Host.RunUntil(() => target.calls > 0);
        return target;
    }

    // The proxy leads nowhere while the action runs.
    void ServerDown(Action action)
    {
        // Nothing listens on port 1, so requests fail; the finally restores the server even when
        // an assertion inside throws.
        GameServerFixture.Proxy.Address = new Uri("http://127.0.0.1:1/");
        try { action(); }
        finally { GameServerFixture.Proxy.Address = server.Address; }
    }

    static T Send<T>(Action<T> setup, Func<T, bool> stopped = null) where T : WebProtocol
    {
        // Each call starts from a new controller.
        WebClientController.ForceDelete();
        T protocol = (T)Singleton<WebClientController>.Instance.GetProtocol(typeof(T));
        setup(protocol);
        bool answered = false;
        // Success and failure both end the wait; stopped can end it on a state neither callback
        // reports.
        protocol.Request(e => answered = true, e => answered = true);
        Assert.True(Host.RunUntil(() => answered || (stopped != null && stopped(protocol))));
        return protocol;
    }

    static Auth Create(string device, string nickName)
    {
        // The wait also ends once errorCode is 888888, the code the blocked-device case expects.
        return Send<Auth>(p => { p.uniqueID = device; p.nickName = nickName; }, p => p.errorCode == 888888);
    }

    [Fact]
    public void VersionCheckSetsTheServerOrClosesTheWaitIndicator()
    {
        WebProtocol.url2 = "";
        Assert.Equal(1, CheckVersion().calls);
        Assert.Equal("game-server.example:8080", WebProtocol.url2);
        Assert.Equal("http://selrovia.example:8080/Patch/", VersionChecker.PatchUrl);
        Assert.Equal("a4kiT73Ctd/IOeFzYTYrORw7", Singleton<VersionChecker>.Instance.pkey);

        WaitIndicator indicator = Singleton_PrefabUI<WaitIndicator>.instance;
        Receiver target = null;
        // With the server down the wait indicator closes and Done is not called over three frames;
        // once the proxy is back, Done still comes.
        ServerDown(() =>
        {
            target = new GameObject("Target").AddComponent<Receiver>();
            Singleton<VersionChecker>.Instance.StartChecker(target.gameObject, "Done");
            Assert.True(Host.RunUntil(() => !indicator.gameObject.activeSelf));
            Host.RunFrames(3);
            Assert.Equal(0, target.calls);
        });
        Assert.True(Host.RunUntil(() => target.calls > 0));
    }

    [Fact]
    public void LoginTestLogsTheOutcome()
    {
        LoginTest login = new GameObject("Login").AddComponent<LoginTest>();
        login.LoginTestFunction();
        Assert.True(Host.RunUntil(() => Host.Logs.Contains("Log: LoginSuccess")));
        ServerDown(() =>
        {
            login.LoginTestFunction();
            Assert.True(Host.RunUntil(() => Host.Logs.Contains("Log: LoginFailed")));
        });
    }

    [Fact]
    public void AccountCheckFindsTheDevicesAccount()
    {
        CheckVersion();
        WebProtocol_ExistID known = Send<WebProtocol_ExistID>(p => p.uniqueID = "device-1001");
        Assert.Equal(WebProtocol_ExistID.EMacCheckState.ExistID, known.MacState);
        Assert.Equal("1001", Singleton<AccountInfo>.Instance.Account.UID);
        Assert.Equal("device-1001", Singleton<AccountInfo>.Instance.Account.MemberID);
        Assert.Equal(2, WebProtocol.DBIndex);
        Assert.Equal("Ranger Selrovia", known.serverList[0].Nickname + " " + known.serverList[0].ServerName);
        Assert.Equal("Ranger", EncryptedPlayerPrefs.GetString("UserNickName", ""));

        WebProtocol_ExistID unknown = Send<WebProtocol_ExistID>(p => p.uniqueID = "device-unknown");
        Assert.Equal(WebProtocol_ExistID.EMacCheckState.NoneID, unknown.MacState);

        // A raw result of 1218 comes back as the code and, with false passed, is not logged as an
        // error.
        Assert.Equal(1218, new GameObject("Probe").AddComponent<ExistIDProbe>().Answer("{\"result\":1218}"));
        Assert.DoesNotContain("Warning: <ProtocolLog> -Ack- Error( true )\n1218", Host.Logs);
    }

    [Fact]
    public void AccountCreationMakesTheAccountOrSaysWhyNot()
    {
        CheckVersion();
        Auth made = Create("device-new", "Newcomer");
        Assert.Equal(Auth.FailedReason.None, made.reason);
        Assert.NotEqual("", Singleton<AccountInfo>.Instance.Account.UID);
        Assert.Equal("Newcomer", EncryptedPlayerPrefs.GetString("UserNickName", ""));
        // The URL ends in a token of 32 upper-case hex digits.
        Assert.Matches("packet_handler.php\\?packet_type=1&token=[0-9A-F]{32}$", WebProtocol.MakeUrl("1", new List<WebProtocol.Parameter>()));
        Assert.InRange((Singleton<AccountInfo>.Instance.serverTime - DateTime.Now).TotalMinutes, -1, 1);

        // A second device asking for the same nickname is refused; the other devices get the block
        // and ban answers the server holds for them.
        Assert.Equal(Auth.FailedReason.ExistNickName, Create("device-other", "Newcomer").reason);
        Assert.Equal(888888, Create("device-blocked", "Blocky").errorCode);
        Assert.Equal(Auth.eBlackListType.ForTime, Create("device-banned", "Banned").blackListType);
        Assert.Equal(Auth.eBlackListType.ForLife, Create("device-banned-for-life", "Lifer").blackListType);
    }

    [Fact]
    public void TitleFlowReachesTheChapterScene()
    {
        Host.RegisterScene("ChapterSelect", () => new GameObject("Chapter"));
        Host.SetDeviceId("device-title");
        try
        {
            TitleController title = new GameObject("TitleController").AddComponent<TitleController>();
            Host.SetField(title, "NickName", "Newbie");
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "ChapterSelect"));
            Assert.Equal("Newbie", EncryptedPlayerPrefs.GetString("UserNickName", ""));
        }
        finally
        {
            // Restored even when the test fails.
            Host.SetDeviceId(null);
        }
    }

    [Fact]
    public void ProtocolUtilitiesRoundTrip()
    {
        WebProtocol.url2 = "game-server.example:8080";
        List<WebProtocol.Parameter> parameters = new List<WebProtocol.Parameter> { new WebProtocol.Parameter("a", "1"), new WebProtocol.Parameter("b", "say \"hi\"") };
        // Parameters keep their order and are form-encoded, a space as + and a quote as %22,
        // before packet_type and token.
        Assert.StartsWith("http://game-server.example:8080/packet_handler.php?a=1&b=say+%22hi%22&packet_type=84&token=", WebProtocol.MakeUrl("84", parameters));
        JSONNode data = JSON.Parse(WebProtocol.DecryptData(WebProtocol.MakeEncyptedData(parameters)));
        Assert.Equal("say \"hi\"", data["b"].Value);

        byte[] secret = Encoding.UTF8.GetBytes("secret");
        Utility.RSA.GenarateKey(out _, out _);
        Assert.Equal(secret, Utility.RSA.RSADecrypt(Utility.RSA.RSAEncrypt(secret, false), false));
    }

    [Fact]
    public void GameUtilities()
    {
        PlayerPrefs.SetString("Language", "klingon");
        // An unknown saved language reads as Korean.
        Assert.Equal("Korean", Utility.Game.GetLanguage());
        Utility.Game.SetLanguage("Japanese");
        Assert.Equal("Japanese", Utility.Game.GetLanguage());
        Assert.Equal("4:59 main_star_03", Utility.Game.GetRemainedTimeFormat(1) + " " + Utility.Game.GetSpNameByGradeInLobby(3));
        Assert.True(Utility.Game.FilterCharacter_EnKrNumber("Abc가나1"));
        Assert.False(Utility.Game.FilterCharacter_EnKrNumber("a b!"));
        Assert.False(Utility.Game.CheckFilterNickWord(""));
        DateTime next = Utility.Game.GetNextWeekday(DayOfWeek.Monday);
        Assert.Equal(DayOfWeek.Monday, next.DayOfWeek);
        Assert.InRange((next - DateTime.Now).TotalDays, 0.9, 7.1);

        GameObject root = new GameObject("Root");
        GameObject child = new GameObject("Child");
        child.transform.SetParent(root.transform);
        child.SetActive(false);
        // The inactive child is reached too.
        Utility.Game.SetLayerRecursively(root, 5);
        Assert.Equal(5, child.layer);

        Assert.Equal("SpeedHack", new Utility.SHException(1f, 2f).Message);
        new Utility.MHException("a");
        new Utility.MHException("b");
        // Two MemoryHack exceptions log one error between them.
        Assert.Single(Host.Logs, "Error: HackException : MemoryHack");
    }

    [Theory]
    [InlineData("device-odd", "no way!", Auth.FailedReason.InvaildNickName, Auth.eBlackListType.None)]
    [InlineData("device-pardoned", "Pardoned", Auth.FailedReason.None, Auth.eBlackListType.None)]
    public void AccountAnswersGiveReasonAndBlacklist(string device, string nickName, Auth.FailedReason reason, Auth.eBlackListType blackList)
    {
        CheckVersion();
        Auth auth = Create(device, nickName);
        Assert.Equal(reason, auth.reason);
        Assert.Equal(blackList, auth.blackListType);
    }

    [Fact]
    public void PacketDecryptWorksAtAnyBlockSize()
    {
        // 1200 ASCII characters plus " héllo", whose é takes two bytes in UTF-8.
        string text = new string('x', 1200) + " héllo";
        byte[] data = Convert.FromBase64String(Utility.PacketCryptoServiceProvider.Encrypt(text, "key"));
        foreach (int block in new[] { 1, 7, 16, 500, 5000 })
        {
            List<byte> output = new List<byte>();
            // Each call passes the bytes from start up to start + block, and the loop stops when
            // Decrypt returns true. Every size, from 1 byte to 5000, which is more than the whole
            // data, must give the same text.
            for (int start = 0; !Utility.PacketCryptoServiceProvider.Decrypt(data, start, start + block, ref output, "key"); start += block)
            {
            }
            Assert.Equal(text, Encoding.UTF8.GetString(output.ToArray()));
        }
        Assert.Equal("", Utility.AES.AESDecrypt128("uTMKTMuFqnNahcFJ8IRRug=="));
    }
}
