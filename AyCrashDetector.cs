/*
 * Detects an unclean shutdown with a flag file. The constructor reports whether the file survived
 * the previous run and reads the instance id stored in it. It then rewrites the file with the
 * current id. ClosingGracefully deletes the file, so only a run that skips that call leaves it
 * behind.
 */
using System.IO;
using SelraLin;

public class AyCrashDetector
{
	const string detectorLogFileName = "CrashDetectorFlag.dat";

	string instanceId;
	string lastCrashInstanceId = string.Empty;

	public AyCrashDetector(string instanceId_, out bool crashedLastTime)
	{
		instanceId = instanceId_;
		crashedLastTime = File.Exists(AyIO.FullPath(detectorLogFileName));
		if(crashedLastTime)
		{
			lastCrashInstanceId = AyIO.StringFromFile(detectorLogFileName);
		}
		OpenGracefully();
	}

	public string GetLastCrashInstance()
	{
		return lastCrashInstanceId;
	}

	//Clear the crash flag
	public void ClosingGracefully()
	{
		File.Delete(AyIO.FullPath(detectorLogFileName));
	}
	//Set the crash flag until closing gracefully
	public void OpenGracefully()
	{
		AyIO.StringToFile(instanceId, detectorLogFileName);
	}
}
