/// <summary>
/// UI that can rewrite its displayed texts from localized strings.
/// </summary>
public interface ILocalizedUI
{
    void RefreshLocalizedTexts();
}
