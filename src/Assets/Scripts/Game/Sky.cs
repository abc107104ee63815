/*
 * Cross-fades the sky between time-of-day textures and works with any Renderer. OnTimeChanged
 * loads the outgoing phase into _MainTex and the incoming phase into _Texture2, and Update feeds
 * game.l into _Blend. When that value passes 0.999, a SpriteRenderer gets a sprite built from the
 * incoming texture. Any other renderer has the incoming texture copied into _MainTex, so both
 * slots match.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
    [SerializeField] private Game game;
    [SerializeField] private Texture day;
    [SerializeField] private Texture night;
    [SerializeField] private Texture morning;
    [SerializeField] private Texture evening;
    [SerializeField] private Renderer renderer;

    private bool isWorkingWithSprites;
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        // This is checked once at Start, so assigning a different renderer later does not change
        // which branch Update takes.
        if (renderer is SpriteRenderer)
        {
            spriteRenderer = (SpriteRenderer)renderer;
            isWorkingWithSprites = true;
        }

        game.OnTimeChanged += OnTimeChanged;
    }

    private void OnDisable()
    {
        game.OnTimeChanged -= OnTimeChanged;
    }

    private void Update()
    {
        renderer.sharedMaterial.SetFloat("_Blend", game.l);

        if (game.l > 0.999)
        {
            if (isWorkingWithSprites == true)
            {
                Texture2D texture = (Texture2D)renderer.sharedMaterial.GetTexture("_Texture2");
                // Rebuilding only on a texture change keeps a finished fade from creating a sprite
                // every frame.
                if (spriteRenderer.sprite == null || spriteRenderer.sprite.texture != texture)
                {
                    spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
            else
            {
                // With both slots holding the same texture, the picture no longer depends on the
                // _Blend value.
                renderer.sharedMaterial.SetTexture("_MainTex", renderer.sharedMaterial.GetTexture("_Texture2"));
            }
        }

    }

    private void OnTimeChanged(WeatherTypes weather)
    {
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
