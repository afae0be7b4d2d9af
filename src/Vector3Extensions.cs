/*
 * Returns a copy of a vector with one component replaced: Vector3.one.WithY(0) is (1, 0, 1).
 */
using UnityEngine;

public static class Vector3Extensions {
	public static Vector3 WithY(this Vector3 vector, float y) {
		vector.y = y;
		return vector;
	}

	public static Vector3 WithZ(this Vector3 vector, float z) {
		vector.z = z;
		return vector;
	}
}
