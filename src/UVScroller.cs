/*
 * Scrolls a RawImage on the same object by setting its uvRect x and y from two curves. Both curves
 * are sampled at a time that advances by m_speed per second, and width and height are kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVScroller : MonoBehaviour
{
    [SerializeField]
    AnimationCurve m_x;
    [SerializeField]
    AnimationCurve m_y;
    [SerializeField]
    float m_speed = 1.0f;

    RawImage m_rawImage;

    float m_time;

    void Awake()
    {
        m_rawImage = GetComponent<RawImage>();
    }

    void Update()
    {
        m_time += m_speed * Time.deltaTime;

        var uv = m_rawImage.uvRect;
        uv.x = m_x.Evaluate(m_time);
        uv.y = m_y.Evaluate(m_time);
        m_rawImage.uvRect = uv;
    }
}
