using UnityEngine;
using System.Collections;

/// <summary>
/// The physics layers the game's objects are put on. Traffic (10) and Construction (15) are the
/// numbers ScoreCollider scores, and with Roadside (13) the ones PoliceCar crashes on; Player (9)
/// is the layer Spawner waits for.
/// </summary>
public class Layers
{
	public const int Player = 9;
	public const int Traffic = 10;
	public const int RailMesh = 11;
	public const int Roadside = 13;
	public const int Construction = 15;
}
