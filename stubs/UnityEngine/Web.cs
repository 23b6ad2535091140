// Stand-in for the Unity engine: WWW (a real HTTP request through HttpClient, one at a time in the order made) and WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public sealed class WWW : IDisposable
	{
		// A connection idle for 10 s is dropped, before the server stand-in's listener resets it at 15 s.
		static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler { PooledConnectionIdleTimeout = TimeSpan.FromSeconds(10) });
		static readonly object _queue = new object();
		// The request made last: each waits for the one before it, so the server sees them in the order the game made them.
		internal static Task _last = Task.CompletedTask;
		volatile bool _done;
		string _text = "", _error;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			lock (_queue) _last = _last.ContinueWith(_ => Fetch(form)).Unwrap();
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				using HttpResponseMessage r = form == null ? await _client.GetAsync(url) : await _client.PostAsync(url, new FormUrlEncodedContent(form._fields));
				_text = await r.Content.ReadAsStringAsync();
				if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { _error = e.Message; }
			finally { _done = true; }
		}

		public string url { get; }
		public bool isDone => _done;
		public string text => _done ? _text : "";
		public string error => _done ? _error : null;
		public void Dispose() { }
	}
}
