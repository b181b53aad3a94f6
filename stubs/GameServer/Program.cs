// Stand-in for the game's web backend (the *.php scripts the game calls with WWW): playerLogin2.php,
// getRank.php, playerSetCountryCode.php, callback2.php (lobby chat) and reportPlayer.php, answered from
// the accounts, chat lines and reports it keeps in memory while it runs, and the files of the Bundles
// folders (streamed maps, scenes and music), served as blank placeholders. The game reaches it as an HTTP
// proxy (http_proxy), so a request is answered by the script name at the end of its URL.
//
//     GameServer PORT [--ban LOGIN]... [--xp LOGIN=N]...
// --ban: the account of that login is banned; --xp: the account of that login has N XP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Program
{
    class Account { public string Password; public int Xp; public bool Banned; public string CountryCode = ""; }

    const string Hash = "HASH_PLACEHOLDER";  // what phpLogin and ChatVik send as "hash"
    const int MaxChatLines = 50;

    static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    static readonly List<string> chat = new List<string>();
    static readonly List<string> reports = new List<string>();
    static readonly HashSet<string> bans = new HashSet<string>();
    static readonly Dictionary<string, int> xpSettings = new Dictionary<string, int>();

    public static int Main(string[] args)
    {
        int port;
        if (args.Length % 2 == 0 || !int.TryParse(args[0], out port)) return Usage();
        for (int i = 1; i < args.Length; i += 2)
        {
            string[] xp = args[i + 1].Split('=');
            if (args[i] == "--ban") bans.Add(args[i + 1]);
            else if (args[i] == "--xp" && xp.Length == 2) xpSettings[xp[0]] = int.Parse(xp[1], CultureInfo.InvariantCulture);
            else return Usage();
        }
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    static int Usage()
    {
        Console.Error.WriteLine("usage: GameServer PORT [--ban LOGIN]... [--xp LOGIN=N]...");
        return 2;
    }

    // One request a connection: "POST http://host/path/script.php HTTP/1.1", headers, a form body.
    static void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader input = new StreamReader(stream, Encoding.ASCII);
            string[] requestLine = (input.ReadLine() ?? "").Split(' ');
            int length = 0;
            string line;
            while (!string.IsNullOrEmpty(line = input.ReadLine()))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
            char[] body = new char[length];
            input.ReadBlock(body, 0, length);

            string path = requestLine.Length > 1 ? requestLine[1].Split('?')[0] : "";
            string script = path.Substring(path.LastIndexOf('/') + 1);
            // A file of a Bundles folder (a streamed map, scene or music) is a blank placeholder.
            bool bundle = path.Contains("/Bundles/");
            string reply;
            lock (accounts)
            {
                reply = bundle ? "" : Handle(script, ParseForm(new string(body)));
                Console.WriteLine(script + ": " + (bundle ? "blank bundle" : reply ?? "404 unknown script"));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "unknown script");
            string head = "HTTP/1.1 " + (reply == null ? "404 Not Found" : "200 OK") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                + bytes.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(bytes);
        }
    }

    static Dictionary<string, string> ParseForm(string body)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }
        return fields;
    }

    // The reply body for a script, or null for a script this backend does not have.
    static string Handle(string script, Dictionary<string, string> f)
    {
        string Field(string name) { return f.GetValueOrDefault(name, ""); }
        Account account;
        switch (script)
        {
            case "playerLogin2.php":
                if (Field("hash") != Hash) return "dberror";
                return Login(Field("formLogin"), Field("formPassword"), Field("guiMode"));
            // Rank by XP among all accounts: 1 + how many have more.
            case "getRank.php":
                if (!accounts.TryGetValue(Field("loginName"), out account)) return "dberror";
                return (1 + accounts.Values.Count(a => a.Xp > account.Xp)).ToString(CultureInfo.InvariantCulture);
            case "playerSetCountryCode.php":
                if (!accounts.TryGetValue(Field("login"), out account) || Field("countryCode").Length != 2) return "dberror";
                account.CountryCode = Field("countryCode");
                return "success";
            // Lobby chat: lines are sent and given back joined by "~"; the last MaxChatLines are kept.
            case "callback2.php":
                if (Field("callback") == "getLobbyChat" && Field("hash") == Hash) return string.Join("~", chat);
                if (Field("callback") != "sendLobbyChat") return "dberror";
                chat.AddRange(Field("myMessagesTxt").Split('~', StringSplitOptions.RemoveEmptyEntries));
                if (chat.Count > MaxChatLines) chat.RemoveRange(0, chat.Count - MaxChatLines);
                return "success";
            // A report is kept as the line of its fields.
            case "reportPlayer.php":
                if (Field("type").Length == 0) return "dberror";
                reports.Add(string.Join(" ", f.Select(kv => kv.Key + "=" + kv.Value)));
                Console.WriteLine("report " + reports.Count + ": " + reports[reports.Count - 1]);
                return "success";
            default:
                return null;
        }
    }

    static string Login(string login, string password, string guiMode)
    {
        if (login.Length == 0 || password.Length == 0) return "missingLoginOrPass";
        Account account;
        accounts.TryGetValue(login, out account);
        if (guiMode == "newAccount")
        {
            if (account != null) return "accountAlreadyExists";
            int xp;
            xpSettings.TryGetValue(login, out xp);
            accounts[login] = new Account { Password = password, Xp = xp, Banned = bans.Contains(login) };
            return "createdAccount";
        }
        if (account == null) return "noAccount";
        if (account.Banned) return "banned";
        if (account.Password != password) return "wrongPassword";
        return login + "~" + account.Xp.ToString(CultureInfo.InvariantCulture);
    }
}
