/*
 * Routes every Command through one replaceable processor. By default the command builds its
 * request and JSONClient sends it, and the reply becomes a call to the command's OnSuccess or
 * OnError. SetBackend swaps in another processor and ignores null.
 */
using UnityEngine;
using SelraLin;

public class BackendDispatcher : AySingleton<BackendDispatcher>
{
	public System.Action<string> OnAllErrors;

	System.Action<Command> backendProcessor;

	public BackendDispatcher()
	{
		OnAllErrors = LogError;
		backendProcessor = TrueBackendProcessor;
	}

	public void SetBackend(System.Action<Command> processor)
	{
		if (processor != null)
		{
			backendProcessor = processor;
		}
	}

	public void Dispatch(Command cmd)
	{
		backendProcessor(cmd);
	}

	Callback BuildResponse(Command cmd)
	{
		return (string response, JSObject obj) =>
		{
			if (obj.Has("error"))
			{
				JSObject err = obj["error"];
				// An error without a message still counts as a failure and is reported as "Unknown
				// error", first to OnAllErrors and then to the command.
				string errorMessage = err.Has("message") ? err.Get<string>("message") : "Unknown error";
				OnAllErrors(errorMessage);
				cmd.OnError(errorMessage);
			}
			else
			{
				var data = obj.Has("data") && obj["data"].Has("results") ? obj["data"]["results"] : null;
				cmd.OnSuccess(data);
			}
		};
	}

	private void LogError(string errormsg)
	{
		Debug.Log(errormsg);
	}

	private void TrueBackendProcessor(Command cmd)
	{
		Request req = cmd.BuildRequest();
		JSONClient.SendRequest(req, BuildResponse(cmd));
	}
}
