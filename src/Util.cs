/*
 * Static helpers for gameplay code, none of which keep state. They cover random points, picks and
 * shuffles from UnityEngine.Random, and point queries on box colliders done in the collider's
 * local space. They also walk GameObject and Transform hierarchies, format time spans for display,
 * and compute a camera field of view. The rest are numeric helpers for wrapping, smoothing,
 * clamping angles and periodic timing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Util
{
    public static Vector3 GetRandomPositionWithinBounds(Bounds bounds)
    {
        var min = bounds.center - (bounds.size * 0.5f);
        var max = bounds.center + (bounds.size * 0.5f);

        var point = new Vector3(
            Mathf.Lerp(min.x, max.x, UnityEngine.Random.value),
            Mathf.Lerp(min.y, max.y, UnityEngine.Random.value),
            Mathf.Lerp(min.z, max.z, UnityEngine.Random.value)
        );

        return point;
    }

    public static Vector3 GetRandomPositionWithinBoxCollider(BoxCollider collider)
    {
        // A BoxCollider's center and size are in the collider's local space. The point is chosen
        // there, and TransformPoint then applies the object's position, rotation and scale.
        var bounds = new Bounds(collider.center, collider.size);
        var point = GetRandomPositionWithinBounds(bounds);
        return collider.transform.TransformPoint(point);
    }

    public static Vector3 GetClosestPositionToBoxCollider(BoxCollider collider, Vector3 position)
    {
        // Working in local space lets an axis-aligned Bounds stand in for a rotated or scaled box.
        // A position already inside comes back unchanged.
        var localPosition = collider.transform.InverseTransformPoint(position);
        var bounds = new Bounds(collider.center, collider.size);
        var closestPointLocal = bounds.ClosestPoint(localPosition);
        return collider.transform.TransformPoint(closestPointLocal);
    }

    public static void BroadcastAllGameObjects(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
    {
        // Objects named EventSystem are skipped. Only roots are messaged because BroadcastMessage
        // already reaches their children, so each object gets the call once.
        var gameObjects = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject gameObject in gameObjects)
        {
            if (gameObject.name == "EventSystem")
            {
                continue;
            }

            // Only broadcast to root GameObjects
            if (gameObject.transform.parent == null)
            {
                gameObject.BroadcastMessage(methodName, parameter, options);
            }
        }
    }

    public static void GetAllChildGameObjectsWithTag(GameObject go, ref List<GameObject> gameObjects, string tag)
    {
        // The walk is depth-first and starts with go itself. Matches are appended, so the caller's
        // list must exist and is not cleared.
        if (go.tag == tag)
        {
            gameObjects.Add(go);
        }

        foreach (Transform child in go.transform)
        {
            GetAllChildGameObjectsWithTag(child.gameObject, ref gameObjects, tag);
        }
    }

    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public static T GetRandomEnumValue<T>()
    {
        var values = Enum.GetValues(typeof(T));
        // Random.Range with ints excludes the upper bound, so every index from 0 to Length-1 can
        // be chosen.
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }

    public static T GetRandomArrayValue<T>(T[] array)
    {
        // An empty array gives default(T), which is null for references, instead of throwing.
        if (array.Length == 0)
        {
            return default(T);
        }
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T GetRandomListValue<T>(List<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static string GetShortDisplayTimeSpan(TimeSpan timeSpan)
    {
        // Only values above 1 take a plural, so 0 and 1 stay singular. The two units starting at
        // the largest nonzero one are shown: 90 seconds gives 1 Min 30 Secs, and exactly one day
        // gives 1 Day 0 Hour.
        string dStr = timeSpan.Days + " Day" + (timeSpan.Days > 1 ? "s" : string.Empty);
        string hStr = timeSpan.Hours + " Hour" + (timeSpan.Hours > 1 ? "s" : string.Empty);
        string mStr = timeSpan.Minutes + " Min" + (timeSpan.Minutes > 1 ? "s" : string.Empty);
        string sStr = timeSpan.Seconds + " Sec" + (timeSpan.Seconds > 1 ? "s" : string.Empty);

        if (timeSpan.Days > 0)
        {
            return dStr + " " + hStr;
        }
        if (timeSpan.Hours > 0)
        {
            return hStr + " " + mStr;
        }
        if (timeSpan.Minutes > 0)
        {
            return mStr + " " + sStr;
        }
        return sStr;
    }

    public static string GetShorterDisplayTimeSpan(TimeSpan timeSpan)
    {
        // Days are not shown, so 26 hours formats as 02:00:00.
        return timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
    }

    public static void PrintSceneHierarchy()
    {
        var transforms = UnityEngine.Object.FindObjectsOfType<Transform>();
        // Builds the whole listing in one string by walking down from each root Transform, then
        // logs it once.
        string output = "Printing scene (" + transforms.Length + " objects)\n";
        foreach (var transform in transforms)
        {
            if (transform.parent == null)
            {
                PrintTransformHierarchy(transform, 0, ref output);
            }
        }
        Debug.Log(output);
    }

    public static void PrintTransformHierarchy(Transform transform, int indentation, ref string output)
    {
        // Two spaces of indent per level of depth.
        output = output + ("  ".Multiply(indentation)) + transform.name + "\n";
        foreach (Transform child in transform)
        {
            PrintTransformHierarchy(child, indentation+1, ref output);
        }
    }

    public static float CalculateFOVEncompassingTwoPositions(Camera camera, Vector3 p1, Vector3 p2, bool horizontal)
    {
        var diff = p1 - p2;
        var middle = p1 + 0.5f * (p2 - p1);
        
        // distToMiddle is the full distance between the points. The formula halves it, so atan
        // gives the half-angle seen from the midpoint's distance. For example, points 2 apart with
        // the camera 1 from their midpoint give 2 × atan(1) = 90 degrees.
        var distToMiddle = diff.magnitude;

        var distToCam = (camera.transform.position - middle).magnitude;

        if (horizontal)
        {
            // Twice atan in degrees is the full field-of-view angle. Horizontal divides by aspect to
            // turn the width into vertical FOV.
            return 2.0f * Mathf.Rad2Deg * Mathf.Atan(0.5f * distToMiddle / (distToCam * camera.aspect));
        }
        return 2.0f * Mathf.Rad2Deg * Mathf.Atan(0.5f * distToMiddle / distToCam);
    }

    public static T FindComponentInParent<T>(Transform transform)
    {
        // The search starts at the parent, so components on transform itself are never returned.
        // default(T) comes back when no ancestor has one.
        while (transform.parent != null)
        {
            var component = transform.parent.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            transform = transform.parent;
        }
        return default(T);
    }

    public static int Wrap(int x, int lowerBound, int upperBound)
    {
        // Both bounds are inclusive. Wrap(7, 0, 4) has a window of 5 and gives 2. For Wrap(-1, 0,
        // 4), x is first raised by 5 to 4, giving 4.
        int window = upperBound - lowerBound + 1;
        if (x < lowerBound)
        {
            x += window * ((lowerBound - x) / window + 1);
        }
        return lowerBound + (x - lowerBound) % window;
    }

    public static void ShuffleList<T>(ref IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // This is Fisher–Yates. The int Range upper bound is exclusive, so k runs over 0..n
            // and a slot may keep its own item.
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void ShuffleArray<T>(ref T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T item = array[k];
            array[k] = array[n];
            array[n] = item;
        }
    }

    public static bool FlipCoin()
    {
        return UnityEngine.Random.value > 0.5;
    }

    public static void CalculateGameObjectBounds(GameObject go, ref Bounds bounds)
    {
        var renderers = go.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            // The first MeshRenderer's world bounds replace the incoming value and the rest are
            // merged in. With no MeshRenderer, the bounds stay as passed.
            if (i == 0)
            {
                bounds = renderers[i].bounds;
            }
            else
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
        }
    }

    /// <summary>
    /// Moves current toward max × input by the fraction accel × deltaTime of the gap, so it slows
    /// as it nears the target and settles there without overshoot; zero input brings it to zero.
    /// </summary>
    public static float AccelerateWithDampening(float current, float max, float accel, float deltaTime, float input)
    {
        // For example, current 0, max 10, input 1, accel 5 and deltaTime 0.02 give t = 0.1 and a
        // result of 1. Lerp clamps t, so when accel × deltaTime is 1 or more the value jumps
        // straight to the target.
        return Mathf.Lerp(current, max * input, accel * deltaTime);
    }

    /// <summary>
    /// The vector form: velocity moves toward direction × speed in the same way.
    /// </summary>
    public static Vector3 AccelerateWithDampening(Vector3 velocity, Vector3 direction, float speed, float accel, float deltaTime)
    {
        return Vector3.Lerp(velocity, direction * speed, accel * deltaTime);
    }

    /// <summary>
    /// Wraps the angle to -180..180, then clamps it, e.g. ClampAngle(350, -60, 60) = -10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        // Mathf.Repeat also maps negatives, so -190 becomes 170.
        angle = Mathf.Repeat(angle + 180.0f, 360.0f) - 180.0f;
        return Mathf.Clamp(angle, min, max);
    }

    public static bool ApproximatelyZero(float value, float tolerance)
    {
        return Mathf.Abs(value) <= tolerance;
    }

    /// <summary>
    /// True on the frame in which Time.time passes a multiple of period.
    /// </summary>
    public static bool GetTimeIncrementPassed(float period)
    {
        // For example, with period 1, time 3.01 and deltaTime 0.02 the floors are 3 and 2, so it
        // returns true.
        return Mathf.Floor(Time.time / period) != Mathf.Floor((Time.time - Time.deltaTime) / period);
    }
}
