/*
 * Records one log entry: instance id, type, message and call stack. SaveToFile and
 * PopulateFromFile use the same four JSON keys as ToJSObject, so a saved entry can be read back.
 */
using System;
using SelraLin;

public class LogInfo
{
	public string type;
	public string message;
	public string callstack;
	public string instanceId;

	public static LogInfo Build(string instanceId_, string type_, string message_, string callstack_)
	{
		return new LogInfo()
		{
			type = type_,
			message = message_,
			callstack = callstack_,
			instanceId = instanceId_,

		};
	}

	public JSObject ToJSObject()
	{
		var jobj = new JSObject();
		jobj.Set("instance-id", instanceId);
		jobj.Set("message", message);
		jobj.Set("callstack", callstack);
		jobj.Set("type", type);
		return jobj;

	}

	public void PopulateFromFile(string fileName)
	{
		var jsonString = AyIO.StringFromFile(fileName);
		var jobj = JSObject.FromJSON(jsonString);

		type = jobj.Get<string>("type");
		message = jobj.Get<string>("message");
		callstack = jobj.Get<string>("callstack");
		instanceId = jobj.Get<string>("instance-id");
	}

	public void SaveToFile(string fileName)
	{
		var jsonString = ToJSObject().ToJSON();
		AyIO.StringToFile(jsonString, fileName);
	}

	public string ToLogMessage()
	{
		// Instance "a1", type Error, message "boom" and stack "S" give "During instance a1
		// [Error]: 'boom' @S".
		return "During instance " + instanceId + " [" + type + "]: '" + message + "' @" + callstack;
	}

	/// <summary>
	/// Maps the type to object_type and the instance id to object_name, and stamps the current UTC
	/// time. Message and call stack are nested under metadata.
	/// </summary>
	public JSObject ToAnalyticsObject()
	{
		var jobj = new JSObject();
		jobj.Set("object_type", type);
		jobj.Set("object_name", instanceId);
		jobj.Set("time", DateTime.UtcNow);

		var meta = new JSObject();
		meta.Set("callstack", callstack);
		meta.Set("message", message);

		jobj["metadata"] = meta;
		return jobj;
	}
}
