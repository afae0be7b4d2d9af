/*
 * A Unity property attribute with no fields, used only as a marker.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
	public ReadOnlyAttribute()
	{
	}
}
