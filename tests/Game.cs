using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The server stand-in on a free loopback port, with the seed data less its prizes and the lines a test
// adds, and the start (example/) playing against it, driven by typed commands as a person drives it.
public sealed class Game : IDisposable
{
	readonly string data = Path.GetTempFileName();
	readonly int port;
	GameServer server;
	public string screen;

	public Game(params string[] lines)
	{
		File.WriteAllLines(data, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "seed.txt")).Where(l => !l.StartsWith("prize")).Concat(lines));
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		StartServer();
		screen = Host.Boot("http://127.0.0.1:" + port);
	}

	public void StartServer()
	{
		server = new GameServer(data);
		server.Start(port);
	}

	public void StopServer() => server.Stop();

	public string Do(params string[] commands)
	{
		foreach (string command in commands)
			screen = Host.Do(command);
		return screen;
	}

	// Maria's login, then her card N, up to the house (or the level select when house is false).
	public string Play(int card, bool house = true)
	{
		Do("type login maria", "type senha maria123", "click Entrar", "card " + card, "click Confirmar", "click Continuar");
		return house ? Do(screen.Contains("(Jogar)") ? "click Jogar" : "click Continuar casa") : screen;
	}

	// What the game prints, beside the screen, while it runs the commands.
	public string Printed(params string[] commands)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Do(commands);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public string Furnish(string room)
	{
		Do("click " + room);
		return Do(Enumerable.Range(1, 5).Select(s => "drag movel" + s + ".1 slot" + s).ToArray());
	}

	// Asks the server stand-in directly, as the game's pages do.
	public string Post(string page, string form)
	{
		using HttpClient client = new HttpClient();
		return client.PostAsync("http://127.0.0.1:" + port + "/p938/mass/unity/" + page, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
	}

	public static string Day(int days = 0, string format = "yyyy-MM-dd HH:mm:ss") => DateTime.Now.AddDays(days).ToString(format);

	// Maria's card 3 saved with the rooms given (casal to externa) on that day.
	public static string Row(string rooms, string timeStamp) => "row|7@A1@Maria Souza@3@1@" + rooms.Replace(' ', '@') + "@1@0@60@@0@app@" + timeStamp;

	public void Dispose() => server.Stop();
}
