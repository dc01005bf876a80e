/*
 * Base for backend requests. BuildRequest creates a Request for the stored URL and lets the
 * subclass add its parameters. The dispatcher later calls OnSuccess or OnError with the outcome.
 */
using UnityEngine;
using SelraLin;

public abstract class Command
{
	string urlCode;

	public string url { get { return urlCode; } }

	protected Command(string url)
	{
		urlCode = url;
	}

	internal Request BuildRequest()
	{
		Request req = new Request(urlCode);
		AddParametersToRequest (req);
		return req;
	}
	
	internal virtual void OnError(string errorMsg)
	{
		Debug.Log("command '" + url + "': FAILED");
	}

	internal virtual void OnSuccess(JSObject data)
	{
	}

	protected abstract void AddParametersToRequest (Request req);
}
