/*
 * Runs whole starts of the game through Host, each test in its own data folder that the Run calls
 * of one using block share. Together they check the splash screens, the first-profile prompt, the
 * profile files kept across starts, and the exit screen. Splash is the wait that lets the splash
 * screens finish before the menu takes input.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    public class StartTests
    {
        private const string Splash = "wait 3";

        [Fact]
        public void SplashScreensLeadToTheMainMenuAndTheBootstrapSceneGoes()
        {
            using (var host = new Host())
            {
                string output = host.Run("wait 0.5", "show", Splash, "show", "quit");

                // The output is cut just after the first "== end" marker, which is 6 characters
                // long, so LastShow sees only the dump taken during the splash.
                string[] during = Host.LastShow(output.Substring(0, output.IndexOf("== end", StringComparison.Ordinal) + 6));
                Assert.Contains("Bootstrap/SplashCanvas/SplashScreen sprite=16x9", during);
                string[] after = Host.LastShow(output);
                Assert.Contains("MainMenu/Canvas/ExitButton", after);
                Assert.DoesNotContain(after, line => line.StartsWith("Bootstrap"));
                // The whole output is checked, so no step of the run may print an exception.
                Assert.DoesNotContain(output.Split('\n'), line => line.StartsWith("Exception:"));
            }
        }

        [Fact]
        public void FirstProfileIsAskedForSavedEncryptedAndKeptAcrossStarts()
        {
            using (var host = new Host())
            {
                // OK with an empty name brings up the confirmation popup, which must be closed
                // before the name is typed.
                string first = host.Run(Splash, "click FirstNameScreen/OkButton", "show",
                    "click ConfirmationPopup/OkButton", "type FirstNameScreen/NameInput Anna", "click FirstNameScreen/OkButton", "wait 1", "show", "quit");

                Assert.Contains("PlayerSettingsScreen/ConfirmationPopup(Clone)/Text text=\"The name can't be empty.\"", first);
                string[] menu = Host.LastShow(first);
                Assert.DoesNotContain(menu, line => line.StartsWith("PlayerSettingsScreen"));
                Assert.Contains("MainMenu/Canvas/GameTypes/Adventure", menu);
                // Single also checks that exactly one profile file exists after the first start.
                string profile = Directory.GetFiles(host.DataFolder, "UserData*", SearchOption.AllDirectories).Single();
                Assert.DoesNotContain("Anna", File.ReadAllText(profile));

                host.Run(Splash, "click ProfileButton", "wait 1", "click CreateButton", "type EnterNameScreen/NameInput Boris", "click SaveButton", "quit");
                // Profile order on screen is not assumed: Boris's position among the Name lines
                // becomes a 1-based index for PlayerObject[n].
                string[] names = Host.LastShow(host.Run(Splash, "click ProfileButton", "wait 1", "show", "quit")).Where(l => l.Contains("/Name text=")).ToArray();
                int boris = Array.FindIndex(names, l => l.EndsWith("\"Boris\"")) + 1;
                host.Run(Splash, "click ProfileButton", "wait 1", "click PlayerObject[" + boris + "]", "click FrameScreen/OkButton", "wait 1", "quit");

                string[] third = Host.LastShow(host.Run(Splash, "click ProfileButton", "wait 1", "show", "quit"));
                // The line ending in " selected" is followed by that profile's Name line.
                int selected = Array.FindIndex(third, l => l.EndsWith(" selected"));
                Assert.Equal("PlayerSettingsScreen/FrameScreen/Profiles/PlayerObject(Clone)/Name text=\"Boris\"", third[selected + 1]);

                // With two profiles, the first delete succeeds and the second, on the last player,
                // is refused with a message.
                string[] deleted = Host.LastShow(host.Run(Splash, "click ProfileButton", "wait 1",
                    "click RemoveButton", "click DeleteButton", "show", "click RemoveButton", "click DeleteButton", "show", "quit"));
                Assert.Single(Directory.GetFiles(host.DataFolder, "UserData*", SearchOption.AllDirectories));
                Assert.Contains("PlayerSettingsScreen/DeletePopUpScreen/Message text=\"The last player can't be deleted.\"", deleted);
            }
        }

        [Fact]
        public void EscapeOnTheMenuOpensTheExitScreenWhoseButtonQuits()
        {
            using (var host = new Host())
            {
                host.Run(Splash, "type FirstNameScreen/NameInput Anna", "click FirstNameScreen/OkButton", "quit");

                string output = host.Run(Splash, "key Escape", "wait 1", "show", "click ExitScreen/Canvas/ExitButton", "wait 1", "show");

                Assert.Contains("ExitScreen/Canvas/Message text=\"Do you want to exit the game?\"", Host.LastShow(output));
                // No quit command is given, so the output ends with Quit and exit code 0 only if
                // the exit button closes the game.
                Assert.EndsWith("Quit", output.TrimEnd());
                Assert.Equal(0, host.ExitCode);
            }
        }
    }
}
