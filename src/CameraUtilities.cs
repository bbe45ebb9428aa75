using UnityEngine;
using System.Collections;

/// <summary>
/// Eased camera pans and zooms that run on their own, with flags to wait on. A pan moves the main
/// camera's rig (its parent, or the camera itself without one) from one pose to another; a zoom
/// eases the main camera's field of view. Clearing a flag ends that move where it is, and a new
/// move replaces the one running.
/// </summary>
public class CameraUtilities : MonoBehaviour
{
	public static float defaultFOV = 60.0f;
	public static bool panning;
	public static bool zooming;

	static CameraUtilities runner;
	static int panCount;
	static int zoomCount;

	// The coroutines run on a hidden object of the current level, made the first time one is asked
	// for.
	static CameraUtilities Runner
	{
		get
		{
			if (runner == null)
				runner = new GameObject("Camera Utilities").AddComponent<CameraUtilities>();
			return runner;
		}
	}

	/// <summary>
	/// With followTarget the end pose is read every frame, for a target that moves while the camera
	/// gets there; otherwise it is taken once at the start, as the start pose always is.
	/// </summary>
	public static void PanCamera(Transform from, Transform to, float length, bool followTarget)
	{
		Transform rig = Camera.main.transform.parent != null ? Camera.main.transform.parent : Camera.main.transform;
		panning = true;
		Runner.StartCoroutine(Runner.PanHelper(++panCount, rig, from.position, from.rotation, to, length, followTarget));
	}

	public static void ZoomCamera(float from, float to, float length)
	{
		zooming = true;
		Runner.StartCoroutine(Runner.ZoomHelper(++zoomCount, from, to, length));
	}

	IEnumerator PanHelper(int id, Transform rig, Vector3 startPos, Quaternion startRot, Transform to, float length, bool followTarget)
	{
		Vector3 endPos = to.position;
		Quaternion endRot = to.rotation;
		float timer = 0;

		while (timer < length)
		{
			if (!panning || id != panCount)
				yield break;

			if (followTarget)
			{
				endPos = to.position;
				endRot = to.rotation;
			}

			float t = Mathfx.Hermite(0, 1, timer / length);
			rig.position = Vector3.Lerp(startPos, endPos, t);
			rig.rotation = Quaternion.Slerp(startRot, endRot, t);

			timer += Time.deltaTime;
			yield return null;
		}

		if (id == panCount && panning)
		{
			rig.position = to.position;
			rig.rotation = to.rotation;
			panning = false;
		}
	}

	IEnumerator ZoomHelper(int id, float from, float to, float length)
	{
		float timer = 0;

		while (timer < length)
		{
			if (!zooming || id != zoomCount)
				yield break;

			Camera.main.fieldOfView = Mathfx.Hermite(from, to, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}

		if (id == zoomCount && zooming)
		{
			Camera.main.fieldOfView = to;
			zooming = false;
		}
	}

	// A level load takes the runner and its moves with it, so nothing is left waiting on them.
	void OnDestroy()
	{
		if (runner == this)
		{
			panning = false;
			zooming = false;
		}
	}
}
