using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// The engine's paths for the tests that run the game's code in this process. The profiles'
    /// folder is fixed once, as UserDataConfig keeps its instance for the process.
    /// </summary>
    public static class InProcess
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "program-tests-" + Path.GetRandomFileName());

        static InProcess()
        {
            Application.persistentDataPath = Path.Combine(DataFolder, "a", "b", "c");
            PlayerPrefs.FilePath = Path.Combine(DataFolder, "prefs.json");
            string root = System.AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "Assets", "Resources")))
            {
                root = Path.GetDirectoryName(root);
            }
            UnityEngine.Assets.Root = Path.Combine(root, "Assets");
        }

        public static void Use()
        {
        }
    }
}
