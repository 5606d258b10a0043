// Stand-in for the game's server: a small HTTP server on loopback serving the endpoints XML, the identity
// configuration and the currency, state and high-score services, each answered as <response> and <checksum>
// (keyed SHA-256, the game's LegoAPI scheme). Addresses is the setting that points the addresses the code
// names at it. Faults makes a service answer "error", "silence", "checksum" (a wrong one) or "text" (not XML).
// A deposit, withdraw, state put or score save is taken only by POST (405) with a token that the token endpoint
// issued (403); path pieces are unescaped before the checksum check and storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

public static class GameServer
{
	public const string Web = "https://www.toyservices.example/", Accounts = "https://account2.toyservices.example/";
	public const string EndpointsPath = "en-us/applicationconfiguration/api/config/city/mycity/ios";
	public const string ConfigPath = "r/account2/en-us/services/account/apiconfigservice.ashx";
	const string Services = "city/services/city/mycity/";
	static readonly string[,] s_services = {
		{ "token-get", "currency.svc/token" }, { "currency-balance", "currency.svc/balance" },
		{ "currency-deposit", "currency.svc/deposit/{amount}/{token}" }, { "currency-withdraw", "currency.svc/withdraw/{amount}/{token}" },
		{ "highscore-get", "highscore.svc/get" }, { "highscore-save", "highscore.svc/save/{game}/{score}/{token}" },
		{ "highscore-leaderboard", "highscore.svc/leaderboard" }, { "highscore-myleaderboard", "highscore.svc/myleaderboard" },
		{ "state-get", "state.svc/get" }, { "state-put", "state.svc/put/{state}/{token}" } };

	public static readonly Dictionary<string, string> Addresses = new Dictionary<string, string>();
	public static readonly Dictionary<string, string> Faults = new Dictionary<string, string>();
	public static int Balance;
	public static string State = "", Score = "0";
	static string s_key;
	static readonly HashSet<string> s_tokens = new HashSet<string>();
	static HttpListener s_listener;

	public static void Start(string key)
	{
		if (s_listener != null) return;
		s_key = key;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string local = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		s_listener = new HttpListener();
		s_listener.Prefixes.Add(local);
		s_listener.Start();
		Addresses[Web] = local + "www/";
		Addresses[Accounts] = local + "account2/";
		UnityEngine.Host.OnReset += () => { lock (Faults) { Faults.Clear(); Balance = 0; State = ""; Score = "0"; } };
		Task.Run(Listen);
	}

	public static string Resolve(string url)
	{
		foreach (KeyValuePair<string, string> a in Addresses)
			if (url.StartsWith(a.Key)) return a.Value + url.Substring(a.Key.Length);
		return url;
	}

	static async Task Listen()
	{
		while (true)
		{
			HttpListenerContext context = await s_listener.GetContextAsync();
			_ = Task.Run(() => Answer(context));
		}
	}

	static void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath.TrimStart('/');
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		string name = null, fault, text;
		string[] args = new string[0];
		bool signed = false;
		int status = 200;
		string reason = "OK";
		if (path == "www/" + EndpointsPath) name = "endpoints";
		else if (path == "account2/" + ConfigPath) name = "legoidconfiguration";
		else for (int i = 0; i < s_services.GetLength(0); i++)
		{
			string route = "www/" + Services + s_services[i, 1].Split('{')[0].TrimEnd('/');
			if (path != route && !path.StartsWith(route + "/")) continue;
			name = s_services[i, 0];
			signed = s_services[i, 1].EndsWith("{token}");
			args = Array.ConvertAll(path.Substring(route.Length).TrimStart('/').Split('/'), Uri.UnescapeDataString);
		}
		lock (Faults)
		{
			Faults.TryGetValue(name ?? "", out fault);
			if (fault == "silence") return;
			if (name == null) { status = 404; reason = "Not Found"; text = ""; }
			else if (fault == "error") { status = 500; reason = "Internal Server Error"; text = ""; }
			else if (name == "endpoints") text = EndpointsXml();
			else if (name == "legoidconfiguration") text = "{\"Experience\":\"MyCity\",\"Locale\":\"en-us\",\"Version\":2}";
			else if (signed && context.Request.HttpMethod != "POST") { status = 405; reason = "Method Not Allowed"; text = ""; }
			else if (context.Request.HttpMethod == "POST" && body != Checksum(string.Join("", args))) { status = 403; reason = "Bad checksum"; text = ""; }
			else if (signed && !s_tokens.Contains(args[args.Length - 1])) { status = 403; reason = "Unknown token"; text = ""; }
			else
			{
				string response = Serve(name, args, ref status, ref reason);
				text = fault == "text" ? "OK " + response : "<result><response>" + SecurityElement.Escape(response) + "</response><checksum>"
					+ (fault == "checksum" ? "0" : "") + Checksum(response) + "</checksum></result>";
			}
		}
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.StatusDescription = reason;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static string Serve(string name, string[] args, ref int status, ref string reason)
	{
		int amount;
		switch (name)
		{
			case "token-get":
				string token = Guid.NewGuid().ToString("N");
				s_tokens.Add(token);
				return token;
			case "currency-deposit":
			case "currency-withdraw":
				int.TryParse(args[0], out amount);
				if (name == "currency-withdraw") amount = -amount;
				if (Balance + amount < 0) { status = 409; reason = "Not enough studs"; return ""; }
				Balance += amount;
				return Balance.ToString();
			case "state-put": State = args[0]; return State;
			case "state-get": return State;
			case "highscore-save": Score = args[1]; return Score;
			case "currency-balance": return Balance.ToString();
			default: return Score;
		}
	}

	static string EndpointsXml()
	{
		StringBuilder xml = new StringBuilder("<configuration><minimumversion>1.0</minimumversion><killswitch>false</killswitch>"
			+ "<commonconfigurations><privacypolicy><endpoints><cookiepolicy>" + Web + "legal/cookies?app=city&amp;lang=en-us</cookiepolicy>"
			+ "<privacypolicy>" + Web + "legal/privacy?app=city&amp;lang=en-us</privacypolicy></endpoints></privacypolicy></commonconfigurations>"
			+ "<endpoints><legoidconfiguration>" + Accounts + ConfigPath + "?version=2</legoidconfiguration>");
		for (int i = 0; i < s_services.GetLength(0); i++)
			xml.Append("<" + s_services[i, 0] + ">" + Web + Services + s_services[i, 1] + "</" + s_services[i, 0] + ">");
		return xml.Append("</endpoints></configuration>").ToString();
	}

	static string Checksum(string data)
	{
		return Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(s_key), Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
	}
}
