// Stand-in for UnityHTTP's HTTP.Request: a real HTTP request (System.Net.Http) sent off the main thread; its
// completion callback runs on the main thread from the player loop. isDone, response and exception read it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

		public string method = "GET";
		public Uri uri;
		public byte[] bytes;
		public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public Response response;
		public Exception exception;
		public bool isDone;

		public Request(string _method, string _uri) { method = _method; uri = new Uri(_uri); }
		public Request(string _method, string _uri, byte[] _bytes) : this(_method, _uri) { bytes = _bytes; }

		// The table is sent as a JSON body.
		public Request(string _method, string _uri, Hashtable _data) : this(_method, _uri)
		{
			Text = JsonSerializer.Encode(_data);
			SetHeader("Content-Type", "application/json");
		}

		public string Text
		{
			get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
			set { bytes = value == null ? null : Encoding.UTF8.GetBytes(value); }
		}

		public void AddHeader(string _name, string _value)
		{
			string old;
			headers[_name] = headers.TryGetValue(_name, out old) ? old + ", " + _value : _value;
		}
		public void SetHeader(string _name, string _value) { headers[_name] = _value; }
		public string GetHeader(string _name) { string v; return headers.TryGetValue(_name, out v) ? v : ""; }

		public void Send() { Send(null); }

		public void Send(Action<Request> _completed)
		{
			isDone = false;
			response = null;
			exception = null;
			var msg = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri);
			if (bytes != null) msg.Content = new ByteArrayContent(bytes);
			foreach (KeyValuePair<string, string> h in headers)
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
				{
					msg.Content.Headers.Remove(h.Key);
					msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			int generation = SdkDispatcher.generation;
			SdkDispatcher.Ensure();
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await s_client.SendAsync(msg))
					{
						var res = new Response { status = (int)r.StatusCode, message = r.ReasonPhrase ?? "", Bytes = await r.Content.ReadAsByteArrayAsync() };
						foreach (var h in r.Headers) res.headers[h.Key] = string.Join(", ", h.Value);
						foreach (var h in r.Content.Headers) res.headers[h.Key] = string.Join(", ", h.Value);
						response = res;
					}
				}
				catch (Exception e) { exception = e; }
				SdkDispatcher.Post(() => { isDone = true; if (_completed != null) _completed(this); }, generation);
			});
		}
	}
}
