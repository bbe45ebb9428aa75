using UnityEngine;

/// <summary>
/// One pointer for mouse and touch: the first touch when there is one, else the mouse.
/// </summary>
public class Inputx
{
	public static bool InputDown()
	{
		return Input.touchCount > 0 || Input.GetMouseButton(0);
	}

	// True only in the frame the pointer went down.
	public static bool InputDownStart()
	{
		if (Input.touchCount > 0)
			return Input.GetTouch(0).phase == TouchPhase.Began;
		return Input.GetMouseButtonDown(0);
	}

	public static Vector3 InputPosition()
	{
		if (Input.touchCount > 0)
		{
			Vector2 p = Input.GetTouch(0).position;
			return new Vector3(p.x, p.y, 0);
		}
		return Input.mousePosition;
	}
}
