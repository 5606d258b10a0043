// Stand-in for the engine: WWW, a real HTTP GET. `yield return www` waits for the answer; the frame that checks
// waits up to a second for a loopback answer, so a download takes a frame of game time. Addresses go through
// GameServer.Resolve, and only this machine is reached. A request made while Application.internetReachability is
// NotReachable ends with the error "Network unreachable".
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : YieldInstruction
	{
		static readonly HttpClient s_http = new HttpClient();
		readonly Task<string> m_task;
		readonly int m_frame = Time.frameCount;

		public WWW(string url) { m_task = Fetch(url, null, null); }

		public string text { get { return m_task.IsCompletedSuccessfully ? m_task.Result : ""; } }
		public string error { get { return m_task.IsFaulted ? m_task.Exception.InnerException.Message : null; } }
		internal override bool keepWaiting { get { return Time.frameCount == m_frame || !Arrived(m_task); } }

		internal static bool Arrived(Task task)
		{
			try { return task.Wait(1000); } catch (AggregateException) { return true; }
		}

		internal static async Task<string> Fetch(string url, byte[] post, string contentType)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("Network unreachable");
			Uri uri = new Uri(GameServer.Resolve(url));
			if (!uri.IsLoopback) throw new HttpRequestException("Cannot resolve destination host " + uri.Host);
			HttpRequestMessage request = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (post != null) { request.Content = new ByteArrayContent(post); request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType); }
			HttpResponseMessage response = await s_http.SendAsync(request);
			string body = await response.Content.ReadAsStringAsync();
			if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
			return body;
		}
	}
}
