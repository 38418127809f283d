// Stand-in for the online leaderboard service that HighscoreManager calls (http://dreamlo.com/lb/...).
// A small HTTP server on 127.0.0.1, reached as the http_proxy: ".../add/NAME/SCORE" stores a score (a name
// keeps its best), ".../pipe/N/" lists the best N as "name|score" lines, best first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Leaderboard {

	static readonly Dictionary<string, int> best = new Dictionary<string, int>();

	public static void Main (string[] args) {
		int port = Start(args.Length > 0 ? int.Parse(args[0]) : 8090);
		Console.WriteLine("Leaderboard on http://127.0.0.1:" + port + "/");
		Task.Delay(-1).Wait();
	}

	/// <summary>Starts serving on the port (0 for a free one) and returns the port.</summary>
	public static int Start (int port) {
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(async () => {
			while (true) {
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Serve(client));
			}
		});
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	static void Serve (TcpClient client) {
		using (client) {
			NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream);
			// A proxy request names the whole URL: "GET http://dreamlo.com/lb/CODE/add/NAME/SCORE HTTP/1.1".
			string[] request = (reader.ReadLine() ?? "").Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string status = "200 OK", body = "";
			List<string> path = request.Length > 1 ? new Uri(new Uri("http://localhost/"), request[1]).AbsolutePath.Split('/').ToList() : new List<string>();
			int add = path.IndexOf("add"), pipe = path.IndexOf("pipe");
			lock (best) {
				if (add >= 0 && path.Count > add + 2 && int.TryParse(path[add + 2], out int score)) {
					string name = WebUtility.UrlDecode(path[add + 1]);
					best[name] = Math.Max(score, best.GetValueOrDefault(name, int.MinValue));
					body = "OK";
				} else if (pipe >= 0 && path.Count > pipe + 1 && int.TryParse(path[pipe + 1], out int count)) {
					body = string.Concat(best.OrderByDescending(e => e.Value).Take(count).Select(e => e.Key + "|" + e.Value + "\n"));
				} else {
					status = "404 Not Found";
				}
			}
			byte[] content = Encoding.UTF8.GetBytes(body);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(content, 0, content.Length);
		}
	}
}
