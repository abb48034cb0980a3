/// <summary>
/// Setting contract with one method that switches the setting on or off.
/// </summary>
public interface IDefaultGameSetting
{
    void SetActive(bool isActive);
}
