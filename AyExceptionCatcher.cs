/*
 * Hooks Unity's log callback and handles Exception, Error and Assert entries. Each one is wrapped
 * in a LogInfo tagged with the instance id and passed to the reporting delegate. With
 * quitOnException set, the first such entry queues Application.Quit for the next frame.
 * alreadyQuit stops later entries from queuing it again.
 */
using System;
using UnityEngine;
using SelraLin;

public class AyExceptionCatcher
{
	public delegate void ExceptionReportingMethod(LogInfo crashInfo);
	ExceptionReportingMethod exceptionReportingMethod;
	string instanceId;

	public bool alreadyQuit = false;

	public bool quitOnException = true;

	public AyExceptionCatcher(ExceptionReportingMethod reportingMethod, string instanceId_)
	{
		exceptionReportingMethod = reportingMethod;
		Application.RegisterLogCallback(UnityLogHandler);
		instanceId = instanceId_;
	}

	void UnityLogHandler(string msg, string stack, LogType type)
	{
		if(type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
		{
			var info = LogInfo.Build(instanceId, type.ToString(), msg, stack);

			if(exceptionReportingMethod != null)
			{
				exceptionReportingMethod(info);
			}

			if(quitOnException && !alreadyQuit)
			{
				AyUtil.CallNext(Application.Quit);
				alreadyQuit = true;
			}
		}
	}
}
