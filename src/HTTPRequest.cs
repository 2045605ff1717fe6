using System.Collections;

/// <summary>
/// Sends a request and splits the answer: a 2xx answer goes to success; anything else, and a network
/// failure, to failed with the HTTP status (0 without an answer) and the error code and message the
/// server's JSON body carries (Parse: {"code","error"}, Graph: {"error":{"code","message"}}).
/// </summary>
public class HTTPRequest
{
	public delegate void OnRequestSuccess(HTTP.Request _request);
	public delegate void OnRequestFailed(int _status, int _code, string _error);
	
	public static void DoRequest(HTTP.Request _request, OnRequestSuccess _onSuccess, OnRequestFailed _onFailed)
	{
		_request.Send(delegate(HTTP.Request _r)
		{
			if(_r.response == null)
			{
				_onFailed(0, 0, _r.exception != null ? _r.exception.Message : "No connection");
				return;
			}
			
			int status = _r.response.status;
			if(status >= 200 && status < 300)
			{
				_onSuccess(_r);
				return;
			}
			
			int code = 0;
			string error = _r.response.message;
			Hashtable body = HTTP.JsonSerializer.Decode(_r.response.Bytes) as Hashtable;
			if(body != null)
			{
				Hashtable graphError = body["error"] as Hashtable;
				if(graphError != null)
				{
					code = ToInt(graphError["code"]);
					error = graphError["message"] as string ?? error;
				}
				else
				{
					code = ToInt(body["code"]);
					error = body["error"] as string ?? error;
				}
			}
			if(string.IsNullOrEmpty(error))
			{
				error = "HTTP " + status;
			}
			_onFailed(status, code, error);
		});
	}
	
	static int ToInt(object _value)
	{
		if(_value is long) return (int)(long)_value;
		if(_value is double) return (int)(double)_value;
		int parsed;
		return _value is string && int.TryParse((string)_value, out parsed) ? parsed : 0;
	}
}
