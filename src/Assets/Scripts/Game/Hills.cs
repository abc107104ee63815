/*
 * Cross-fades a hill sprite between time-of-day textures. When Game raises OnTimeChanged, the
 * shared material gets the outgoing phase in _MainTex and the incoming phase in _Texture2. Every
 * frame, Update feeds game.l into _Blend. Once that value passes 0.999, the sprite itself is
 * switched to the incoming texture.
 */
using UnityEngine;

public class Hills : MonoBehaviour
{
    [SerializeField] private Game game;
    [SerializeField] private Texture day;
    [SerializeField] private Texture night;
    [SerializeField] private Texture morning;
    [SerializeField] private Texture evening;
    [SerializeField] private SpriteRenderer renderer;

    private void Start()
    {
        game.OnTimeChanged += OnTimeChanged;
    }

    private void OnDisable()
    {
        game.OnTimeChanged -= OnTimeChanged;
    }

    private void Update()
    {
        // Writing to sharedMaterial changes every renderer that uses this material, not only this
        // one.
        renderer.sharedMaterial.SetFloat("_Blend", game.l);

        if (game.l > 0.999)
        {
            Texture2D texture = (Texture2D)renderer.sharedMaterial.GetTexture("_Texture2");
            // A new Sprite is built only when the texture differs, so a finished blend does not
            // allocate one every frame.
            if (renderer.sprite == null || renderer.sprite.texture != texture)
            {
                renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }

    private void OnTimeChanged(WeatherTypes weather)
    {
        // For example, NIGHT blends from evening to night, and MORNING blends from night to
        // morning.
        switch (weather)
        {
            case WeatherTypes.DAY:
                renderer.sharedMaterial.SetTexture("_MainTex", morning);
                renderer.sharedMaterial.SetTexture("_Texture2", day);
                break;
            case WeatherTypes.NIGHT:
                renderer.sharedMaterial.SetTexture("_MainTex", evening);
                renderer.sharedMaterial.SetTexture("_Texture2", night);
                break;
            case WeatherTypes.MORNING:
                renderer.sharedMaterial.SetTexture("_MainTex", night);
                renderer.sharedMaterial.SetTexture("_Texture2", morning);
                break;
            case WeatherTypes.EVENING:
                renderer.sharedMaterial.SetTexture("_MainTex", day);
                renderer.sharedMaterial.SetTexture("_Texture2", evening);
                break;
            default: return;
        }
    }
}
