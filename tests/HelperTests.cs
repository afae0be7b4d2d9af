// The helpers do what their names and comments say.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : GameTest {
	/// <summary>
	/// Counts how many times OnPing reaches it by message.
	/// </summary>
	class Receiver : MonoBehaviour {
		public int m_calls;
		void OnPing() {
			++m_calls;
		}
	}

	enum Three { A, B, C }

	/// <summary>
	/// Builds Root, then Child, then Leaf, and only Leaf carries the tag.
	/// </summary>
	static GameObject Tree(string tag) {
		var root = new GameObject("Root");
		var child = new GameObject("Child");
		child.transform.SetParent(root.transform);
		new GameObject("Leaf") { tag = tag }.transform.SetParent(child.transform);
		return root;
	}

	[Fact]
	public void RandomPointsStayInsideBoundsAndBoxes() {
		var box = new GameObject("Box").AddComponent<BoxCollider>();
		box.center = new Vector3(1.0f, 0.0f, 0.0f);
		box.size = new Vector3(2.0f, 4.0f, 6.0f);
		box.transform.position = new Vector3(10.0f, 0.0f, 0.0f);
		box.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		for (int i = 0; i < 50; ++i) {
			Vector3 inBounds = Util.GetRandomPositionWithinBounds(new Bounds(Vector3.one, new Vector3(2.0f, 4.0f, 6.0f)));
			// The bounds have centre (1, 1, 1) and half-sizes 1, 2 and 3.
			Assert.True(Mathf.Abs(inBounds.x - 1.0f) <= 1.0f && Mathf.Abs(inBounds.y - 1.0f) <= 2.0f && Mathf.Abs(inBounds.z - 1.0f) <= 3.0f);
			Vector3 inBox = Util.GetRandomPositionWithinBoxCollider(box);
			Assert.True(Mathf.Abs(inBox.x - 10.0f) <= 3.001f && Mathf.Abs(inBox.y) <= 2.001f && inBox.z <= 0.001f && inBox.z >= -2.001f);
		}
		// From (10, 9, -9) the y clamps to the box top at 2 and the z to its far face at -2.
		Assert.Equal(new Vector3(10.0f, 2.0f, -2.0f), Util.GetClosestPositionToBoxCollider(box, new Vector3(10.0f, 9.0f, -9.0f)));
	}

	[Fact]
	public void HierarchyHelpersReachEveryObject() {
		GameObject root = Tree("Marked");
		// The receivers sit on Root, on Child and on an unrelated object, and each gets exactly
		// one call.
		Receiver[] receivers = { root.AddComponent<Receiver>(), root.transform.GetChild(0).gameObject.AddComponent<Receiver>(), new GameObject("Other").AddComponent<Receiver>() };
		Util.BroadcastAllGameObjects("OnPing");
		Assert.All(receivers, r => Assert.Equal(1, r.m_calls));

		var tagged = new List<GameObject>();
		Util.GetAllChildGameObjectsWithTag(root, ref tagged, "Marked");
		Assert.Equal("Leaf", Assert.Single(tagged).name);
		Util.SetLayerRecursively(root, 8);
		Assert.All(root.GetComponentsInChildren<Transform>(), t => Assert.Equal(8, t.gameObject.layer));
		// From Leaf the nearest receiver up the tree is the one on Child.
		Assert.Same(receivers[1], Util.FindComponentInParent<Receiver>(tagged[0].transform));
		// Root's own receiver is not found, so the search starts at the parent, and Root has none.
		Assert.Null(Util.FindComponentInParent<Receiver>(root.transform));
		string output = "";
		Util.PrintTransformHierarchy(root.transform, 1, ref output);
		// Level 1 indents Root by two spaces, each level adds two more, and each line ends in a
		// newline.
		Assert.Equal("  Root\n    Child\n      Leaf\n", output);

		var bounds = new Bounds(Vector3.zero, Vector3.zero);
		Util.CalculateGameObjectBounds(root, ref bounds);
		// With no renderers anywhere the bounds keep their zero size.
		Assert.Equal(Vector3.zero, bounds.size);
		root.AddComponent<MeshRenderer>();
		GameObject far = new GameObject("Far");
		far.transform.position = new Vector3(4.0f, 0.0f, 0.0f);
		far.transform.SetParent(root.transform);
		far.AddComponent<MeshRenderer>();
		Util.CalculateGameObjectBounds(root, ref bounds);
		// The unit cubes span x from -0.5 to 0.5 and from 3.5 to 4.5, giving size 5 and centre 2;
		// y and z stay 1 wide.
		Assert.Equal(new Vector3(5.0f, 1.0f, 1.0f), bounds.size);
		Assert.Equal(new Vector3(2.0f, 0.0f, 0.0f), bounds.center);
	}

	[Fact]
	public void RandomPicksAndShufflesKeepTheirValues() {
		// A hundred draws are expected to produce each of the three values.
		Assert.Equal(new[] { Three.A, Three.B, Three.C }, Enumerable.Range(0, 100).Select(i => Util.GetRandomEnumValue<Three>()).Distinct().OrderBy(v => v));
		int[] array = { 1, 2, 3 };
		Assert.Equal(array, Enumerable.Range(0, 100).Select(i => Util.GetRandomArrayValue(array)).Distinct().OrderBy(v => v));
		// An empty array yields the default value 0, and an empty list yields null.
		Assert.Equal(0, Util.GetRandomArrayValue(new int[0]));
		Assert.Null(Util.GetRandomListValue(new List<string>()));
		Assert.Equal("x", Util.GetRandomListValue(new List<string> { "x" }));
		IList<int> list = Enumerable.Range(0, 20).ToList();
		Util.ShuffleList(ref list);
		int[] shuffled = Enumerable.Range(0, 20).ToArray();
		Util.ShuffleArray(ref shuffled);
		// An unchanged order after shuffling 20 values has odds of 1 in 20 factorial.
		Assert.NotEqual(Enumerable.Range(0, 20), list);
		Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(v => v));
		Assert.NotEqual(Enumerable.Range(0, 20), shuffled);
		Assert.Equal(Enumerable.Range(0, 20), shuffled.OrderBy(v => v));
		Assert.Equal(2, Enumerable.Range(0, 50).Select(i => Util.FlipCoin()).Distinct().Count());
	}

	[Fact]
	public void TimeSpansWrapAndFieldOfView() {
		// Only the two largest units show, with the smaller one cut off rather than rounded: 3
		// minutes and 59 seconds are dropped.
		Assert.Equal("1 Day 5 Hours", Util.GetShortDisplayTimeSpan(new TimeSpan(1, 5, 3, 0)));
		Assert.Equal("2 Hours 1 Min", Util.GetShortDisplayTimeSpan(new TimeSpan(2, 1, 59)));
		Assert.Equal("3 Mins 0 Sec", Util.GetShortDisplayTimeSpan(new TimeSpan(0, 3, 0)));
		Assert.Equal("9 Secs", Util.GetShortDisplayTimeSpan(TimeSpan.FromSeconds(9)));
		// 25 hours shows as 01:00:00, so whole days fall out of the hours.
		Assert.Equal("01:00:00", Util.GetShorterDisplayTimeSpan(TimeSpan.FromHours(25)));
		// The range 0 to 9 holds ten values: -1 wraps to 9, 12 to 2, and -10 to 0.
		Assert.Equal(9, Util.Wrap(-1, 0, 9));
		Assert.Equal(2, Util.Wrap(12, 0, 9));
		Assert.Equal(0, Util.Wrap(-10, 0, 9));
		Assert.Equal(5, Util.Wrap(5, 0, 9));

		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		var left = new Vector3(-5.0f, 0.0f, 10.0f);
		var right = new Vector3(5.0f, 0.0f, 10.0f);
		// Points 5 to each side at depth 10 give a half angle of atan(0.5), so the full angle is
		// about 53.13 degrees.
		Assert.Equal(2.0f * Mathf.Atan(0.5f) * Mathf.Rad2Deg, Util.CalculateFOVEncompassingTwoPositions(camera, left, right, false), 2);
		// With the flag set, the half width is divided by the camera's aspect before taking the
		// angle.
		Assert.Equal(2.0f * Mathf.Atan(0.5f / camera.aspect) * Mathf.Rad2Deg, Util.CalculateFOVEncompassingTwoPositions(camera, left, right, true), 2);
	}

	[Fact]
	public void RectsAveragesAndExtensions() {
		var rect = new RectCentered(1.0f, 2.0f, 4.0f, 6.0f);
		// A centre of (1, 2) and a size of 4 by 6 put the minimum at (-1, -1).
		Assert.Equal(new Vector2(-1.0f, -1.0f), rect.Min);
		rect.Size = new Vector2(8.0f, 6.0f);
		Assert.Equal(new Vector2(-3.0f, -1.0f), rect.Min);
		rect.Center = Vector2.zero;
		Assert.Equal(new Vector2(4.0f, 3.0f), rect.Max);
		// The point (6, 0) with margin 1 pushes the right edge to 7, so after the rect from -9 is
		// added the width is 16.
		rect.Encapsulate(new Vector2(6.0f, 0.0f), 1.0f);
		rect.Encapsulate(new RectCentered(new Rect(-9.0f, 0.0f, 1.0f, 1.0f)));
		Assert.Equal(new Vector2(-9.0f, -3.0f), rect.Min);
		Assert.Equal(16.0f, rect.Width);

		var average = new RunningAverage();
		average.SetAverage(10);
		average.AddValue(20);
		average.AddValue(3);
		// The value set first counts as one sample: (10 + 20 + 3) / 3 = 11.
		Assert.Equal(11.0f, average.GetAverage());
		Assert.Equal("ababab", "ab".Multiply(3));

		GameObject parent = new GameObject("Parent");
		var prefab = Host.Prefab(new GameObject("Dot"));
		parent.ResizeChildren(3, prefab);
		Assert.Equal(3, parent.transform.childCount);
		parent.SetActiveChildren(false);
		// Skip(1) leaves out the parent itself, and the true argument includes inactive children.
		Assert.All(parent.GetComponentsInChildren<Transform>(true).Skip(1), t => Assert.False(t.gameObject.activeSelf));
		parent.ResizeChildren(1, prefab);
		// The extra children are only gone after a Step, so removal waits for the frame to end.
		Host.Step();
		Assert.Equal(1, parent.transform.childCount);
	}
}
