/// <summary>
/// Lazily created single holder of UserDataConfig.Instance. globalUserData reads CurrentUserData on
/// every access, so callers see the config's current user data.
/// </summary>
public class GlobalPlayerDataProvider
{
    private static GlobalPlayerDataProvider provider;
    private UserDataConfig userDataConfig;

    public UserData globalUserData => userDataConfig.CurrentUserData;

    public UserDataConfig UserDataConfig => userDataConfig;

    public DialogueMode DialogueMode { get; set; }

    private GlobalPlayerDataProvider()
    {
        if (userDataConfig == null)
            userDataConfig = UserDataConfig.Instance;
    }

    public static GlobalPlayerDataProvider getInstance()
    {
        if (provider == null)
        {
            provider = new GlobalPlayerDataProvider();
        }

        return provider;
    }
}
