// The host's part, as Unity's player and window would play it: builds the scenes, starts scene 0 and runs the
// frame loop on typed commands, one a line; each command is followed by one frame.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
// The Explorer stand-in is found on PATH, as Windows finds explorer.exe.
var explorer = Path.Combine(AppContext.BaseDirectory, "explorer");
Environment.SetEnvironmentVariable("PATH", explorer + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
Host.Start(Consts.SCENE_INDEX__INTRO);
Host.Frame();

string line;
while (!Host.HasQuit && (line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2);
    var argument = words.Length > 1 ? words[1].Trim() : string.Empty;
    switch (words[0])
    {
        case "press": Host.Press(Enum.Parse<KeyCode>(argument)); break;
        case "hold": Host.Hold(Enum.Parse<KeyCode>(argument)); break;
        case "release": Host.Release(Enum.Parse<KeyCode>(argument)); break;
        case "focus": Host.Focus(argument == "on"); break;
        case "wait": Host.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
        case "look": Look(); break;
        case "click":
            var button = GameObject.Find(argument)?.GetComponent<Button>();
            if (button != null && button.isActiveAndEnabled && button.interactable) button.onClick.Invoke();
            else Console.WriteLine("No active, interactable button " + argument);
            break;
        case "touch":
            var target = GameObject.Find(argument)?.GetComponent<Collider>();
            UnityEngine.Object.FindObjectOfType<Driver>()?.gameObject.SendMessage("OnTriggerEnter", target);
            break;
        case "": break;
        default: Console.WriteLine("Commands: press|hold|release KEY, click NAME, touch NAME, focus on|off, wait SECONDS, look"); break;
    }
    Host.Frame();
}

static void Look()
{
    foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
    {
        var parts = go.GetComponents<Component>().Select(Describe).Where(part => part != null).ToList();
        if (go.transform.position.magnitude > 0) parts.Add("position " + go.transform.position);
        if (go.transform.eulerAngles.magnitude > 0) parts.Add("rotation " + go.transform.eulerAngles);
        Console.WriteLine(go.name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : string.Empty));
    }
}

static string Describe(Component component)
{
    switch (component)
    {
        case TMP_Text text: return $"text \"{text.text}\" (alpha {text.alpha:F2})";
        case Image image: return image.enabled ? $"image {image.sprite?.name ?? "blank"} (alpha {image.color.a:F2})" : "image hidden";
        case Button button: return button.interactable ? "button" : "button (not interactable)";
        case Scrollbar scrollbar: return $"scrollbar {scrollbar.value:F2}";
        case AudioSource sound: return $"sound {sound.clip?.name} ({(sound.isPlaying ? "playing" : "stopped")}, volume {sound.volume:F2}, pitch {sound.pitch:F2})";
        case Animator animator: return animator.state == null ? null : "animator " + animator.state;
        case SpriteRenderer sprite: return $"sprite {sprite.sprite?.name} tint {sprite.color}";
        case Renderer renderer: return $"texture {renderer.sharedMaterial.GetTexture("_MainTex")?.name} blending to {renderer.sharedMaterial.GetTexture("_Texture2")?.name} ({renderer.sharedMaterial.GetFloat("_Blend"):F2})";
        default: return null;
    }
}
