// Stand-in for the game's server: HTTP on 127.0.0.1, one POST per API call, a JSON object back.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
	/// <summary>
	/// Listens on a loopback port and answers each request from <see cref="State"/>.
	/// </summary>
	public class Server
	{
		private HttpListener _listener;
		private readonly Api _api;
		private readonly string _prefix;

		public State State { get; private set; }
		public string Url { get; private set; }

		private Server(int port)
		{
			State = new State(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject());
			_api = new Api(State);
			Url = "http://127.0.0.1:" + port + "/api";
			_prefix = "http://127.0.0.1:" + port + "/";
		}

		/// <summary>
		/// Starts a server on the port, or on a free one when the port is 0.
		/// </summary>
		public static Server Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Server server = new Server(port);
			server.Open();
			return server;
		}

		/// <summary>
		/// Listens on the server's port; after <see cref="Stop"/> it opens the port again with the state kept.
		/// </summary>
		public void Open()
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(_prefix);
			listener.Start();
			_listener = listener;
			new Thread(() => Listen(listener)) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public void Stop()
		{
			_listener.Close();
		}

		private void Listen(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					if (!listener.IsListening)
					{
						return;
					}
					Console.Error.WriteLine("server stand-in: " + e);
					// The client may have gone away with the reply half sent; then there is nobody to tell.
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			NameValueCollection args = HttpUtility.ParseQueryString(body);
			string message = request.QueryString["message"] ?? args["message"] ?? "";
			string reply;
			lock (State)
			{
				reply = _api.Handle(message, args).ToJsonString();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
