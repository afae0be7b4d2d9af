/*
 * Draws the player's heads-up display. Gameplay code pushes values in through the public setters,
 * which write them straight to UI text, fill images, bars and toggled objects. Update handles what
 * changes every frame. Damage flashes pass between OnDamaged, which sets a side's timer to 1 and
 * shows its image, and UpdateCurve, which counts that timer down and fades the image by a curve.
 * Awake finds the child camera that GetCamera returns and the crosshair uses, so both depend on
 * Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    [SerializeField]
    private Text m_powerChange;
    [SerializeField]
    private Image m_powerFill;
    [SerializeField]
    private RectTransform m_powerBar;
    [SerializeField]
    private float m_powerBarMinWidth = 10.0f;
    [SerializeField]
    private float m_powerBarMaxWidth = 50.0f;

    [SerializeField]
    private Text m_speed;

    [SerializeField]
    private Image m_throttleFill;

    [SerializeField]
    private Image m_healthFill;

    [SerializeField]
    private GameObject m_minimap;

    [SerializeField]
    private GameObject m_directionIndicator;
    [SerializeField]
    private Transform m_directionIndicatorLine;

    [SerializeField]
    private GameObject m_helpOff;
    [SerializeField]
    private GameObject m_helpOn;

    [SerializeField]
    private Text m_missileStatusText;
    [SerializeField]
    private Image m_missileRechargeFill;

    [SerializeField]
    private Text m_machineGunRPM;

    [SerializeField]
    private SystemModuleViewController[] m_systemViews;

    [SerializeField]
    private Transform m_console;
    [SerializeField]
    private GameObject m_consoleEntryPrefab;

    [SerializeField]
    private Text m_wave;
    [SerializeField]
    private Text m_enemiesRemaining;

    [SerializeField]
    private Image m_damageIndicatorLeft;
    [SerializeField]
    private Image m_damageIndicatorRight;
    [SerializeField]
    private Image m_damageIndicatorFront;
    [SerializeField]
    private AnimationCurve m_damamageIndicatorAlphaCurve;
    [SerializeField]
    private float m_damageIndicatorTime = 0.2f;
    [SerializeField]
    private Color m_damamageIndicatorColorShield = Color.white;
    [SerializeField]
    Color m_damamageIndicatorColorHealth = Color.red;
    /// <summary>
    /// Each timer runs from 1 down to 0 over m_damageIndicatorTime seconds. At or below 0 its
    /// indicator is hidden and UpdateCurve leaves it alone.
    /// </summary>
    float m_damageTimerLeft = 0.0f;
    float m_damageTimerRight = 0.0f;
    float m_damageTimerFront = 0.0f;

    [SerializeField]
    private GameObject m_target;
    [SerializeField]
    private Image m_targetPowerFill;
    [SerializeField]
    private Text m_targetDistance;

    [SerializeField]
    private Transform m_crosshair;

    private Camera m_camera;

    private bool m_systemControlsVisible;

    public void SetPower(float powerChange, float powerPercent, float powerMaxRatio)
    {
        // Only positive changes get a sign added: 1.5 shows +1.50, -0.25 shows -0.25 and zero
        // shows 0.00.
        m_powerChange.text = powerChange > 0
            ? "+" + powerChange.ToString("F2")
            : powerChange.ToString("F2");

        m_powerFill.fillAmount = powerPercent;
        // Mathf.Lerp clamps powerMaxRatio to 0..1. With the default 10 and 50, a ratio of 0.5
        // gives a bar 30 units wide, and a ratio of 2 still gives 50.
        m_powerBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(m_powerBarMinWidth, m_powerBarMaxWidth, powerMaxRatio));
    }

    public void SetMinimap(bool visible)
    {
        m_minimap.SetActive(visible);
    }

    public Camera GetCamera()
    {
        return m_camera;
    }

    public void SetPlayer(Player player)
    {
        foreach (var view in m_systemViews)
        {
            // Binds each view to whichever system the player's power holds for that view's
            // category.
            view.SetPoweredSystem(player.GetPower().GetSystem(view.m_systemCategory));
        }
    }

    public void SetSystemControlsVisible(bool visible)
    {
        m_systemControlsVisible = visible;
    }

    // Mouse look
    [SerializeField]
    GameObject m_mouseLookArrowR1;
    [SerializeField]
    GameObject m_mouseLookArrowR2;
    [SerializeField]
    GameObject m_mouseLookArrowL1;
    [SerializeField]
    GameObject m_mouseLookArrowL2;

    public void SetMouseLookAmount(float amount)
    {
        // All four arrows are cleared first so arrows from a larger earlier amount do not stay
        // lit. For example, 0.5 lights R1 only, 0.8 lights R1 and R2, and anything from -0.1 to
        // 0.1 lights none.
        m_mouseLookArrowR1.SetActive(false);
        m_mouseLookArrowR2.SetActive(false);
        m_mouseLookArrowL1.SetActive(false);
        m_mouseLookArrowL2.SetActive(false);
        if (amount > 0.1f)
        {
            m_mouseLookArrowR1.SetActive(true);
        }
        if (amount > 0.75f)
        {
            m_mouseLookArrowR2.SetActive(true);
        }
        if (amount < -0.1f)
        {
            m_mouseLookArrowL1.SetActive(true);
        }
        if (amount < -0.75f)
        {
            m_mouseLookArrowL2.SetActive(true);
        }
    }

    public void SetHeadAngle(float angle)
    {
        m_directionIndicatorLine.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
    }

    public void SetSpeed(float speedMph, float throttlePercent)
    {
        // The cast truncates toward zero, so 42.9 shows 42. Throttle uses its magnitude, so -0.5
        // fills half the bar.
        m_speed.text = ((int)speedMph).ToString();
        m_throttleFill.fillAmount = Mathf.Abs(throttlePercent);
    }

    public void SetMissile(float recharge)
    {
        m_missileRechargeFill.fillAmount = recharge;
        // The comparison is exact: any recharge below 1.0, even 0.999, shows RELOADING.
        m_missileStatusText.text = recharge == 1.0f ? "ARMED" : "RELOADING";
    }

    public void SetMachineGun(float rpm)
    {
        m_machineGunRPM.text = rpm.ToString("F0") + "RPM";
    }

    public void SetHealth(float ratio)
    {
        m_healthFill.fillAmount = ratio;
    }

    public void SetWaveInfo(int waveIndex, int enemiesRemaining)
    {
        // waveIndex is zero-based, so index 0 shows Wave 1.
        m_wave.text = "Wave " + (waveIndex + 1);
        m_enemiesRemaining.text = "Enemies Remaining: " + enemiesRemaining;
    }

    public void DisplayConsole(string text)
    {
        var entryGameObject = Instantiate(m_consoleEntryPrefab, m_console);
        var entry = entryGameObject.GetComponent<ConsoleEntry>();
        entry.SetText(text);
    }

    public void OnDamaged(float direction, bool healthLost)
    {
        // The sign of direction picks the side: negative is left, positive is right and exactly
        // zero is front. A new hit restarts that side's timer at 1.
        if (direction < 0.0f)
        {
            m_damageTimerLeft = 1.0f;
            m_damageIndicatorLeft.gameObject.SetActive(true);
            m_damageIndicatorLeft.color = (healthLost ? m_damamageIndicatorColorHealth : m_damamageIndicatorColorShield).WithAlpha(0.0f);
        }
        else if (direction > 0.0f)
        {
            m_damageTimerRight = 1.0f;
            m_damageIndicatorRight.gameObject.SetActive(true);
            m_damageIndicatorRight.color = (healthLost ? m_damamageIndicatorColorHealth : m_damamageIndicatorColorShield).WithAlpha(0.0f);
        }
        else
        {
            m_damageTimerFront = 1.0f;
            m_damageIndicatorFront.gameObject.SetActive(true);
            m_damageIndicatorFront.color = (healthLost ? m_damamageIndicatorColorHealth : m_damamageIndicatorColorShield).WithAlpha(0.0f);
        }
    }

    public void SetTarget(bool target, float targetDistance, float targetPowerPercent)
    {
        m_target.SetActive(target);
        m_targetPowerFill.fillAmount = targetPowerPercent;
        // Distance is rounded up, so 12.1 shows 13m. Fill and distance are written even when
        // target is false and the marker is hidden.
        m_targetDistance.text = Mathf.CeilToInt(targetDistance) + "m";
    }

    void Awake()
    {
        Cursor.visible = false;
        // The cursor stays free in the editor and is confined to the game window in a build.
        Cursor.lockState = Application.isEditor ? CursorLockMode.None : CursorLockMode.Confined;

        m_camera = GetComponentInChildren<Camera>();
    }

    void Update()
    {
        UpdateCurve(ref m_damageTimerLeft, m_damageIndicatorLeft);
        UpdateCurve(ref m_damageTimerRight, m_damageIndicatorRight);
        UpdateCurve(ref m_damageTimerFront, m_damageIndicatorFront);

        m_helpOff.SetActive(!Input.GetKey(KeyCode.H));
        m_helpOn.SetActive(Input.GetKey(KeyCode.H));

        if (m_systemControlsVisible)
        {
            m_crosshair.gameObject.SetActive(false);
        }
        else
        {
            m_crosshair.gameObject.SetActive(true);
            // Only x and y follow the mouse; the crosshair keeps its own z.
            m_crosshair.transform.position = m_camera.ScreenToWorldPoint(Input.mousePosition).WithZ(m_crosshair.transform.position.z);
        }
    }

    void UpdateCurve(ref float timer, Image image)
    {
        if (timer > 0.0f)
        {
            // Dividing by m_damageIndicatorTime makes the timer take that many seconds to empty.
            // With 0.2 and a 60 fps frame it drops by about 0.083 per frame.
            timer -= Time.deltaTime / m_damageIndicatorTime;
            if (timer <= 0.0f)
            {
                image.gameObject.SetActive(false);
            }
            else
            {
                // GetComponentsInChildren includes the image itself, so it and any child images
                // take the side's current colour. Alpha comes from the curve at 1 - timer, which
                // runs from 0 to 1 across the flash.
                var images = image.GetComponentsInChildren<Image>();
                foreach (var childImage in images)
                {
                    childImage.color = image.color.WithAlpha(m_damamageIndicatorAlphaCurve.Evaluate(1.0f - timer));
                }
            }
        }
    }
}
