// Stand-in for the game's web servers (version file, login test, packet handler), written from the scripts'
// calls: a plain HTTP/1.1 server on 127.0.0.1 that computes the version file and packet answers from the request,
// with the game's own ciphers; login_2.php answers "true" to every request, since the game's request carries no data. Port: the first argument, else GAME_SERVER_PORT, else 8080 (0 picks a free one). Requests reach it
// through a proxy setting (http_proxy=http://127.0.0.1:PORT), so request lines may be in absolute form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

static class Program
{
    static string versionText;
    static string packetKey;
    static JsonObject server;
    static List<JsonObject> accounts;
    static readonly object gate = new object();

    static void Main(string[] args)
    {
        string dir = AppContext.BaseDirectory;
        versionText = File.ReadAllText(Path.Combine(dir, "Version.json"));
        packetKey = JsonNode.Parse(versionText)["PatchList"].AsArray().Select(v => (string)v["PacketKey"]).First(k => !string.IsNullOrEmpty(k));
        JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "Accounts.json")));
        server = seed["Server"].AsObject();
        accounts = seed["Accounts"].AsArray().Select(a => a.AsObject()).ToList();

        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080");
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    // One request per connection: request line, headers, a Content-Length body.
    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            string[] request = (ReadLine(stream) ?? "").Split(' ');
            if (request.Length < 3)
                return;
            int length = 0;
            // Only Content-Length is read here, so a chunked request body arrives as empty. An
            // HTTP/1.1 server must also accept chunked transfer coding.
            for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim());
            }
            byte[] body = new byte[length];
            for (int read = 0, n = 1; read < length && n > 0; read += n)
                n = stream.Read(body, read, length - read);

            string target = request[1];
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                int slash = target.IndexOf('/', 7);
                target = slash < 0 ? "/" : target.Substring(slash);
            }
            int status;
            string text;
            try
            {
                text = Answer(target.Split('?')[0], Encoding.UTF8.GetString(body), out status);
            }
            catch (Exception e)
            {
                status = 500;
                text = e.Message;
            }
            Console.WriteLine(request[0] + " " + request[1] + " -> " + status);

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    static string ReadLine(Stream stream)
    {
        StringBuilder line = new StringBuilder();
        for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
        {
            if (b < 0)
                return line.Length > 0 ? line.ToString() : null;
            if (b != '\r')
                line.Append((char)b);
        }
        return line.ToString();
    }

    static string Answer(string path, string body, out int status)
    {
        status = 200;
        switch (path)
        {
            case "/Ver/Version.txt":
                // VersionChecker drops the first 10 characters: a Unix timestamp here.
                return Utility.AES.AESEncrypt128(Utility.Math.ConvertToTimestamp(DateTime.Now).ToString("D10") + versionText);
            case "/login_2.php":
                return "\uFEFFtrue";
            case "/packet_handler.php":
                Dictionary<string, string> form = body.Split('&').Select(f => f.Split('=', 2))
                    .ToDictionary(f => WebUtility.UrlDecode(f[0]), f => f.Length > 1 ? WebUtility.UrlDecode(f[1]) : "");
                JsonNode packet = JsonNode.Parse(Utility.PacketCryptoServiceProvider.Decrypt(form["params"], packetKey));
                JsonObject answer;
                lock (gate)
                {
                    switch ((string)packet["packet_type"])
                    {
                        case "84":
                        case "5":
                            answer = ExistID((string)packet["mac_addr"]);
                            break;
                        case "41":
                            answer = CreateAccount((string)packet["mac_addr"], (string)packet["nickname"]);
                            break;
                        default:
                            status = 400;
                            return "Unknown packet type";
                    }
                }
                return new JsonObject { ["params"] = Utility.PacketCryptoServiceProvider.Encrypt(answer.ToJsonString(), packetKey) }.ToJsonString();
        }
        status = 404;
        return "Not Found";
    }

    static JsonObject Find(string field, string value)
    {
        return accounts.FirstOrDefault(a => (string)a[field] == value);
    }

    // Packet 84 (5 in the Chinese build): does this device have an account.
    static JsonObject ExistID(string macAddr)
    {
        JsonObject account = Find("mac_addr", macAddr);
        if (account == null)
            return new JsonObject { ["result"] = -1 };

        string nickname = (string)account["nickname"];
        JsonObject character = new JsonObject
        {
            ["server_index"] = (int)server["server_index"],
            ["server_name"] = (string)server["server_name"],
            ["iscreate"] = nickname.Length > 0 ? 1 : 0,
            ["nickname"] = nickname,
            ["db_index"] = (int)account["db_index"],
            ["mac_addr"] = macAddr,
        };
        return new JsonObject
        {
            ["result"] = 0,
            ["user_seq"] = (string)account["user_seq"],
            ["db_index"] = (int)account["db_index"],
            ["server_list"] = new JsonArray(character),
        };
    }

    // Packet 41: make the device's account (or name it) with the nickname.
    static JsonObject CreateAccount(string macAddr, string nickname)
    {
        if (string.IsNullOrEmpty(nickname) || nickname.Length > 12 || !Utility.Game.FilterCharacter_EnKrNumber(nickname))
            return new JsonObject { ["result"] = 716 };
        JsonObject account = Find("mac_addr", macAddr);
        JsonObject owner = Find("nickname", nickname);
        if (owner != null && owner != account)
            return new JsonObject { ["result"] = 1041 };

        if (account == null)
        {
            int next = accounts.Select(a => int.Parse((string)a["user_seq"])).DefaultIfEmpty(1000).Max() + 1;
            account = new JsonObject { ["user_seq"] = next.ToString(), ["mac_addr"] = macAddr, ["db_index"] = 1, ["black_time"] = "", ["device_block"] = 0 };
            accounts.Add(account);
        }
        account["nickname"] = nickname;
        return new JsonObject
        {
            ["result"] = 0,
            ["user_seq"] = (string)account["user_seq"],
            ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            ["token"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
            ["delete_type"] = 0,
            ["use_mentee"] = 0,
            ["black_time"] = (string)account["black_time"],
            ["device_block"] = (int)account["device_block"],
        };
    }
}
