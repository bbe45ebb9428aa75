/*
 * Drives a title-screen motorcycle back and forth. After three seconds it moves from its start
 * position to a random point two units ahead and up to 1.4 units to either side, then back again,
 * with each leg taking a random time, and repeats until StopDriving. Start also configures a
 * looping drive animation and the additive layer-5 animation that Cheer plays, and strips
 * collisions from the whole hierarchy.
 */
using UnityEngine;
using System.Collections;

public class TitleMotorcycle : SingletonScript<TitleMotorcycle>
{
	public Renderer bikeRenderer;
	public Renderer bikerRenderer;
	Vector3 startPos;
	Animation animationTarget;
	
	void Start()
	{
		animationTarget = GetComponentInChildren<Animation>();

		animationTarget["drive-loop"].wrapMode = WrapMode.Loop;
		animationTarget["drive-loop"].blendMode = AnimationBlendMode.Blend;
		animationTarget["drive-loop"].speed = 1;
		animationTarget["drive-act-1"].layer = 5;
		animationTarget["drive-act-1"].blendMode = AnimationBlendMode.Additive;
		animationTarget["drive-act-1"].speed = 1.5f;
		
		startPos = transform.position;
		StartCoroutine("DriveHelper");
		
		StopCollisions(transform);
	}
	
	void StopCollisions(Transform trans)
	{
		// Recurses through every child; destroying a collider takes effect at the end of the
		// frame.
		if (trans.rigidbody)
		{
			trans.rigidbody.detectCollisions = false;
		}
		if (trans.collider)
		{
			Destroy(trans.collider);
		}
		
		foreach(Transform child in trans)
		{
			StopCollisions(child);
		}
	}
	
	public void Cheer()
	{
		animation.Play("drive-act-1");
	}
	
	public void StopDriving(bool resetPos = true)
	{
		StopAllCoroutines();
		
		if (resetPos)
		{
			transform.position = startPos;
		}
	}
	
	void StartDriving()
	{
		StartCoroutine("DriveHelper");
	}
	
	IEnumerator DriveHelper()
	{
		yield return new WaitForSeconds(3);
	
		while (true)
		{
			float timer = 0;
			// The integer overload excludes its maximum, so each leg lasts 2 to 9 whole seconds.
			float length = Random.Range(2, 10);
			Vector3 endPos = startPos + new Vector3(Random.Range(-1.4f, 1.4f), 0, 2);
			
			while(timer < length)
			{
				transform.position = Vector3x.Hermite(startPos, endPos, (timer/length));
				timer += Time.deltaTime;
				yield return null;
			}
			
			timer = 0;
			length = Random.Range(2, 10);
			
			while(timer < length)
			{
				transform.position = Vector3x.Hermite(endPos, startPos, (timer/length));
				timer += Time.deltaTime;
				yield return null;
			}
		}
	}
}
