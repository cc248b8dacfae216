/*
 * Runs a vehicle HUD built from TextMesh labels and meter objects with `_Cutoff` and `_Color`
 * material properties. Every frame it reads the state of the target's VehicleParent. Start caches
 * the TextMesh components, swaps in the combo meter meshes for boost types 1 and 3, gives the
 * boost meters their own material copies, and picks metric or imperial factors. Update decides
 * whether a drift or a jump is under way, eases meter fill and colors, and places meters and
 * challenge-mode readouts in viewport space. It then writes each label and copies the text to its
 * four optional shadow labels, which are offset right, down, left and up.
 */
using UnityEngine;

public class HUDScript : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Cached from target in Start. Update reads it with no null check, so the target must be
    /// assigned and must carry a VehicleParent.
    /// </summary>
    VehicleParent targetScript;
    public Camera cam;
    public Transform meters;
    public Transform boostMeter;
    public Transform tempBoostMeter;
    public Transform rpmMeter;
    public Transform meterShade, meterBack;
    public Transform speedometer, speedometerShadow;
    public Transform stuntScore, stuntScoreShadow0, stuntScoreShadow1, stuntScoreShadow2, stuntScoreShadow3;
    public Transform stuntScoreSmall, stuntScoreShadowSmall0, stuntScoreShadowSmall1, stuntScoreShadowSmall2, stuntScoreShadowSmall3;
    public Transform totalScore, totalScoreShadow0, totalScoreShadow1, totalScoreShadow2, totalScoreShadow3;
    public Transform tempScore, tempScoreShadow0, tempScoreShadow1, tempScoreShadow2, tempScoreShadow3;
    public Transform gear, gearShadow;
    public Transform chainNumber, chainNumberShadow;
    /// <summary>
    /// Replacement meshes, assigned to meters and meterBack in Start only when the boost type is 1
    /// or 3.
    /// </summary>
    public Mesh comboostMeter, comboostMeterBack;
    public GameObject comboostMeterShade, comboostText;
    public Transform fuel, fuelShadow0, fuelShadow1, fuelShadow2, fuelShadow3;
    public Transform health, healthShadow0, healthShadow1, healthShadow2, healthShadow3;
    public Transform timer, timerShadow0, timerShadow1, timerShadow2, timerShadow3;

    TextMesh speedometerText;
    TextMesh speedometerShadowText;
    TextMesh gearText;
    TextMesh gearShadowText;
    TextMesh chainNumberText;
    TextMesh chainNumberShadowText;
    TextMesh stuntScoreText;
    TextMesh stuntScoreShadow0Text, stuntScoreShadow1Text, stuntScoreShadow2Text, stuntScoreShadow3Text;
    TextMesh stuntScoreSmallText;
    TextMesh stuntScoreSmallShadow0Text, stuntScoreSmallShadow1Text, stuntScoreSmallShadow2Text, stuntScoreSmallShadow3Text;
    TextMesh tempScoreText, tempScoreShadow0Text, tempScoreShadow1Text, tempScoreShadow2Text, tempScoreShadow3Text;
    TextMesh totalScoreText, totalScoreShadow0Text, totalScoreShadow1Text, totalScoreShadow2Text, totalScoreShadow3Text;
    TextMesh fuelText, fuelShadow0Text, fuelShadow1Text, fuelShadow2Text, fuelShadow3Text;
    TextMesh healthText, healthShadow0Text, healthShadow1Text, healthShadow2Text, healthShadow3Text;
    TextMesh timerText, timerShadow0Text, timerShadow1Text, timerShadow2Text, timerShadow3Text;

    public Light guiLight;

    /// <summary>
    /// Sine of Time.time * 15, in the range -1 to 1. Its absolute value, from 0 to 1, drives the
    /// pulsing boost colors and the blue channel of the rpm color.
    /// </summary>
    float timeSin;
    /// <summary>
    /// The boost material color after Start applied the boostColors entry. Every boost and temp
    /// boost color target is an offset from it.
    /// </summary>
    Color initialBoostColor;
    Material boostMat;
    Material tempBoostMat;
    /// <summary>
    /// Indexed by targetScript.boostType, so the array needs an entry for every boost type a
    /// vehicle can have.
    /// </summary>
    public Color[] boostColors;

    /// <summary>
    /// Holds "Drift: ", "Jump: " or empty, and is used as the prefix of the stunt label and to tell
    /// drift readouts from jump readouts.
    /// </summary>
    string stuntIndicate;
    /// <summary>
    /// Stunt label text saved on the first frame of a new stunt, then shown on the small label
    /// while stuntTimer is above zero.
    /// </summary>
    string stuntTextPrev;
    bool stunting;
    bool wasStunting;
    /// <summary>
    /// Reset to 100 on every stunting frame and lowered by 0.02 * ControlScript.delta on each
    /// processed frame. With a delta of 1 it reaches 0 after 5000 processed frames.
    /// </summary>
    float stuntTimer;
    /// <summary>
    /// Viewport y offset subtracted from the stunt label position in challenge mode. It eases
    /// toward 0.5 once the timer runs out, and the text is cleared once it passes 0.25.
    /// </summary>
    float stuntPos;

    /// <summary>
    /// Multiplier applied to distances: 1 for metres, 1.094 for yards per metre.
    /// </summary>
    float distUnit;
    string distUnit2;
    /// <summary>
    /// Speed factor that is about 3.6 in metric mode and 2.237 otherwise, the usual m/s to km/h and
    /// m/s to mph ratios.
    /// </summary>
    float speedUnit;

    /// <summary>
    /// Either 0 or -1. It scales a 0.05 per-channel darkening of the idle boost meter color.
    /// </summary>
    float boostTypeConstant;

    /// <summary>
    /// Toggles at graphicsLevel 0 so that Update's body runs only on alternate frames.
    /// </summary>
    bool frameSkip;

    public void Start()
    {
        // The main labels are fetched without checks, so every main label Transform must be
        // assigned. Shadow labels are optional, and their TextMesh fields stay null when they are
        // missing.
        speedometerText = speedometer.GetComponent<TextMesh>();
        if (speedometerShadow)
        {
            speedometerShadowText = speedometerShadow.GetComponent<TextMesh>();
        }

        gearText = gear.GetComponent<TextMesh>();
        if (gearShadow)
        {
            gearShadowText = gearShadow.GetComponent<TextMesh>();
        }


        chainNumberText = chainNumber.GetComponent<TextMesh>();
        if (chainNumberShadow)
        {
            chainNumberShadowText = chainNumberShadow.GetComponent<TextMesh>();
        }

        stuntScoreText = stuntScore.GetComponent<TextMesh>();
        if (stuntScoreShadow0)
        {
            stuntScoreShadow0Text = stuntScoreShadow0.GetComponent<TextMesh>();
        }
        if (stuntScoreShadow1)
        {
            stuntScoreShadow1Text = stuntScoreShadow1.GetComponent<TextMesh>();
        }
        if (stuntScoreShadow2)
        {
            stuntScoreShadow2Text = stuntScoreShadow2.GetComponent<TextMesh>();
        }
        if (stuntScoreShadow3)
        {
            stuntScoreShadow3Text = stuntScoreShadow3.GetComponent<TextMesh>();
        }

        stuntScoreSmallText = stuntScoreSmall.GetComponent<TextMesh>();
        if (stuntScoreShadowSmall0)
        {
            stuntScoreSmallShadow0Text = stuntScoreShadowSmall0.GetComponent<TextMesh>();
        }
        if (stuntScoreShadowSmall1)
        {
            stuntScoreSmallShadow1Text = stuntScoreShadowSmall1.GetComponent<TextMesh>();
        }
        if (stuntScoreShadowSmall2)
        {
            stuntScoreSmallShadow2Text = stuntScoreShadowSmall2.GetComponent<TextMesh>();
        }
        if (stuntScoreShadowSmall3)
        {
            stuntScoreSmallShadow3Text = stuntScoreShadowSmall3.GetComponent<TextMesh>();
        }

        tempScoreText = tempScore.GetComponent<TextMesh>();
        if (tempScoreShadow0)
        {
            tempScoreShadow0Text = tempScoreShadow0.GetComponent<TextMesh>();
        }
        if (tempScoreShadow1)
        {
            tempScoreShadow1Text = tempScoreShadow1.GetComponent<TextMesh>();
        }
        if (tempScoreShadow2)
        {
            tempScoreShadow2Text = tempScoreShadow2.GetComponent<TextMesh>();
        }
        if (tempScoreShadow3)
        {
            tempScoreShadow3Text = tempScoreShadow3.GetComponent<TextMesh>();
        }

        totalScoreText = totalScore.GetComponent<TextMesh>();
        if (totalScoreShadow0)
        {
            totalScoreShadow0Text = totalScoreShadow0.GetComponent<TextMesh>();
        }
        if (totalScoreShadow1)
        {
            totalScoreShadow1Text = totalScoreShadow1.GetComponent<TextMesh>();
        }
        if (totalScoreShadow2)
        {
            totalScoreShadow2Text = totalScoreShadow2.GetComponent<TextMesh>();
        }
        if (totalScoreShadow3)
        {
            totalScoreShadow3Text = totalScoreShadow3.GetComponent<TextMesh>();
        }

        fuelText = fuel.GetComponent<TextMesh>();
        if (fuelShadow0)
        {
            fuelShadow0Text = fuelShadow0.GetComponent<TextMesh>();
        }
        if (fuelShadow1)
        {
            fuelShadow1Text = fuelShadow1.GetComponent<TextMesh>();
        }
        if (fuelShadow2)
        {
            fuelShadow2Text = fuelShadow2.GetComponent<TextMesh>();
        }
        if (fuelShadow3)
        {
            fuelShadow3Text = fuelShadow3.GetComponent<TextMesh>();
        }

        healthText = health.GetComponent<TextMesh>();
        if (healthShadow0)
        {
            healthShadow0Text = healthShadow0.GetComponent<TextMesh>();
        }
        if (healthShadow1)
        {
            healthShadow1Text = healthShadow1.GetComponent<TextMesh>();
        }
        if (healthShadow2)
        {
            healthShadow2Text = healthShadow2.GetComponent<TextMesh>();
        }
        if (healthShadow3)
        {
            healthShadow3Text = healthShadow3.GetComponent<TextMesh>();
        }

        timerText = timer.GetComponent<TextMesh>();
        if (timerShadow0)
        {
            timerShadow0Text = timerShadow0.GetComponent<TextMesh>();
        }
        if (timerShadow1)
        {
            timerShadow1Text = timerShadow1.GetComponent<TextMesh>();
        }
        if (timerShadow2)
        {
            timerShadow2Text = timerShadow2.GetComponent<TextMesh>();
        }
        if (timerShadow3)
        {
            timerShadow3Text = timerShadow3.GetComponent<TextMesh>();
        }

        // Without a target, targetScript stays null and the default meter meshes and color remain.
        // Update still needs targetScript, so a target is required.
        if (target)
        {
            targetScript = target.GetComponent<VehicleParent>();
            // Boost types 1 and 3 use the combo layout: swapped meter meshes plus the shade and
            // text objects turned on.
            if (targetScript.boostType == 1 || targetScript.boostType == 3)
            {
                meters.GetComponent<MeshFilter>().mesh = comboostMeter;
                meterBack.GetComponent<MeshFilter>().mesh = comboostMeterBack;
                comboostMeterShade.SetActive(true);
                comboostText.SetActive(true);
            }
        }

        // The boost meter gets its own Material copy, so color and cutoff writes affect only this
        // meter.
        boostMat = new Material(boostMeter.renderer.material);
        boostMeter.renderer.material = boostMat;

        if (targetScript)
        {
            boostMat.SetColor("_Color", boostColors[targetScript.boostType]);
        }

        // Read after the boostColors entry is applied, so the base color reflects the vehicle's
        // boost type.
        initialBoostColor = boostMat.GetColor("_Color");
        // The temp meter copies the boost meter's already recolored material. For other boost
        // types it is hidden, and Update drives it only for types 1 and 3, which keeps the two
        // checks in step.
        if (targetScript && (targetScript.boostType == 1 || targetScript.boostType == 3))
        {
            tempBoostMat = new Material(boostMeter.renderer.material);
            tempBoostMeter.renderer.material = tempBoostMat;
        }
        else
        {
            tempBoostMeter.gameObject.SetActive(false);
        }

        // Units are chosen once here, so a later change to ControlScript.metricUnits only takes
        // effect when Start runs again.
        distUnit = (ControlScript.metricUnits ? 1f : 1.094f);
        distUnit2 = (ControlScript.metricUnits ? " m" : " yds");
        speedUnit = (ControlScript.metricUnits ? 3.599f : 2.237f);
    }

    void Update()
    {
        // At graphicsLevel 0 the flag goes false→true (skip), then true→false (run), so the body
        // runs every other frame. At any other level it stays false and every frame runs.
        if (!frameSkip && ControlScript.graphicsLevel == 0)
        {
            frameSkip = true;
        }
        else
        {
            frameSkip = false;
        }
		
		
		if (!frameSkip)
        {
            // Shadow offset scale from screen width. A width of 1920 gives 1 and 960 gives 2;
            // wider screens clamp to 1 and narrower than 960 clamp to 2.
            float sR = Mathf.Clamp(1920f / Screen.width, 1f, 2f);

            stuntTimer = Mathf.Max(0f, stuntTimer - 0.02f * ControlScript.delta);
            // Keeps the previous processed frame's state, so the first frame of a stunt can be
            // detected before the label is overwritten.
            wasStunting = stunting;
            // Drifting is checked before being airborne, so a drift takes priority. Going straight
            // from a jump into a drift empties the prefix for one processed frame, and the next
            // frame sets "Drift: ". stunting ends up true either way.
            if (targetScript.drifting && Mathf.Round(targetScript.driftDist) > 0)
            {
                if (stuntIndicate == "Jump: ")
                {
                    stuntIndicate = string.Empty;
                    stunting = false;
                }
                else
                {
                    stuntIndicate = "Drift: ";
                    stunting = true;
                }
                stunting = true;
                stuntTimer = 100;
            }
            else if (!targetScript.oneGrounded && !targetScript.crashing)
            {
                if (stuntIndicate == "Drift: ")
                {
                    stuntIndicate = string.Empty;
                    stunting = false;
                }
                else
                {
                    stuntIndicate = "Jump: ";
                    stunting = true;
                }
                stuntTimer = 100;
            }
            else
            {
                stunting = false;
            }

            timeSin = Mathf.Sin(Time.time * 15);

            // For boost types 1, 2 and 4 the value is 0 when boost is full or active and -1
            // otherwise, which dims the idle meter. Other types always get 0.
            boostTypeConstant = (targetScript.boostType == 1 || targetScript.boostType == 2 || targetScript.boostType == 4) ? ((targetScript.boost == 1f || targetScript.boosting) ? 0 : -1) : 0;
            // Cutoff moves 10% of the way toward 1 - boost on each processed frame, without delta
            // scaling. Example: cutoff 1 and boost 0.5 give a target of 0.5, so the next value is
            // 0.95.
            boostMeter.renderer.material.SetFloat("_Cutoff", Mathf.Lerp(boostMeter.renderer.material.GetFloat("_Cutoff"), 1f - targetScript.boost, 0.1f));
            // Color eases by 0.02 * delta toward a pulse while boosting, where each channel is
            // raised by 0.05 to 0.10. Otherwise it eases toward the base color offset by 0.05 *
            // boostTypeConstant.
            boostMeter.renderer.material.SetColor("_Color", Color.Lerp(boostMeter.renderer.material.GetColor("_Color"), (targetScript.boosting) ? new Color(initialBoostColor.r + 0.05f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.g + 0.05f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.b + 0.05f + 0.05f * Mathf.Abs(timeSin), 1f) : new Color(initialBoostColor.r + 0.05f * boostTypeConstant, initialBoostColor.g + 0.05f * boostTypeConstant, initialBoostColor.b + 0.05f * boostTypeConstant, 1f), 0.02f * ControlScript.delta));
            // Same boost-type test as in Start, which is the only case where the temp meter has
            // its own material and stays active.
            if (targetScript.boostType == 1 || targetScript.boostType == 3)
            {
                tempBoostMeter.renderer.material.SetFloat("_Cutoff", Mathf.Lerp(tempBoostMeter.renderer.material.GetFloat("_Cutoff"), 1f - targetScript.tempBoost, 0.1f));
                // A full temp boost pulses between base -0.15 and base -0.10 per channel; anything
                // else settles at base -0.2.
                tempBoostMeter.renderer.material.SetColor("_Color", Color.Lerp(tempBoostMeter.renderer.material.GetColor("_Color"), (targetScript.tempBoost == 1) ? new Color(initialBoostColor.r - 0.15f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.g - 0.15f + 0.05f * Mathf.Abs(timeSin), initialBoostColor.b - 0.15f + 0.05f * Mathf.Abs(timeSin), 1f) : new Color(initialBoostColor.r - 0.2f, initialBoostColor.g - 0.2f, initialBoostColor.b - 0.2f, 1f), 0.02f * ControlScript.delta));
            }

            // The meter background is brighter and bluer while boosting, and alpha stays at 0.7 in
            // both cases.
            meterBack.renderer.material.SetColor("_Color", Color.Lerp(meterBack.renderer.material.GetColor("_Color"), (targetScript.boosting) ? new Color(0.5f, 0.52f, 0.6f, 0.7f) : new Color(0.4f, 0.42f, 0.5f, 0.7f), 0.02f * ControlScript.delta));

            // The engine pitch is normalized between min and max pitch, both scaled by timeScale.
            // A timeScale of 0 is skipped, which would otherwise make the denominator zero.
            // Example: min 0.5, max 2, timeScale 1, pitch 1.25 gives rpm 0.5, cutoff 0.5 and color
            // (0.6, 0.8, 0.1 + 0.05 * timeSin).
            if (targetScript.hasEngine && Time.timeScale > 0f)
            {
                float rpm = (targetScript.engine.pitch - targetScript.minPitch * Time.timeScale) / (targetScript.maxPitch * Time.timeScale - targetScript.minPitch * Time.timeScale);
                rpmMeter.renderer.material.SetFloat("_Cutoff", 1f - rpm);
                rpmMeter.renderer.material.SetColor("_Color", new Color(rpm * 1.2f, Mathf.Max(1.2f - rpm, 0.2f) + 0.1f, 0.1f + timeSin * 0.1f * rpm, 1f));
            }

            // All meter parts share viewport point (0.02, 0.2) near the lower left. The differing
            // z depths (2, 2.001, 2.002, 3) set which layer lies in front.
            meters.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.2f, 2));
            boostMeter.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.2f, 2.001f));
            tempBoostMeter.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.2f, 2.002f));
            meterShade.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.2f, 2));
            meterBack.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.2f, 3));
            rpmMeter.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.2f, 2.001f));

            // Only challenge mode repositions these readouts; otherwise they stay where the scene
            // placed them.
            if (ControlScript.challengeMode)
            {
                stuntScore.position = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.04f - stuntPos, 1));
                totalScore.position = cam.ViewportToWorldPoint(new Vector3(0.97f, 0.95f, 1));
                fuel.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.82f, 2));
                health.position = cam.ViewportToWorldPoint(new Vector3(0.02f, 0.75f, 2));
                timer.position = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.95f, 2));
            }

            // On the ground, the larger of absolute forward and sideways speed is used, so a
            // sideways slide still reads as speed. In the air, the full velocity magnitude is
            // used.
            float trueSpeed = ((targetScript.oneGrounded) ? Mathf.Max(Mathf.Abs(targetScript.forwardSpeed), Mathf.Abs(targetScript.sideSpeed)) : targetScript.velMag);

            // Capped at 9999. Example in metric mode: 27.78 * 3.599 rounds to 100.
            speedometerText.text = Mathf.Min(9999, Mathf.Round(trueSpeed * speedUnit)).ToString();
            if (speedometerShadow)
            {
                speedometerShadowText.text = speedometerText.text;
            }
            // Positive gears print their number, 0 prints "N" and negative values print "R".
            gearText.text = targetScript.gear > 0 ? targetScript.gear.ToString() : (targetScript.gear == 0 ? "N" : "R");
            if (gearShadow)
            {
                gearShadowText.text = gearText.text;
            }
            chainNumberText.text = "x" + targetScript.boostChain;
            if (chainNumberShadow)
            {
                chainNumberShadowText.text = chainNumberText.text;
            }

            if (stunting)
            {
                // On the first stunting frame the old label text is saved before it is replaced,
                // so the small label can show the previous stunt.
                if (!wasStunting)
                {
                    stuntTextPrev = stuntScoreText.text;
                }
                // Drifts show driftDist and jumps show the larger of air distance and height, each
                // rounded after unit conversion. "n0" adds group separators by the current
                // culture, so 1234.4 m reads as "Drift: 1,234 m".
                stuntScoreText.text = stuntIndicate + ((stuntIndicate == "Drift: ") ? Mathf.Round(targetScript.driftDist * distUnit).ToString("n0") + distUnit2 : Mathf.Round(Mathf.Max(targetScript.airDistance, targetScript.airHeight) * distUnit).ToString("n0") + distUnit2);
            }
            else if (targetScript.crashing && stuntIndicate == "Jump: ")
            {
                stuntScoreText.text = "Crashed";
            }
            // Shadow text is copied only when all four shadows exist; the same all-or-none check
            // guards every shadow group below.
            if (stuntScoreShadow0 && stuntScoreShadow1 && stuntScoreShadow2 && stuntScoreShadow3)
            {
                stuntScoreShadow0Text.text = stuntScoreText.text;
                stuntScoreShadow1Text.text = stuntScoreText.text;
                stuntScoreShadow2Text.text = stuntScoreText.text;
                stuntScoreShadow3Text.text = stuntScoreText.text;
            }
            // Once the timer expires, the label eases toward 0.5 offscreen, and past 0.25 both the
            // current and saved texts are cleared. The small label is not rewritten in this
            // branch.
            if (stuntTimer == 0)
            {
                stuntPos = Mathf.Lerp(stuntPos, 0.5f, 0.002f * ControlScript.delta);
                if (stuntPos > 0.25f)
                {
                    stuntScoreText.text = string.Empty;
                    stuntTextPrev = string.Empty;
                }
            }
            else
            {
                // While the timer runs, the label slides back toward offset 0, and the small label
                // repeats the saved previous text.
                stuntPos = Mathf.Lerp(stuntPos, 0f, 0.01f * ControlScript.delta);
                stuntScoreSmallText.text = stuntTextPrev;
                if (stuntScoreShadowSmall0 && stuntScoreShadowSmall1 && stuntScoreShadowSmall2 && stuntScoreShadowSmall3)
                {
                    stuntScoreSmallShadow0Text.text = stuntTextPrev;
                    stuntScoreSmallShadow1Text.text = stuntTextPrev;
                    stuntScoreSmallShadow2Text.text = stuntTextPrev;
                    stuntScoreSmallShadow3Text.text = stuntTextPrev;
                }
            }
            if (stuntScoreShadow0 && stuntScoreShadow1 && stuntScoreShadow2 && stuntScoreShadow3)
            {
                // Shadows sit 0.012 * sR to the right, below, left and above, and are rewritten
                // every frame so that a change in screen width is picked up.
                stuntScoreShadow0.localPosition = new Vector3(0.012f * sR, stuntScoreShadow0.localPosition.y, stuntScoreShadow0.localPosition.z);
                stuntScoreShadow1.localPosition = new Vector3(stuntScoreShadow1.localPosition.x, -0.012f * sR, stuntScoreShadow1.localPosition.z);
                stuntScoreShadow2.localPosition = new Vector3(-0.012f * sR, stuntScoreShadow2.localPosition.y, stuntScoreShadow2.localPosition.z);
                stuntScoreShadow3.localPosition = new Vector3(stuntScoreShadow3.localPosition.x, 0.012f * sR, stuntScoreShadow3.localPosition.z);
            }
            if (stuntScoreShadowSmall0 && stuntScoreShadowSmall1 && stuntScoreShadowSmall2 && stuntScoreShadowSmall3)
            {
                stuntScoreShadowSmall0.localPosition = new Vector3(0.012f * sR, stuntScoreShadowSmall0.localPosition.y, stuntScoreShadowSmall0.localPosition.z);
                stuntScoreShadowSmall1.localPosition = new Vector3(stuntScoreShadowSmall1.localPosition.x, -0.012f * sR, stuntScoreShadowSmall1.localPosition.z);
                stuntScoreShadowSmall2.localPosition = new Vector3(-0.012f * sR, stuntScoreShadowSmall2.localPosition.y, stuntScoreShadowSmall2.localPosition.z);
                stuntScoreShadowSmall3.localPosition = new Vector3(stuntScoreShadowSmall3.localPosition.x, 0.012f * sR, stuntScoreShadowSmall3.localPosition.z);
            }

            // Both scores are formatted with group separators, as in "Score: 12,345".
            totalScoreText.text = "Score: " + targetScript.score.ToString("n0");
            // The chain multiplier is appended only for boost types 1 and 3 with a chain above
            // zero. Example: "Stunt: 1,500 x 3".
            tempScoreText.text = "Stunt: " + targetScript.tempScore.ToString("n0") + (((targetScript.boostType == 1 || targetScript.boostType == 3) && targetScript.boostChain > 0) ? (" x " + targetScript.boostChain.ToString("n0")) : string.Empty);
            if (totalScoreShadow0 && totalScoreShadow1 && totalScoreShadow2 && totalScoreShadow3)
            {
                totalScoreShadow0Text.text = totalScoreText.text;
                totalScoreShadow1Text.text = totalScoreText.text;
                totalScoreShadow2Text.text = totalScoreText.text;
                totalScoreShadow3Text.text = totalScoreText.text;
                totalScoreShadow0.localPosition = new Vector3(0.012f * sR, totalScoreShadow0.localPosition.y, totalScoreShadow0.localPosition.z);
                totalScoreShadow1.localPosition = new Vector3(totalScoreShadow1.localPosition.x, -0.012f * sR, totalScoreShadow1.localPosition.z);
                totalScoreShadow2.localPosition = new Vector3(-0.012f * sR, totalScoreShadow2.localPosition.y, totalScoreShadow2.localPosition.z);
                totalScoreShadow3.localPosition = new Vector3(totalScoreShadow3.localPosition.x, 0.012f * sR, totalScoreShadow3.localPosition.z);
            }
            if (tempScoreShadow0 && tempScoreShadow1 && tempScoreShadow2 && tempScoreShadow3)
            {
                tempScoreShadow0Text.text = tempScoreText.text;
                tempScoreShadow1Text.text = tempScoreText.text;
                tempScoreShadow2Text.text = tempScoreText.text;
                tempScoreShadow3Text.text = tempScoreText.text;
                tempScoreShadow0.localPosition = new Vector3(0.012f * sR, tempScoreShadow0.localPosition.y, tempScoreShadow0.localPosition.z);
                tempScoreShadow1.localPosition = new Vector3(tempScoreShadow1.localPosition.x, -0.012f * sR, tempScoreShadow1.localPosition.z);
                tempScoreShadow2.localPosition = new Vector3(-0.012f * sR, tempScoreShadow2.localPosition.y, tempScoreShadow2.localPosition.z);
                tempScoreShadow3.localPosition = new Vector3(tempScoreShadow3.localPosition.x, 0.012f * sR, tempScoreShadow3.localPosition.z);
            }

            // Fuel is multiplied by 100 and shown with one decimal, so 0.456 reads "Fuel: 45.6".
            fuelText.text = "Fuel: " + (targetScript.fuel * 100f).ToString("f1");
            if (fuelShadow0 && fuelShadow1 && fuelShadow2 && fuelShadow3)
            {
                fuelShadow0Text.text = fuelText.text;
                fuelShadow1Text.text = fuelText.text;
                fuelShadow2Text.text = fuelText.text;
                fuelShadow3Text.text = fuelText.text;
                fuelShadow0.localPosition = new Vector3(0.012f * sR, fuelShadow0.localPosition.y, fuelShadow0.localPosition.z);
                fuelShadow1.localPosition = new Vector3(fuelShadow1.localPosition.x, -0.012f * sR, fuelShadow1.localPosition.z);
                fuelShadow2.localPosition = new Vector3(-0.012f * sR, fuelShadow2.localPosition.y, fuelShadow2.localPosition.z);
                fuelShadow3.localPosition = new Vector3(fuelShadow3.localPosition.x, 0.012f * sR, fuelShadow3.localPosition.z);
            }

            // Health is shown as (1 - damage) * 100, so a damage of 0.25 reads "Health: 75.0".
            healthText.text = "Health: " + ((1f - targetScript.damage) * 100f).ToString("f1");
            if (healthShadow0 && healthShadow1 && healthShadow2 && healthShadow3)
            {
                healthShadow0Text.text = healthText.text;
                healthShadow1Text.text = healthText.text;
                healthShadow2Text.text = healthText.text;
                healthShadow3Text.text = healthText.text;

                healthShadow0.localPosition = new Vector3(0.012f * sR, healthShadow0.localPosition.y, healthShadow0.localPosition.z);
                healthShadow1.localPosition = new Vector3(healthShadow1.localPosition.x, -0.012f * sR, healthShadow1.localPosition.z);
                healthShadow2.localPosition = new Vector3(-0.012f * sR, healthShadow2.localPosition.y, healthShadow2.localPosition.z);
                healthShadow3.localPosition = new Vector3(healthShadow3.localPosition.x, 0.012f * sR, healthShadow3.localPosition.z);
            }

            // The time reads minutes:seconds.hundredths, and minutes wrap at 60. Example: 125.678
            // s gives 2, "05" and "67", shown as "Survival Time: 2:05.67".
            timerText.text = "Survival Time: " + Mathf.Floor((targetScript.survivalTime / 60) % 60).ToString() + ":" + Mathf.Floor(targetScript.survivalTime % 60).ToString("00") + "." + Mathf.Floor(targetScript.survivalTime * 100f % 100).ToString("00");

            if (timerShadow0 && timerShadow1 && timerShadow2 && timerShadow3)
            {
                timerShadow0Text.text = timerText.text;
                timerShadow1Text.text = timerText.text;
                timerShadow2Text.text = timerText.text;
                timerShadow3Text.text = timerText.text;
                timerShadow0.localPosition = new Vector3(0.012f * sR, timerShadow0.localPosition.y, timerShadow0.localPosition.z);
                timerShadow1.localPosition = new Vector3(timerShadow1.localPosition.x, -0.012f * sR, timerShadow1.localPosition.z);
                timerShadow2.localPosition = new Vector3(-0.012f * sR, timerShadow2.localPosition.y, timerShadow2.localPosition.z);
                timerShadow3.localPosition = new Vector3(timerShadow3.localPosition.x, 0.012f * sR, timerShadow3.localPosition.z);
            }
        }
    }
}
