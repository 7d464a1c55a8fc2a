/*
 * Flashes an additive colour on a set of materials to show a hit. StartImpact picks one of two
 * modes. The first is a single flash that falls off quadratically over 0.15 s and then resets the
 * colour to black. The second is a pulse in a fixed warm tint at one cycle per second, which can
 * count down loops and then fade out over 0.5 s. Initialize must supply the materials before an
 * impact starts, since Update writes to every one of them.
 */
using UnityEngine;

public class HitFX : MonoBehaviour
{
    // Variables used for most cases: simple fade out after impact
    private float impactLength = 0.15f;

    // Variables used for looping impact effects, such as poison
    private const float LOOPS_PER_SECOND = 1f;
    private const float LOOP_TIME = 1f;
    private const float LOOP_OUT_TIME = 0.5f;

    // General Variables
    private float timeCounter = 0;
    private float impactIntensity = 0;

    // Shared Variables
    private Material[] materials;
    private Color impactColor;

    // State machine
    private bool updating = false;
    private bool looping = false;
    private bool loopingOut = false;
    private int loopCount;
    private float loopTimeCounter;

    public void Initialize(Material[] materials)
    {
        this.materials = materials;
    }

    public void StartImpact(float intensity, Color impactColor, bool loop = false, int loopCount = -1)
    {
        this.impactIntensity = 1f;
        timeCounter = 0f;
        loopTimeCounter = 0.0f;
        // Looping impacts ignore the colour passed in and always use the fixed warm tint.
        this.impactColor = loop ? new Color(1f, 0.8f, 0.4f, 1f) : impactColor;

        updating = !loop;
        looping = loop;
        loopingOut = false;

        this.loopCount = loopCount;
    }

    // Update is called once per frame
    public void Update()
    {
        if (updating)
        {
            // t runs from 0 to 1 over impactLength; at 0.075 s, t is 0.5 and the brightness below
            // is 1 - 0.25 = 0.75.
            float t = Mathf.Clamp01(timeCounter / impactLength);

            // Brightness of impact is a factor of impact intensity and a quadratic falloff over time
            float brightness = impactIntensity * (1.0f - t * t);
                        
            // While the effect is within it's fade out time
            if (timeCounter <= impactLength)
            {
                foreach (Material m in materials)
                {
                    m.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.ADDITIVE_COLOR, impactColor * brightness);
                }

                this.timeCounter += Time.deltaTime;
            }
            else // Fade out finished, no impact
            {
                foreach (Material m in materials)
                {
                    m.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.ADDITIVE_COLOR, Color.black);
                }

                // After black is written, the flash stays idle until the next StartImpact.
                this.updating = false;
                timeCounter = 0;
            }
        }
        else if (looping) // Looping variables
        {
            this.timeCounter += Time.deltaTime;
            foreach (Material m in materials)
            {
                // The multiplier swings between 0.35 and 0.85 once per second.
                m.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.ADDITIVE_COLOR, impactColor * (Mathf.Sin(this.timeCounter * 2 * Mathf.PI * LOOPS_PER_SECOND) * 0.25f + 0.6f));
            }

            // A loopCount of zero or less, such as the default -1, keeps pulsing until another
            // StartImpact call.
            if (this.loopCount > 0) {
                this.loopTimeCounter += Time.deltaTime;                
                if (this.loopTimeCounter > LOOP_TIME) {
                    // Subtracting one second keeps any overshoot so counting stays in step with
                    // time; a loopCount of 3 gives about three seconds of pulsing.
                    this.loopTimeCounter -= 1.0f;
                    this.loopCount -= 1;
                    if (this.loopCount == 0) {
                        this.looping = false;
                        this.loopingOut = true;
                        loopTimeCounter = 0f;
                    }
                }
            }
        }
        else if(loopingOut)
        {
            loopTimeCounter += Time.deltaTime;
            foreach (Material m in materials)
            {
                // Fades from the pulse's mean of 0.6 to 0 over 0.5 s. Lerp clamps, so the final
                // frame writes black.
                m.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.ADDITIVE_COLOR, impactColor * Mathf.Lerp(0.6f, 0.0f, loopTimeCounter / LOOP_OUT_TIME));
            }
            if(loopTimeCounter > LOOP_OUT_TIME)
            {
                loopingOut = false;
            }
        }
    }
}
