// Stand-in for Unity's WWW (a real HTTP GET in the background) and for the things a coroutine
// yields: YieldInstruction, WaitForSeconds, WaitForEndOfFrame (nothing is drawn, so it waits for
// the next frame step like any other yield) and Coroutine (which also does the stepping).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running coroutine. A yielded IEnumerator runs nested inside it; the other yields wait.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal bool m_done;
		Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		double m_waitStart;
		int m_resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			m_owner = owner;
			m_method = method;
			m_stack.Push(routine);
		}

		// Whether what it waits for is over (never in the frame it yielded).
		internal bool IsReady()
		{
			if (Time.frameCount < m_resumeFrame) return false;
			WaitForSeconds w = m_wait as WaitForSeconds;
			if (w != null) return Time.s_time - m_waitStart >= w.m_Seconds - 1e-5;
			Coroutine c = m_wait as Coroutine;
			if (c != null) return c.m_done;
			WWW www = m_wait as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = m_wait as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		// Runs up to the next yield (or to the end).
		internal void Advance()
		{
			while (!m_done && m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					m_done = true;
					Engine.LogException(e);
					return;
				}
				if (!more)
				{
					m_stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					m_stack.Push(nested);
					continue;
				}
				m_wait = y;
				m_waitStart = Time.s_time;
				m_resumeFrame = Time.frameCount + 1;
				return;
			}
			m_done = true;
		}
	}

	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		// Stand-in control: when set (e.g. "http://127.0.0.1:5123"), the scheme, host and port of
		// every request are replaced by it.
		public static string hostOverride;

		readonly object m_lock = new object();
		bool m_done;
		string m_text;
		string m_error;

		public WWW(string url)
		{
			this.url = url;
			string target;
			try
			{
				target = Target(url);
			}
			catch (Exception e)
			{
				Finish(null, e.Message);
				return;
			}
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await s_client.GetAsync(target))
					{
						string body = await response.Content.ReadAsStringAsync();
						string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
						Finish(body, error);
					}
				}
				catch (Exception e)
				{
					Finish(null, e.Message);
				}
			});
		}

		static string Target(string url)
		{
			Uri uri = new Uri(url);
			if (string.IsNullOrEmpty(hostOverride)) return uri.AbsoluteUri;
			return hostOverride.TrimEnd('/') + uri.PathAndQuery;
		}

		void Finish(string text, string error)
		{
			lock (m_lock)
			{
				m_text = text ?? "";
				m_error = error;
				m_done = true;
			}
		}

		public string url { get; private set; }

		public bool isDone { get { lock (m_lock) return m_done; } }

		// The body, "" until done.
		public string text { get { lock (m_lock) return m_done ? m_text : ""; } }

		public string data { get { return text; } }

		// Null on success; the message of a failure or of a non-2xx status.
		public string error { get { lock (m_lock) return m_error; } }
	}
}
