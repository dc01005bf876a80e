/*
 * Sends the app version as parameter v. On success it only logs. Any error for the request is
 * logged by the base Command and then passed to the callback, which may be null.
 */
using UnityEngine;
using SelraLin;

public class CheckVersionNumber : Command
{
	System.Action<string> errorCallback;
	string version;

	public CheckVersionNumber(string versionString, System.Action<string> oldVersionCallback)
		: base("https://prod.backend.example/lightspeeder.php")
	{
		this.errorCallback = oldVersionCallback;
		this.version = versionString;
	}

	internal override void OnSuccess(JSObject data)
	{
		Debug.Log("Version number verified.  App up to date.");
	}

	internal override void OnError(string errorMsg)
	{
		base.OnError(errorMsg);
		if(errorCallback != null)
		{
			errorCallback(errorMsg);
		}
	}

	protected override void AddParametersToRequest(Request req)
	{
		req.Add("v", version);
	}
}
