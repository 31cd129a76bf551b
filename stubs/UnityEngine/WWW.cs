// Stand-in for UnityEngine.WWW: file:// URLs read the file; http:// only to the loopback host
// (127.x, localhost, [::1]); every other address answers with an error and is never contacted.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task<(byte[], string)> task;
		byte[] data;
		string err;
		bool finished;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, byte[] postData)
		{
			Uri uri;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = url.Substring(7);
				int q = path.IndexOf('?');
				if (q >= 0)
					path = path.Substring(0, q);
				path = Uri.UnescapeDataString(path);
				if (File.Exists(path))
					data = File.ReadAllBytes(path);
				else
					err = "Couldn't open file " + path;
				finished = true;
			}
			else if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Scheme == "http" && uri.IsLoopback)
				task = Send(uri, postData);
			else
			{
				err = "Cannot connect to destination host";
				finished = true;
			}
		}

		static async Task<(byte[], string)> Send(Uri uri, byte[] postData)
		{
			try
			{
				HttpResponseMessage r;
				if (postData == null)
					r = await client.GetAsync(uri).ConfigureAwait(false);
				else
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					r = await client.PostAsync(uri, content).ConfigureAwait(false);
				}
				byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (new byte[0], e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
			}
		}

		/// Waits for the answer (a loopback server answers at once) and tells whether it came.
		internal bool WaitDone()
		{
			// Reading error, bytes or text blocks until the reply has come. Unity's WWW does not
			// wait and gives no result before it is done.
			if (!finished)
			{
				task.Wait();
				(data, err) = task.Result;
				finished = true;
			}
			return true;
		}

		public string error
		{
			get { WaitDone(); return err; }
		}

		public byte[] bytes
		{
			get { WaitDone(); return data ?? new byte[0]; }
		}

		public string text
		{
			get { return Decode(bytes); }
		}

		internal static string Decode(byte[] b)
		{
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}

		public void Dispose()
		{
		}
	}
}
