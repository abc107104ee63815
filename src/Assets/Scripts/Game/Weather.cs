/*
 * Runs the sky weather layer, whose texture depends on both the time of day and a weather state
 * from 0 to 3. Each OnTimeChanged sets textures for the current state from the matching
 * time-of-day array and starts changeWeather. That coroutine waits weatherChangeRate seconds, then
 * switches to a random state; forceChangeWeather makes the same switch at once. Entering or
 * leaving state 3 starts or stops rain on RainGlass, along with lightning, droplets and the rain
 * sound.
 */
using System.Collections;
using UnityEngine;
using UI;

public class Weather : MonoBehaviour
{
    private enum WeatherState
    {
        Clear,
        Cloudy,
        Rain
    }

    [SerializeField] private Game game;
    [SerializeField] private Texture[] day;
    [SerializeField] private Texture[] night;
    [SerializeField] private Texture[] morning;
    [SerializeField] private Texture[] evening;
    [SerializeField] private Renderer renderer;
    [SerializeField] private Animator weatherAnimator;
    [SerializeField] private Animator droplets;
    [SerializeField] private Animator droplets2;
    [SerializeField] private Animator wetGlass;
    [SerializeField] private GameObject lightningPrefab;
    [SerializeField] private RainGlass rainGlass;
    [SerializeField] private Animator lightningFlare;
    [SerializeField] private Transform skyPlane;
    [SerializeField] private float weatherChangeRate = 5f;

    /// <summary>
    /// This is used as the _Blend value only while isWeatherChanging is set.
    /// </summary>
    public float L;

    /// <summary>
    /// Indexes the texture arrays, so every array needs at least four entries, since states 0 to 3
    /// can be picked.
    /// </summary>
    private int currentState;
    private bool isWeatherChanging;
    private bool isLightningSpawning;
    private Texture[] currWeathers;

    public float offsetX;
    public float offsetY;

    private void Start()
    {
        game.OnTimeChanged += OnTimeChanged;
    }

    private void Update()
    {
        // The offset wraps back to 0 after passing 1, so the texture scrolls slowly and repeats.
        offsetX += 0.0001f;
        if (offsetX > 1f) offsetX = 0;
        // Reading renderer.material gives this renderer its own material copy, and sharedMaterial
        // then returns that copy. As a result, the blend below does not touch other renderers.
        renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
        renderer.material.SetTextureOffset("_Texture2", new Vector2(offsetX, offsetY));

        if (isWeatherChanging)
        {
            renderer.sharedMaterial.SetFloat("_Blend", L);
            // A weather fade swaps at 0.9, earlier than the 0.999 threshold used for time-of-day
            // fades.
            if (L > 0.9) renderer.sharedMaterial.SetTexture("_MainTex", renderer.sharedMaterial.GetTexture("_Texture2"));
        }
        else
        {
            renderer.sharedMaterial.SetFloat("_Blend", game.l);
            if (game.l > 0.999) renderer.sharedMaterial.SetTexture("_MainTex", renderer.sharedMaterial.GetTexture("_Texture2"));
        }
    }

    private void OnDisable()
    {
        game.OnTimeChanged -= OnTimeChanged;
    }

    private IEnumerator changeWeather()
    {
        yield return new WaitForSeconds(weatherChangeRate);
        isWeatherChanging = true;
        weatherAnimator.Play("ChangeWeather");
        StartCoroutine(OnWeatherChanged());
        // Random.Range with ints excludes the upper bound, so the new state is 0 to 3 and may
        // equal the current one.
        OnWeatherChange(UnityEngine.Random.Range(0, 4));
    }

    private void OnTimeChanged(WeatherTypes weather)
    {
        switch (weather)
        {
            case WeatherTypes.DAY:
                renderer.sharedMaterial.SetTexture("_MainTex", morning[currentState]);
                renderer.sharedMaterial.SetTexture("_Texture2", day[currentState]);
                currWeathers = day;
                break;
            case WeatherTypes.NIGHT:
                renderer.sharedMaterial.SetTexture("_MainTex", evening[currentState]);
                renderer.sharedMaterial.SetTexture("_Texture2", night[currentState]);
                currWeathers = night;
                break;
            case WeatherTypes.MORNING:
                renderer.sharedMaterial.SetTexture("_MainTex", night[currentState]);
                renderer.sharedMaterial.SetTexture("_Texture2", morning[currentState]);
                currWeathers = morning;
                break;
            case WeatherTypes.EVENING:
                renderer.sharedMaterial.SetTexture("_MainTex", day[currentState]);
                renderer.sharedMaterial.SetTexture("_Texture2", evening[currentState]);
                currWeathers = evening;
                break;
        }
        // Every time change starts a new countdown to a random weather switch.
        StartCoroutine(changeWeather());
    }

    private void OnWeatherChange(int state)
    {
        // Rain effects start only on the transition into state 3, so state 3 followed by state 3
        // does not start a second lightning loop.
        if (currentState != 3 && state == 3)
        {
            rainGlass.onRainBegan();
            isLightningSpawning = true;
            StartCoroutine(SpawnLighnting());
            UISystem.Instance.soundsController.PlayRainSound();
            droplets.Play("DropletsFadeOn");
            droplets2.Play("DropletsFadeOn");
        }

        if (currentState == 3 && state != 3)
        {
            rainGlass.onRainStopped();
            isLightningSpawning = false;
            UISystem.Instance.soundsController.StopRainSound();
            droplets.Play("DropletsFadeOff");
            droplets2.Play("DropletsFadeOff");
        }

        // The old texture must be read through currentState before currentState is overwritten
        // below.
        renderer.sharedMaterial.SetTexture("_MainTex", currWeathers[currentState]);
        renderer.sharedMaterial.SetTexture("_Texture2", currWeathers[state]);
        currentState = state;
    }

    private IEnumerator OnWeatherChanged()
    {
        yield return new WaitForSeconds(2.1f);
        // Update goes back to blending with game.l once this flag is cleared.
        isWeatherChanging = false;
    }

    private IEnumerator SpawnLighnting()
    {
        while (isLightningSpawning)
        {
            // Waits 5 to 10 whole seconds. The flag is checked only before each wait, so one
            // strike can still land after rain stops.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 11));
            Instantiate(lightningPrefab, new Vector3(UnityEngine.Random.Range(-5f, 5f), 8.3f, 30f), Quaternion.identity);
            lightningFlare.Play("Strike");
        }
    }
    
    public void forceChangeWeather(int state)
    {
        isWeatherChanging = true;
        weatherAnimator.Play("ChangeWeather");
        StartCoroutine(OnWeatherChanged());
        OnWeatherChange(state);
    }
}
