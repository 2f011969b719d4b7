// Stand-in for the game's server (the login web service and the PHP pages of /p938/mass/unity/), which
// cannot be had here: one process on 127.0.0.1, its data in memory, seeded from a data file.
// Usage: Server PORT [DATA_FILE]; the data file defaults to seed.txt beside it, which says its format.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

/// <summary>
/// Requests are dispatched on the last segment of their path, with form fields read from the body
/// or else the query string, and answered from dictionaries filled once from the data file; a path
/// it does not know gets status 404.
/// </summary>
public class GameServer
{
	class Login
	{
		public string hash, id, email, nome;
		public string[][] cards;
	}

	class Prize
	{
		public string day, hour, winner;
	}

	readonly Dictionary<string, Login> logins = new Dictionary<string, Login>();
	readonly Dictionary<string, string[]> rows = new Dictionary<string, string[]>();
	readonly Dictionary<string, string> houses = new Dictionary<string, string>();
	readonly List<Prize> prizes = new List<Prize>();
	HttpListener listener;

	public static void Main(string[] args)
	{
		new GameServer(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.txt")).Start(int.Parse(args[0]));
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public GameServer(string dataFile)
	{
		foreach (string line in File.ReadAllLines(dataFile).Where(l => l.Trim() != "" && !l.StartsWith("#")))
		{
			string[] f = line.Split('|');
			if (f[0] == "login")
				logins[f[1]] = new Login { hash = f[2], id = f[3], email = f[4], nome = f[5], cards = f[6].Split(',').Select(c => c.Split(':')).ToArray() };
			else if (f[0] == "row")
			{
				string[] row = f[1].Split('@');
				rows[Key(row[0], row[3])] = row;
			}
			else if (f[0] == "prize")
				prizes.Add(new Prize { day = f[1], hour = f[2] });
		}
	}

	static string Key(string player, string card) => player + "/" + card;

	public void Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				try
				{
					Serve(listener.GetContext());
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { }
			}
		}) { IsBackground = true }.Start();
	}

	public void Stop() => listener.Close();

	void Serve(HttpListenerContext c)
	{
		NameValueCollection q = c.Request.HasEntityBody ? HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd()) : c.Request.QueryString;
		string answer = Answer(c.Request.Url.AbsolutePath, q);
		c.Response.StatusCode = answer == null ? 404 : 200;
		c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer ?? "not found"));
		c.Response.Close();
	}

	string Answer(string path, NameValueCollection q)
	{
		DateTime now = DateTime.Now;
		string key = Key(q["f_campo0"], q["f_campo1"]);
		string[] row;
		Prize prize;
		switch (path.Substring(path.LastIndexOf('/') + 1))
		{
			case "":
				return "ok";
			case "EfetuarLogin":
				if (!logins.TryGetValue(q["login"] ?? "", out Login login) || login.hash != q["senha"])
					return new XElement("Login", new XElement("Mensagem", "Login ou senha invalidos"), new XElement("Id_Pessoa", "0")).ToString();
				return new XElement("Login", new XElement("Mensagem", "Sucesso"), new XElement("Id_Pessoa", login.id), new XElement("Email", login.email), new XElement("Nome", login.nome),
					new XElement("Cartoes", login.cards.Select(c => new XElement("Cartao", new XElement("id_cartao", c[0]), new XElement("inicio_cartao", c[1]), new XElement("final_cartao", c[2]))))).ToString();
			case "unity_requestData.php":
				return rows.TryGetValue(key, out row) ? string.Join("@", row) + "@" + now.ToString("yyyy-MM-dd") + "#" : "";
			case "unity_saveData.php":
				// f_campo0..15: id, nome, cartao, fundo, the six rooms, nSorte, vBrinde, pontos, obs, face, origem
				key = Key(q["f_campo0"], q["f_campo2"]);
				string[] saved = new string[18];
				saved[0] = q["f_campo0"];
				saved[1] = rows.TryGetValue(key, out row) ? row[1] : "";
				for (int i = 2; i <= 16; i++)
					saved[i] = q["f_campo" + (i - 1)];
				saved[17] = now.ToString("yyyy-MM-dd HH:mm:ss");
				rows[key] = saved;
				return "Sucesso";
			case "unity_saveHouse.php":
				houses[key] = q["f_campo2"];
				return "Sucesso";
			case "unity_loadHouse.php":
				return houses.TryGetValue(key, out string house) ? house : "";
			case "unity_requestSorteio.php":
				prize = prizes.FirstOrDefault(p => p.day == q["f_campo1"] && p.winner == null);
				return prize == null ? "Perdeu" : prize.day + "@" + prize.hour + "@" + now.ToString("yyyy-MM-dd@HH:mm:ss") + "#";
			case "unity_saveSorteio.php":
				prize = prizes.FirstOrDefault(p => p.day == q["f_campo2"] && p.winner == null);
				if (prize != null)
					prize.winner = key;
				return "Sucesso";
		}
		return null;
	}
}
