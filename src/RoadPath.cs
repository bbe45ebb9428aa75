using UnityEngine;
using System.Collections;

/// <summary>
/// Marks the path the lanes on one side of a highway segment follow; a segment holds one for its
/// left lanes and one for its right lanes.
/// </summary>
public class RoadPath : MonoBehaviour
{
}
