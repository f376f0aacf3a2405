// Stand-in for Unity's UnityEngine.WWW: an HTTP GET, or a POST of raw bytes, over HttpClient; yieldable until done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private static readonly List<WWW> inFlight = new List<WWW>();
		// How long a frame waits, in real time, for a request still on the wire.
		private const int WaitMilliseconds = 20000;

		private readonly string requestUrl;
		private readonly Task task;
		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		// Written by the background task; read on the main thread only after the task has ended.
		private byte[] resultBytes;
		private string resultError;
		private bool done;
		private Texture2D resultTexture;

		public WWW(string url)
		{
			requestUrl = url;
			task = Run(new HttpRequestMessage(HttpMethod.Get, url));
			inFlight.Add(this);
		}

		public WWW(string url, byte[] postData)
		{
			requestUrl = url;
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
			ByteArrayContent body = new ByteArrayContent(postData ?? new byte[0]);
			body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			request.Content = body;
			task = Run(request);
			inFlight.Add(this);
		}

		private async Task Run(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
				{
					resultBytes = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						resultError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				resultError = e.Message;
				resultBytes = new byte[0];
			}
		}

		// Becomes true at the start of the frame after the request was made (the frame waits for the reply).
		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? resultError : null; }
		}

		public string text
		{
			get { return done ? Encoding.UTF8.GetString(resultBytes) : ""; }
		}

		public Texture2D texture
		{
			get
			{
				if (resultTexture == null)
				{
					resultTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
					if (done && resultBytes.Length > 0)
					{
						resultTexture.LoadImage(resultBytes);
					}
				}
				return resultTexture;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		// Called at the start of each frame: the requests made before it are waited for and marked done.
		internal static void CompletePending()
		{
			foreach (WWW w in inFlight.ToArray())
			{
				try
				{
					if (!w.task.Wait(WaitMilliseconds))
					{
						w.cancel.Cancel();
						w.task.Wait(1000);
					}
				}
				catch (AggregateException)
				{
				}
				if (!w.task.IsCompleted)
				{
					w.resultError = "Request timed out";
					w.resultBytes = new byte[0];
				}
				Thread.MemoryBarrier();
				w.done = true;
				inFlight.Remove(w);
			}
		}

		internal static void Forget()
		{
			inFlight.Clear();
		}
	}
}
