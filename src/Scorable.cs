using UnityEngine;
using System.Collections;

/// <summary>
/// Marks a vehicle or barrier that a close call can be scored on, once each time it is shown.
/// </summary>
public class Scorable : MonoBehaviour
{
	bool scored;

	public bool Scored
	{
		get { return scored; }
	}

	public void Score()
	{
		scored = true;
	}

	public void Reset()
	{
		scored = false;
	}
}
