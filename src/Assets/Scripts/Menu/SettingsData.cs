using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Settings", order = 1)]
public class SettingsData : ScriptableObject
{
    public KeyCode forward;
    public KeyCode backward;
    public KeyCode right;
    public KeyCode left;
    public KeyCode jump;
    public KeyCode fire;
    public KeyCode reload, interaction;
    public KeyCode openAlliesMenu;

    public string playerName;

    public string gameVersion;
}
