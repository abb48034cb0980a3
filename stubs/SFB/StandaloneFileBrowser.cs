// Stand-in for SFB's missing static class StandaloneFileBrowser: there is no dialog here; each
// panel takes the answer that the host was given (none means cancelled).
using System;
using System.Collections.Generic;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        private static readonly Queue<string> answers = new Queue<string>();

        /// <summary>The host's part: the path that the next dialog answers with.</summary>
        public static void Choose(string path)
        {
            answers.Enqueue(path);
        }

        private static string Next() => answers.Count > 0 ? answers.Dequeue() : "";

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            string answer = Next();
            return answer.Length == 0 ? new string[0] : answer.Split(multiselect ? ';' : '\0');
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) => Next();

        public static void SaveFilePanelAsync(string title, string directory, string defaultName, string extension, Action<string> cb)
        {
            cb(SaveFilePanel(title, directory, defaultName, extension));
        }
    }
}
