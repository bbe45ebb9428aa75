using UnityEngine;
using System.Collections;

/// <summary>
/// A bike on show, on the title screen and the multiplayer end stage: added to a disabled
/// Motorcycle, it takes the bike out of the physics, plays its drive loop and, while driving,
/// weaves about its start point. It does the rider's tricks, lights the booster flames and shows
/// the rider's name above the bike.
/// </summary>
public class AnimatedMotorcycle : SingletonScript<AnimatedMotorcycle>
{
	public Renderer bikeRenderer;
	public Renderer bikerRenderer;

	Motorcycle motorcycle;
	Animation animationTarget;
	Vector3 startPos;
	bool doingTrick;
	GameObject nameObject;

	void Awake()
	{
		motorcycle = GetComponent<Motorcycle>();
		animationTarget = GetComponentInChildren<Animation>();

		// The script moves the bike, so the physics must neither move it nor let it touch anything.
		if (rigidbody)
		{
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;
		}
	}

	void Start()
	{
		animationTarget.Play("drive-loop");
		motorcycle.SetFlames(false);
	}

	public void StartDriving()
	{
		startPos = transform.position;
		StopCoroutine("DriveHelper");
		StartCoroutine("DriveHelper");
	}

	public void StopDriving(bool resetPos = true)
	{
		StopCoroutine("DriveHelper");

		if (resetPos)
		{
			transform.position = startPos;
		}
	}

	IEnumerator DriveHelper()
	{
		yield return new WaitForSeconds(3);

		while (true)
		{
			// Each trip goes up to 1.4 to either side and 2 ahead (the bike rides towards its -z),
			// over a whole 2 to 9 seconds, and then returns exactly to startPos.
			Vector3 endPos = startPos + transform.TransformDirection(new Vector3(Random.Range(-1.4f, 1.4f), 0, -2));
			float length = Random.Range(2, 10);
			float timer = 0;

			while (timer < length)
			{
				transform.position = Vector3x.Hermite(startPos, endPos, timer / length);
				timer += Time.deltaTime;
				yield return null;
			}

			length = Random.Range(2, 10);
			timer = 0;

			while (timer < length)
			{
				transform.position = Vector3x.Hermite(endPos, startPos, timer / length);
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}

	/// <summary>
	/// -1 picks one of the three tricks at random; a taunt during a trick is ignored.
	/// </summary>
	public void Taunt(int trickNum = -1)
	{
		string[] tricks = {"whellie", "drive-act-2", "drive-act-1"};

		if (!doingTrick)
		{
			StartCoroutine("TrickHelper", tricks[(trickNum == -1) ? Random.Range(0, tricks.Length) : trickNum]);
		}
	}

	public void TauntWithVO()
	{
		VOManager.i.Play(VOManager.Type.CloseCall);
		Taunt();
	}

	IEnumerator TrickHelper(string trickName)
	{
		doingTrick = true;
		animationTarget.Play(trickName);
		yield return new WaitForSeconds(animationTarget[trickName].length);

		doingTrick = false;
		animationTarget.Stop(trickName);
		animationTarget[trickName].weight = 0;
	}

	/// <summary>
	/// The flames only, without the booster sound.
	/// </summary>
	public void SetFlames(bool on)
	{
		motorcycle.SetFlames(on);
	}

	/// <summary>
	/// Shows the title screen's floating name above the bike, with the name of its rider.
	/// </summary>
	public void ShowName()
	{
		nameObject = TitleManager.i.floatingName;
		nameObject.SetActive(true);

		Character character = CharacterManager.i.CharacterFromID(motorcycle.characterID);
		TextMesh text = nameObject.GetComponentInChildren<TextMesh>();
		if (text != null && character != null)
		{
			text.text = character.name;
		}
	}

	public void HideName()
	{
		if (nameObject != null)
		{
			nameObject.SetActive(false);
		}
		nameObject = null;
	}

	void LateUpdate()
	{
		if (nameObject != null)
		{
			nameObject.transform.position = transform.position + Vector3.up * 2.2f;
		}
	}
}
