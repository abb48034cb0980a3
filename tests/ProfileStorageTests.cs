using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ProfileStorageTests
    {
        [Fact]
        public void ProfileIsSavedEncryptedAndReadBack()
        {
            string data = Path.Combine(Path.GetTempPath(), "program-tests-" + Path.GetRandomFileName());
            Application.persistentDataPath = Path.Combine(data, "a", "b", "c");
            PlayerPrefs.FilePath = Path.Combine(data, "prefs.json");

            Assert.Equal(UserDataConfig.CreateUserDataResult.Success, UserDataConfig.Instance.CreateNewUserData("Anna"));

            string file = UserDataConfig.Instance.userDatas.Single().SavePath;
            Assert.DoesNotContain("Anna", File.ReadAllText(file));

            var reread = new UserDataConfig();
            reread.Init();
            Assert.Equal("Anna", reread.userDatas.Single().userName);
        }
    }
}
