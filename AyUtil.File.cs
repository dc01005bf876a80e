/*
 * Reads and writes whole text files under Application.persistentDataPath, optionally passing the
 * text through AyCrypt.
 */
using UnityEngine;
using System.IO;

public static partial class AyUtil
{
	public static void StringToFile(string input, string fileName, bool useEncryption = false)
	{
		// Creating the writer replaces any existing content of the file.
		var file = new StreamWriter(Application.persistentDataPath + "/" + fileName);

		if(useEncryption)
		{
			// Without AyCrypt.Initialize this yields an empty string, so an empty file is written.
			input = AyCrypt.EncryptString(input);
		}

		file.Write(input);
		file.Close();
	}

    public static string StringFromFile(string fileName, bool useEncryption = false)
	{
        var path = Application.persistentDataPath + "/" + fileName;

		// Stays empty when the file is missing, which AyDataFile.Load treats as having no saved
		// data.
		string result = string.Empty;

        if (File.Exists(path))
        {
            var file = new StreamReader(path);
			result = file.ReadToEnd();
			file.Close();

			if(useEncryption)
			{
				result = AyCrypt.DecryptString(result);
			}
        }

		return result;
	}

    public static bool FileExists(string fileName)
    {
        var path = Application.persistentDataPath + "/" + fileName;
        return File.Exists(path);
    }
}
