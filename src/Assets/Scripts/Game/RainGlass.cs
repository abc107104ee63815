/*
 * Drives the windscreen overlay for rain and dust. Weather and wiper calls set flags, and the spit
 * key marks fluid as present for fluidDisappearDelay seconds. FixedUpdate turns those flags into
 * two alphas: currMainAlpha for the whole glass image and currWipePartAlpha for the wiped area.
 * Both alphas start at 0 and move by a fixed step on each physics tick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UI;

public class RainGlass : MonoBehaviour
{
    [SerializeField] private Settings settings;
    [SerializeField] private TipsController tipsController;
    [SerializeField] private Animator waterSplashLeft;
    [SerializeField] private Animator waterSplashRight;
    [SerializeField] private Image glassImage;
    [SerializeField] private Image wipingGlassPart;
    [SerializeField] private Sprite dustGlass;
    [SerializeField] private Sprite wetGlass;
    [SerializeField] private Sprite wipingDust;
    [SerializeField] private Sprite wipingWater;

    [SerializeField] private float dAlpha = 0.001f;
    [SerializeField] private float dAlphaWipers = 0.01f;
    [SerializeField] private float fluidDisappearDelay = 5;
    [SerializeField] private float alphaMin = 0.2f;

    private bool isFluidOnGlass;
    private bool isWipersWorking;
    private bool isRain;
    private bool isDust;
    private float currMainAlpha;
    private float currWipePartAlpha;

    private bool IsDustRemaning;

    // Update is called once per frame
    void Update()
    {
        // The flag blocks another spit until fluidDisappear clears it, so holding the key splashes
        // only once per delay.
        if (Input.GetKey(settings.spitFluid) && !isFluidOnGlass)
        {
            waterSplashLeft.Play("Spit");
            waterSplashRight.Play("Spit");
            isFluidOnGlass = true;
            StartCoroutine(fluidDisappear());
        }
    }

    private void FixedUpdate()
    {
        // Rain is checked first, so it wins when dust is also set. Wipers alone clear rain, but
        // dust needs both wipers and fluid.
        if (isRain)
        {
            increaceMainAlpha(dAlpha);
            if (isWipersWorking) reduceWipingAlpha(dAlphaWipers);
            else increaceWipingAlpha(dAlpha);
        }
        else if (isDust)
        {
            increaceMainAlpha(dAlpha);
            if (isWipersWorking && isFluidOnGlass) reduceWipingAlpha(dAlphaWipers);
            else increaceWipingAlpha(dAlpha);
        }
        else
        {
            // After dust stops, the glass stays dirty until it is wiped with fluid. After rain,
            // which clears IsDustRemaning, both layers fade by themselves at dAlpha.
            if(IsDustRemaning)
            {
                if(isWipersWorking && isFluidOnGlass)
                {
                    reduceWipingAlpha(dAlphaWipers);
                    reduceMainAlpha(dAlphaWipers);
                }
            }
            else
            {
                reduceWipingAlpha(dAlpha);
                reduceMainAlpha(dAlpha);
            }            
        }
        wipingGlassPart.color = new Color(wipingGlassPart.color.r, wipingGlassPart.color.g, wipingGlassPart.color.b, currWipePartAlpha);
        glassImage.color = new Color(glassImage.color.r, glassImage.color.g, glassImage.color.b, currMainAlpha);
    }

    private void reduceWipingAlpha(float dA)
    {
        // The bound is tested before the step, so the alpha can finish up to one step below
        // alphaMin. The increase methods can likewise pass 1 by one step.
        if (currWipePartAlpha > alphaMin) currWipePartAlpha -= dA;
    }

    private void increaceWipingAlpha(float dA)
    {
        if (currWipePartAlpha < 1) currWipePartAlpha += dA;
    }

    private void reduceMainAlpha(float dA)
    {
        if (currMainAlpha > alphaMin) currMainAlpha -= dA;
    }

    private void increaceMainAlpha(float dA)
    {
        if (currMainAlpha < 1) currMainAlpha += dA;
    }

    public void onRainBegan()
    {
        glassImage.sprite = wetGlass;
        wipingGlassPart.sprite = wipingWater;
        isRain = true;
        // Clearing this lets the glass clear by itself once rain stops.
        IsDustRemaning = false;
    }

    public void onRainStopped()
    {
        isRain = false;
    }

    public void onDustBegan()
    {
        glassImage.sprite = dustGlass;
        wipingGlassPart.sprite = wipingDust;
        isDust = true;
        // This is set here and cleared only by onRainBegan.
        IsDustRemaning = true;
    }

    public void onDustStopped()
    {
        isDust = false;
    }

    public void wipeGlass()
    {
        // Sound goes through the UISystem singleton, which must exist before wiping starts.
        UISystem.Instance.soundsController.PlayWipersSound();
        isWipersWorking = true;
    }

    public void stopWiping()
    {
        UISystem.Instance.soundsController.StopWipersSound();
        isWipersWorking = false;
    }

    private IEnumerator fluidDisappear()
    {
        yield return new WaitForSeconds(fluidDisappearDelay);
        waterSplashLeft.Play("Hidden");
        waterSplashRight.Play("Hidden");
        isFluidOnGlass = false;
    }
}
