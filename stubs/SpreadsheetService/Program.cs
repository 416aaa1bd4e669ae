// Replacement for the spreadsheet service that the game reads its settings from: it serves each
// worksheet of a folder (one JSON file a worksheet) over HTTP, to a request that names a known
// spreadsheet id with its password:  GET <address>?id=ID&pass=PASSWORD&sheet=WORKSHEET
// Usage: SPREADSHEET_SERVICE_URL=http://127.0.0.1:8085/ dotnet run --project stubs/SpreadsheetService -- FOLDER ID=PASSWORD...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class SpreadsheetService
{
	public static void Main(string[] args)
	{
		string url = Environment.GetEnvironmentVariable("SPREADSHEET_SERVICE_URL");
		if (string.IsNullOrEmpty(url) || args.Length < 2)
		{
			Console.Error.WriteLine("Usage: SPREADSHEET_SERVICE_URL=http://127.0.0.1:PORT/ SpreadsheetService FOLDER ID=PASSWORD...");
			Environment.Exit(2);
		}
		Start(url, args[0], args.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(a => a[0], a => a[1]));
		Console.WriteLine("Serving the worksheets of " + args[0] + " at " + url);
		Task.Delay(-1).Wait();
	}

	/// <summary>Starts serving in the background; accounts maps each spreadsheet id to its password.</summary>
	public static HttpListener Start(string url, string folder, IDictionary<string, string> accounts)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
		listener.Start();
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				Answer(context, folder, accounts);
			}
		});
		return listener;
	}

	static void Answer(HttpListenerContext context, string folder, IDictionary<string, string> accounts)
	{
		string id = context.Request.QueryString["id"] ?? "";
		string sheet = context.Request.QueryString["sheet"] ?? "";
		string path = Path.Combine(folder, sheet + ".json");
		int status = 200;
		string body;
		if (!accounts.TryGetValue(id, out string password) || password != context.Request.QueryString["pass"])
		{
			status = 403;
			body = "{\"error\":\"unknown spreadsheet id or wrong password\"}";
		}
		else if (sheet.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !File.Exists(path))
		{
			status = 404;
			body = "{\"error\":\"no worksheet named " + sheet.Replace("\"", "") + "\"}";
		}
		else
			body = File.ReadAllText(path);
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
