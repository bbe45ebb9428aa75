// Plain stand-in of the Unity 4 scripting API: WWW does a real HTTP GET, sent only to the host named by the GAME_CONFIG_HOST setting.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The URL's scheme, host and port are replaced by GAME_CONFIG_HOST (for example
	// http://127.0.0.1:8321); with no such setting every request fails at once, as offline.
	// Frames run faster than real time, so reading isDone while the answer is on its way waits
	// up to 50 ms of real time for it.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string _url;
		readonly Task task;
		volatile bool done;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url)
		{
			_url = url;
			string target = Redirect(url, out _error);
			if (target == null)
			{
				done = true;
				return;
			}
			task = Fetch(target);
		}

		static string Redirect(string url, out string error)
		{
			error = null;
			string host = Environment.GetEnvironmentVariable("GAME_CONFIG_HOST");
			if (string.IsNullOrEmpty(host)) { error = "offline"; return null; }
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { error = "malformed URL"; return null; }
			return host.TrimEnd('/') + uri.PathAndQuery;
		}

		async Task Fetch(string target)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(target).ConfigureAwait(false))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is TaskCanceledException ? "timed out" : e.GetBaseException().Message;
			}
			done = true;
		}

		public string url { get { return _url; } }

		public bool isDone
		{
			get
			{
				if (!done && task != null) task.Wait(50);
				return done;
			}
		}

		public float progress { get { return isDone ? 1f : 0f; } }

		public string error { get { return isDone ? _error : null; } }

		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }

		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; } }

		public void Dispose() { }
	}
}
