/*
 * Axis-aligned 2D rectangle stored as min and max corners, with center and size derived from them.
 * Center, Size, Width and Height setters keep the other value fixed by moving both corners, while
 * the Min/Max setters move one edge alone and allow min to pass max. Encapsulate only ever grows
 * the box.
 */
using System;
using UnityEngine;

[Serializable]
internal class RectCentered
{
	/// <summary>
	/// A default instance spans (-1,-1) to (1,1), so Encapsulate on it always keeps that 2x2 box.
	/// </summary>
	private Vector2 m_min = -Vector2.one;
	private Vector2 m_max =  Vector2.one;

	public RectCentered ()
	{
	}

	public RectCentered (
			float centerX, 
			float centerY, 
			float width, 
			float height
			)
	{
		// Center is set first so that Size then grows around it; the default corners are moved,
		// not discarded.
		Center = new Vector2 (centerX, centerY);
		Size = new Vector2(width, height);
	}

	public RectCentered (
			Rect rect
			)
	{
		m_min = rect.min;
		m_max = rect.max;
	}

	public RectCentered (
			RectCentered rect
			)
	{
		m_min = rect.Min;
		m_max = rect.Max;
	}

	public Vector2 Center {
		get {
			return (m_min + m_max) * 0.5f;
		}
		set {
			// Both corners shift by the same delta, so the size is kept: min (0,0), max (4,2), new
			// center (3,3) gives delta (1,2), min (1,2), max (5,4).
			Vector2 delta = value - Center;
			m_min += delta;
			m_max += delta;
		}
	}

	public Vector2 Size {
		get {
			return m_max - m_min;
		}
		set {
			// Half of the change goes to each side, so the center stays: size (2,2) to (4,6) gives
			// halfChange (1,2), min (-2,-3), max (2,3).
			Vector2 halfChange = ((value - (m_max - m_min)) * 0.5f);
			m_min -= halfChange;
			m_max += halfChange;
		}
	}

	public float Width {
		get { return m_max.x - m_min.x; }
		set {
			float change = ((value - (m_max.x - m_min.x)) * 0.5f);
			m_min.x -= change;
			m_max.x += change;
		}
	}

	public float Height {
		get { return m_max.y - m_min.y; }
		set {
			float change = ((value - (m_max.y - m_min.y)) * 0.5f);
			m_min.y -= change;
			m_max.y += change;
		}
	}
	
	public Vector2 Min {
		get { return m_min; }
		set { m_min = value; }
	}
	
	public Vector2 Max {
		get { return m_max; }
		set { m_max = value; }
	}
	
	public float MinX {
		get { return m_min.x; }
		set { m_min.x = value; }
	}
	
	public float MaxX {
		get { return m_max.x; }
		set { m_max.x = value; }
	}
	
	public float MinY {
		get { return m_min.y; }
		set { m_min.y = value; }
	}
	
	public float MaxY {
		get { return m_max.y; }
		set { m_max.y = value; }
	}

	public void Encapsulate (Vector2 point)
	{
		m_min.x = Mathf.Min (m_min.x, point.x);
		m_min.y = Mathf.Min (m_min.y, point.y);

		m_max.x = Mathf.Max (m_max.x, point.x);
		m_max.y = Mathf.Max (m_max.y, point.y);
	}

	public void Encapsulate (Vector2 point, float radius)
	{
		m_min.x = Mathf.Min (m_min.x, point.x - radius);
		m_min.y = Mathf.Min (m_min.y, point.y - radius);
		
		m_max.x = Mathf.Max (m_max.x, point.x + radius);
		m_max.y = Mathf.Max (m_max.y, point.y + radius);
	}

	public void Encapsulate (RectCentered rect)
	{
		m_min.x = Mathf.Min (m_min.x, rect.Min.x);
		m_min.y = Mathf.Min (m_min.y, rect.Min.y);
		
		m_max.x = Mathf.Max (m_max.x, rect.Max.x);
		m_max.y = Mathf.Max (m_max.y, rect.Max.y);
	}
}
