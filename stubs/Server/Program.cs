// Stand-in for the game-services server: starts StandInServer on 127.0.0.1 at the port given on the
// command line, with the operator's data file (game.json beside the program unless a path is given).
using System;
using System.IO;
using System.Threading;

namespace Pridavex.StandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || !int.TryParse(args[0], out int port))
			{
				Console.Error.WriteLine("usage: Server <port> [data-file]");
				return 2;
			}
			string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "game.json");
			using (StandInServer server = new StandInServer(port, data))
			{
				server.Start();
				Console.WriteLine("Stand-in game-services server at " + server.BaseUrl + " (Ctrl+C to stop)");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
			return 0;
		}
	}
}
