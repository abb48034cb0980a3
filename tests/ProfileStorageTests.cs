/*
 * Checks, through the shared UserDataConfig singleton, that a profile's file holds no plain name
 * and a fresh config reads it back, that blank and duplicate names are refused, and how ids and
 * removal behave. The constructor empties the singleton before every test, and xUnit builds a new
 * instance of the class for each test, so no profile from one test leaks into the next.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    public class ProfileStorageTests
    {
        public ProfileStorageTests()
        {
            InProcess.Use();
            // ToList copies the list first, because removing from userDatas while enumerating it
            // directly would throw; Remove is also called on each profile so its stored data goes
            // too.
            foreach (UserData data in UserDataConfig.Instance.userDatas.ToList())
            {
                UserDataConfig.Instance.userDatas.Remove(data);
                data.Remove();
            }
        }

        [Fact]
        public void ProfileIsSavedEncryptedAndReadBack()
        {
            Assert.Equal(UserDataConfig.CreateUserDataResult.Success, UserDataConfig.Instance.CreateNewUserData("Anna"));

            string file = UserDataConfig.Instance.userDatas.Single().SavePath;
            Assert.DoesNotContain("Anna", File.ReadAllText(file));

            // A second config built with new and Init reads the profile from disk, apart from the
            // singleton's in-memory list.
            var reread = new UserDataConfig();
            reread.Init();
            Assert.Equal("Anna", reread.userDatas.Single().userName);
        }

        [Fact]
        public void NamesMustBeNonBlankAndUnique()
        {
            UserDataConfig config = UserDataConfig.Instance;

            // A zero-width space alone counts as blank, and in front of "Anna" it still collides
            // with "Anna", so both checks ignore that character.
            Assert.Equal(UserDataConfig.CreateUserDataResult.NameEmpty, config.CreateNewUserData(" \u200B"));
            Assert.Equal(UserDataConfig.CreateUserDataResult.Success, config.CreateNewUserData("Anna"));
            Assert.Equal(UserDataConfig.CreateUserDataResult.NameExists, config.CreateNewUserData("\u200BAnna"));
            Assert.Single(config.userDatas);
        }

        [Fact]
        public void NewIdsFollowTheLargestAndTheLastProfileStays()
        {
            UserDataConfig config = UserDataConfig.Instance;
            config.CreateNewUserData("Anna");
            config.CreateNewUserData("Boris");
            int anna = config.userDatas[0].id;
            int boris = config.userDatas[1].id;
            config.CurrentUserDataId = anna;

            Assert.Equal(anna + 1, boris);
            // Removing the current profile moves the current id to the one left, and removing the
            // last one returns false and keeps its file.
            Assert.True(config.RemoveByid(anna));
            Assert.Equal(boris, config.CurrentUserDataId);
            Assert.False(config.RemoveByid(boris));
            Assert.True(File.Exists(config.userDatas.Single().SavePath));
        }
    }
}
