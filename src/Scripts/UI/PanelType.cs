namespace UI
{
    public enum PanelType
    {
        MainMenuPanel,
        StartGamePanel,
        SettingsPanel,
        LeaderboardPanel,
        CreditsPanel,
        HelpPanel,
        SelectLevelPanel,
        ApplyPanel,
        DialoguePanel
    }
}
