using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds a slider and/or toggle to one SystemModule's power level; every widget reference is
/// optional.
/// </summary>
public class SystemModuleViewController : MonoBehaviour
{
    public SystemModule.Category m_systemCategory;

    [SerializeField]
    Slider m_sliderControl;
    [SerializeField]
    Toggle m_toggleControl;
    [SerializeField]
    Image m_fill;
    [SerializeField]
    Image m_toggle;
    SystemModule m_system;

    void Awake()
    {
        if (m_sliderControl)
        {
            m_sliderControl.onValueChanged.AddListener(OnSliderValueChanged);
        }
        if (m_toggleControl)
        {
            m_toggleControl.onValueChanged.AddListener(OnToggleValueChanged);
        }
    }

    /// <summary>
    /// Must run before any control change, as those use m_system without a null check; Update
    /// skips a controller that was never bound. Setting the slider here raises its change event and
    /// writes the same value back; the toggle is set without notifying, so a partial level stays.
    /// </summary>
    public void SetPoweredSystem(SystemModule system)
    {
        m_system = system;
        if (m_sliderControl)
        {
            m_sliderControl.value = system.m_powerLevel;
        }
        if (m_toggleControl)
        {
            m_toggleControl.SetIsOnWithoutNotify(system.m_powerLevel > 0.0f);
        }
        if (m_fill)
        {
            m_fill.fillAmount = system.m_powerLevel;
        }
        if (m_toggle)
        {
            m_toggle.gameObject.SetActive(system.m_powerLevel > 0.0f);
        }
    }

    void Update()
    {
        if (m_fill && m_system)
        {
            // Polled every frame so power changes made elsewhere are also shown.
            m_fill.fillAmount = m_system.m_powerLevel;
        }
        if (m_toggle && m_system)
        {
            m_toggle.gameObject.SetActive(m_system.m_powerLevel > 0.0f);
        }
    }

    void OnSliderValueChanged(float value)
    {
        m_system.m_powerLevel = m_sliderControl.value;
    }

    void OnToggleValueChanged(bool value)
    {
        // The toggle is all-or-nothing: on is full power 1, off is 0.
        m_system.m_powerLevel = value ? 1.0f : 0.0f;
    }
}
