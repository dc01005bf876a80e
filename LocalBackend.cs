/*
 * Answers commands without a network. Every URL resolves to BasicConfirmation, which reports
 * success, so the command's OnSuccess runs one second later with an empty JSObject. ProcessCommand
 * has the shape BackendDispatcher.SetBackend accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelraLin;

public class LocalBackend : MonoBehaviour
{
	static Dictionary<string, int> be;

	public LocalBackend()
	{
	}

	public void ProcessCommand(Command cmd)
	{
		JSObject data = new JSObject();
		var processFunc = GetProcessFunction(cmd.url);
		bool ok = processFunc(data);
		if(ok)
		{
			AyUtil.CallLater(1.0f, cmd.OnSuccess, data);
		}
		else
		{
			AyUtil.CallLater(1.0f, cmd.OnError, "fake error message");
		}
	}

	private Func<JSObject, bool> GetProcessFunction(string url)
	{
		switch (url)
		{
		case ConfirmBitsPurchase.URL: 
		default:
			return BasicConfirmation;
		}
	}

	private bool BasicConfirmation(JSObject obj)
	{
		return true;
	}
}
