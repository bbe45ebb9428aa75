using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled traffic car. Show puts it in a lane some way ahead of the rider; it then drives up the
/// road (+z) at its lane's cruising speed, drifting a little within the lane, and after a while may
/// signal and change lanes. It hides itself once the rider is 30 units past it. Everything it does
/// after Show follows from Show's arguments alone, so both riders of a multiplayer game see the
/// same traffic.
/// </summary>
public class Car : MonoBehaviour
{
	public Renderer[] leftSignalLights;
	public Renderer[] rightSignalLights;

	public bool doesChangeLanes = true;
	// Speed gained or lost per second by Accelerate and Decelerate.
	public float accelerateSpeed = 8f;
	public float brakeSpeed = 12f;

	protected Motorcycle player;
	protected float speed;
	protected bool alive;

	bool reserved;
	int lane;
	float laneOffset;
	float drift;
	bool pullingOver;
	float secondsUntilSignal;
	float secondsUntilLaneChange;

	/// <summary>
	/// Readies a new pool car: hidden until Show.
	/// </summary>
	public virtual void Setup()
	{
		Hide();
	}

	/// <summary>
	/// signal is the seconds until the car signals, changeLane the seconds it signals before it
	/// moves over.
	/// </summary>
	public virtual void Show(Vector3 origin, int lane, float laneOff, float signal, float changeLane)
	{
		// Activated first, so a car shown for the first time is awake before it is set up.
		gameObject.SetActive(true);

		player = GameManager.i.Player;
		this.lane = lane;
		laneOffset = laneOff;
		drift = 0;
		pullingOver = false;
		secondsUntilSignal = signal;
		secondsUntilLaneChange = changeLane;

		transform.position = new Vector3(LaneX(), origin.y, origin.z);
		transform.rotation = Quaternion.identity;
		speed = CruiseSpeed();
		rigidbody.velocity = Vector3.forward * speed;
		rigidbody.angularVelocity = Vector3.zero;

		GetComponent<Scorable>().Reset();
		SetLights(leftSignalLights, false);
		SetLights(rightSignalLights, false);
		alive = true;

		if (doesChangeLanes)
			StartCoroutine("ChangeLaneHelper");
		StartCoroutine("DriftHelper");
	}

	public bool IsAlive()
	{
		return alive;
	}

	public bool IsReserved()
	{
		return reserved;
	}

	public void Reserve()
	{
		reserved = true;
	}

	/// <summary>
	/// A car's place across its lane, within a metre either side of the middle.
	/// </summary>
	public static float LaneOffset()
	{
		return Random.Range(-1f, 1f);
	}

	public virtual void FixedUpdate()
	{
		if (!alive)
			return;

		float cruiseSpeed = CruiseSpeed();
		if (speed < cruiseSpeed - 0.5f)
			Accelerate();
		else if (speed > cruiseSpeed + 0.5f)
			Decelerate();

		// Steers across at up to 4 units a second towards its place in the lane.
		float sideways = Mathf.Clamp((LaneX() + drift - transform.position.x) * 2f, -4f, 4f);
		rigidbody.velocity = new Vector3(sideways, 0, speed);
	}

	void Update()
	{
		if (!alive)
			return;

		float playerZ = player.transform.position.z;
		if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
			playerZ = player.RiderRagdoll.body.transform.position.z;

		if (playerZ - transform.position.z > 30f)
			Hide();
	}

	protected void Accelerate()
	{
		speed += accelerateSpeed * Time.deltaTime;
	}

	protected void Decelerate()
	{
		speed = Mathf.Max(0, speed - brakeSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Returns the car to the pool.
	/// </summary>
	protected virtual void Hide()
	{
		alive = false;
		reserved = false;
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Pulls over onto the nearer shoulder to let the police by.
	/// </summary>
	public virtual void EmergencyVehicleIncoming()
	{
		if (!alive || !doesChangeLanes || pullingOver)
			return;

		pullingOver = true;
		secondsUntilSignal = 0;
		secondsUntilLaneChange = 1f;
		StopCoroutine("ChangeLaneHelper");
		SetLights(leftSignalLights, false);
		SetLights(rightSignalLights, false);
		StartCoroutine("ChangeLaneHelper");
	}

	IEnumerator ChangeLaneHelper()
	{
		yield return new WaitForSeconds(secondsUntilSignal);

		int newLane = NextLane();
		if (newLane == lane)
			yield break;

		HighwayGameManager highwayGameManager = HighwayGameManager.i;
		Renderer[] signalLights = (highwayGameManager.LaneNumberToPosition(newLane) < transform.position.x) ? leftSignalLights : rightSignalLights;

		// Blinks 0.35 s on, 0.35 s off, first in its own lane, then while it moves over.
		float timer = 0;
		while (timer < secondsUntilLaneChange || Mathf.Abs(LaneX() - transform.position.x) > 0.3f)
		{
			if (timer >= secondsUntilLaneChange)
				lane = newLane;

			SetLights(signalLights, Mathf.Repeat(timer, 0.7f) < 0.35f);
			timer += Time.deltaTime;
			yield return null;
		}

		SetLights(signalLights, false);
	}

	IEnumerator DriftHelper()
	{
		float timer = 0;
		while (true)
		{
			drift = Mathf.Sin(timer * 0.7f) * 0.3f;
			timer += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Pulling over goes to the nearer shoulder. Otherwise a car on a shoulder merges into the lane
	/// beside it, and one on the road moves one lane to the side its offset leans to, or the other
	/// way where that side is a shoulder.
	/// </summary>
	int NextLane()
	{
		HighwayGameManager highwayGameManager = HighwayGameManager.i;
		int shoulder = highwayGameManager.laneCount + 1;

		if (pullingOver)
			return (transform.position.x < 0) ? 0 : shoulder;
		if (lane == 0)
			return 1;
		if (lane == shoulder)
			return shoulder - 1;

		int side = (laneOffset < 0) ? -1 : 1;
		if (highwayGameManager.LaneIsShoulder(lane + side))
			side = -side;
		return highwayGameManager.LaneIsShoulder(lane + side) ? lane : lane + side;
	}

	float LaneX()
	{
		return HighwayGameManager.i.LaneNumberToPosition(lane) + laneOffset;
	}

	/// <summary>
	/// The leftmost lane is the fastest at 38, each lane to its right slower down to 28, and
	/// shoulders crawl at 12; a car's offset in its lane adds up to 2 either way.
	/// </summary>
	float CruiseSpeed()
	{
		HighwayGameManager highwayGameManager = HighwayGameManager.i;
		if (highwayGameManager.LaneIsShoulder(lane))
			return 12f + laneOffset * 2f;
		return Mathf.Lerp(38f, 28f, Mathf.InverseLerp(1, highwayGameManager.laneCount, lane)) + laneOffset * 2f;
	}

	static void SetLights(Renderer[] lights, bool on)
	{
		if (lights == null)
			return;

		for (int i = 0; i < lights.Length; i++)
			lights[i].enabled = on;
	}

	void OnDestroy()
	{
		Destroy(gameObject);
	}
}
