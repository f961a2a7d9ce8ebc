// Stand-in of the game's score server (gethighscore.php, postscore.php) over HTTP on 127.0.0.1.
// It keeps one row per player id with its best score while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Web;

public class ScoreServer
{
	class Row { public string id, name, photo, monet; public int score; }

	readonly Dictionary<string, Row> rows = new Dictionary<string, Row>();
	readonly HttpListener listener = new HttpListener();
	readonly string secret;
	public readonly string Url;

	// Port 0 takes a free port.
	public ScoreServer(int port, string secret)
	{
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		this.secret = secret;
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		listener.BeginGetContext(Serve, null);
	}

	public static void Main(string[] args)
	{
		int at = Array.IndexOf(args, "--port"), key = Array.IndexOf(args, "--secret");
		ScoreServer server = new ScoreServer(at >= 0 ? int.Parse(args[at + 1]) : 0, key >= 0 ? args[key + 1] : "local-secret");
		Console.WriteLine("score server on " + server.Url);
		System.Threading.Thread.Sleep(-1);
	}

	void Serve(IAsyncResult result)
	{
		HttpListenerContext context;
		try { context = listener.EndGetContext(result); } catch (Exception) { return; }
		listener.BeginGetContext(Serve, null);
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		var form = HttpUtility.ParseQueryString(body);
		form.Add(context.Request.QueryString);
		string answer;
		lock (rows)
			answer = context.Request.Url.AbsolutePath.EndsWith("gethighscore.php") ? Top(int.TryParse(form["limit"], out int limit) ? limit : 100)
				: context.Request.Url.AbsolutePath.EndsWith("postscore.php") ? Post(form) : null;
		if (answer == null) context.Response.StatusCode = 404;
		byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// Each record as 5 lines: photo URL, name, score, coins, id; best score first.
	string Top(int limit)
	{
		return string.Concat(rows.Values.OrderByDescending(r => r.score).Take(limit)
			.Select(r => r.photo + "\n" + r.name + "\n" + r.score + "\n" + r.monet + "\n" + r.id + "\n"));
	}

	string Post(System.Collections.Specialized.NameValueCollection f)
	{
		string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(f["vk_id"] + f["vk_photo"] + f["score"] + f["monet"] + f["visits"] + secret))).ToLowerInvariant();
		if (f["hash"] != expected || !int.TryParse(f["score"], out int score)) return "wrong hash";
		if (!rows.TryGetValue(f["vk_id"], out Row row)) rows[f["vk_id"]] = row = new Row { id = f["vk_id"], score = score };
		row.name = f["vk_name"];
		row.photo = f["vk_photo"];
		row.monet = f["monet"];
		row.score = Math.Max(row.score, score);
		return "done";
	}
}
