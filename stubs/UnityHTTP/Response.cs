// Stand-in for UnityHTTP's HTTP.Response: the status, body and headers of an answer.
using System;
using System.Collections.Generic;
using System.Text;

namespace HTTP
{
	public class Response
	{
		public int status;
		public string message = "";
		public byte[] Bytes = new byte[0];
		public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string Text { get { return Encoding.UTF8.GetString(Bytes); } }
		public string GetHeader(string _name) { string v; return headers.TryGetValue(_name, out v) ? v : ""; }
	}
}
