using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Settings", order = 1)]
public class Settings : ScriptableObject
{
    public KeyCode forward = KeyCode.W;
    public KeyCode back = KeyCode.S;
    public KeyCode right = KeyCode.D;
    public KeyCode left = KeyCode.A;
    public KeyCode gearUp = KeyCode.E;
    public KeyCode gearDown = KeyCode.Q;
    public KeyCode handbreak = KeyCode.Space;
    public KeyCode spitFluid = KeyCode.F;
    public KeyCode jump;
    public KeyCode fire;
    public KeyCode reload, interaction;
    public KeyCode openAlliesMenu;

    public string playerName;

    public string gameVersion;
}
