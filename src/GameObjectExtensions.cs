/*
 * Grows or shrinks a parent's children to a given count from a prefab, and switches all children
 * on or off at once.
 */
using UnityEngine;

public static class GameObjectExtensions {
	public static void ResizeChildren(this GameObject source, int count, GameObject prefab) {
		if (source.transform.childCount < count) {
			for (int i = source.transform.childCount; i < count; ++i) {
				Object.Instantiate(prefab, source.transform, false);
			}
		} else {
			// Destroy takes effect at frame end, so childCount stays unchanged during this loop.
			for (int i = count; i < source.transform.childCount; ++i) {
				Object.Destroy(source.transform.GetChild(i).gameObject);
			}
		}
	}

	public static void SetActiveChildren(this GameObject source, bool value) {
		for (int i = 0; i < source.transform.childCount; ++i) {
			source.transform.GetChild(i).gameObject.SetActive(value);
		}
	}
}
