// Stand-in for the game's server: run on its own, on the port given (8080 by default), until standard input ends.
using System;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Server server = Server.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
			Console.WriteLine("server stand-in on " + server.Url);
			while (Console.ReadLine() != null)
			{
			}
			server.Stop();
		}
	}
}
