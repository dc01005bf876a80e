/*
 * Thin file helpers that resolve each name against Unity's persistent data folder and read or
 * write whole files or single lines.
 */
using System.IO;

namespace SelraLin {
    public static class AyIO {

        public static string filePrefix = UnityEngine.Application.persistentDataPath + "/";

        public static void StringToFile(string input, string fileName) {
            StreamWriter f = new StreamWriter(filePrefix + fileName);
            f.Write(input);
            f.Close();
        }

        public static string StringFromFile(string fileName) {
            string fullpath = filePrefix + fileName;
            string input = "";

            // A missing file reads as an empty string rather than throwing.
            if (File.Exists(fullpath)) {
                StreamReader f = new StreamReader(fullpath);
                input = f.ReadToEnd();
                f.Close();
            }

            return input;
        }

        public static void AppendLineToFile(string newLine, string fileName) {
            string fullpath = FullPath(fileName);
            // Appending creates the file on first use, and each call adds one newline-terminated
            // line, which ProcessEachLineFromFile later reads back as one line.
            StreamWriter sw = File.Exists(fullpath) ? File.AppendText(fullpath) : File.CreateText(fullpath);
            sw.WriteLine(newLine);
            sw.Close();
        }

        public static void ProcessEachLineFromFile(System.Action<string> forEachLine, string fileName) {
            if (forEachLine == null) {
                return;
            }

            string fullpath = filePrefix + fileName;
            // A missing file means the callback is never called.
            if (File.Exists(fullpath)) {
                StreamReader sr = new StreamReader(fullpath);
                // Peek returns -1 at the end of the stream, so each remaining line, empty ones
                // included, reaches the callback once.
                while (sr.Peek() >= 0) {
                    forEachLine(sr.ReadLine());
                }
                sr.Close();
            }
        }

        public static string FullPath(string endPath) {
            return filePrefix + endPath;
        }
    }
}
