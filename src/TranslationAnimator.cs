/*
 * Sets local position to m_direction times m_amount times the curve at elapsed time over
 * m_duration, overwriting any starting offset each frame. Time is never reset, so beyond the last
 * key the curve's post-wrap mode decides.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslationAnimator : MonoBehaviour
{
    [Header("Timing")]
    [SerializeField]
    private AnimationCurve m_curve;

    [Header("Translation")]
    [SerializeField]
    private Vector3 m_direction = Vector3.up;
    [SerializeField]
    private float m_amount = 1.0f;
    [SerializeField]
    private float m_duration = 1.0f;
    
    float m_time = 0.0f;

    void Update()
    {
        m_time += Time.deltaTime;

        float t = m_time / m_duration;

        var value = m_amount * m_curve.Evaluate(t);

        transform.localPosition = m_direction * value;
    }
}
