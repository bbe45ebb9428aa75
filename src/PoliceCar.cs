/*
 * A traffic car that uses the base Car driving until its z is less than 55 units ahead of the
 * player. It then switches to a pursuit coroutine that flashes its lights, loops a siren, and
 * steers toward half the player's speed. Show resets lights, physics, pursuit state and a random
 * turn rate so the car can be reused. The car hides once the player is more than 30 units past it,
 * and hitting the roadside, traffic or construction layers crashes it.
 */
using UnityEngine;
using System.Collections;

public class PoliceCar : Car
{
	public Renderer[] topLights;
	public AudioClip[] sirenClips;

	float targetSpeed;
	bool crashed;
	float turnSpeed;
	bool pursuingMotorcycle;

	PhysicMaterial frictionLessMat;
	float speedMultiplier;
	
	void Awake ()
	{
		// Caches the body collider's material so Show can reapply it to every collider in the
		// hierarchy.
		frictionLessMat = transform.Find("Mesh/body").collider.material;
		doesChangeLanes = false;
	}

	public override void Setup ()
	{
		base.Setup();

		accelerateSpeed = Random.Range(40f, 60f);
		brakeSpeed = Random.Range(20f, 40f);
		speedMultiplier = Random.Range(0.9f, 1.05f);
	}
	
	public override void Show ( Vector3 origin, int lane, float laneOff, float signal, float changeLane )
	{
		base.Show(origin, lane, laneOff, signal, changeLane);
		
		StopAllCoroutines();

		for(int i = 0; i < topLights.Length; i++)
		{
			topLights[i].enabled = false;
		}
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		SetColliderMaterial( transform, frictionLessMat );
		
		pursuingMotorcycle = false;
		crashed = false;
		// The turn rate lies between 0.015 and a cap that rises from 0.05 to 0.08 as player speed
		// goes from 85 to 200, with a random sign; at speed 142.5 the cap is 0.065.
		turnSpeed = Random.Range(0.015f, Mathf.Lerp(0.05f, 0.08f, Mathf.InverseLerp(85f, 200f, player.Speed))) * (Random.Range(0, 2) == 0 ? -1 : 1);
	}
	
	IEnumerator PursueMotorcycleHelper()
	{
		pursuingMotorcycle = true;
		
		PlaySirens();
		
		HighwayGameManager.i.EmergencyVehicleIncoming();
		
		while(true)
		{
			if ( player != null && player.IsAlive() )
			{
				targetSpeed = player.Speed * .5f;
			}
			
			// Below speed 50 the car holds its heading. Above it, leaving the band of plus or
			// minus 5.04 units (18% of the width of 28) turns it back toward the center and grows
			// the turn rate by 2%.
			if ( speed < 50f ) {
				turnSpeed = 0f;
			}
			else if ( transform.position.x > HighwaySegment.Width()*0.18f ) {
				turnSpeed = -Mathf.Abs(turnSpeed)*1.02f;
			}
			else if ( transform.position.x < -HighwaySegment.Width()*0.18f ) {
				turnSpeed = Mathf.Abs(turnSpeed)*1.02f;
			}
			
			Turn(turnSpeed);
			
			float distanceToNextRoadBlock = HighwayGameManager.i.DistanceToNextRoadBlock(transform.position.z);
			// A roadblock 0 to 100 units ahead forces braking; otherwise speed changes only when
			// it is more than 8 away from the target.
			if ( distanceToNextRoadBlock > 0 && distanceToNextRoadBlock < 100 ) {
				Decelerate(); }
			else if ( Mathf.Abs(speed - targetSpeed) > 8f )
			{
				if ( speed < targetSpeed ) {
					Accelerate();}
				else {
					Decelerate(); }
			}
			
			yield return null;
		}
	}
	
	public void PlaySirens()
	{
		StartCoroutine("PlaySirensHelper");
	}
	
	IEnumerator PlaySirensHelper()
	{
		yield return new WaitForSeconds(Random.Range(0f, 0.3f));
		
		audio.loop = true;
		audio.clip = sirenClips[Random.Range(0, sirenClips.Length)];
		audio.Play();
		
		while(true)
		{
			// Swaps light pairs 0-1 and 2-3 every 0.3 seconds, so topLights needs at least four
			// entries.
			topLights[0].enabled = true;
			topLights[1].enabled = true;
			topLights[2].enabled = false;
			topLights[3].enabled = false;
			yield return new WaitForSeconds(0.3f);
			
			topLights[0].enabled = false;
			topLights[1].enabled = false;
			topLights[2].enabled = true;
			topLights[3].enabled = true;
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	void Turn(float x)
	{
		transform.Rotate(0, x*75f*Time.deltaTime, 0);
	}
	
	public override void FixedUpdate ()
	{
		if ( !alive )
		{
			return;
		}
		
		float playerZ = player.transform.position.z;
		if ( GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null ) {
			playerZ = player.RiderRagdoll.body.transform.position.z;
		}

		if ( !crashed )
		{
			if ( Random.Range(0, 1000) == 0 ) {
				turnSpeed = -turnSpeed;
			}
			
			if ( pursuingMotorcycle )
			{
				// Velocity is set directly from speed, scaled down linearly to 15% as the heading
				// turns up to 45 degrees off straight; at 22.5 degrees it keeps 57.5%.
				float headingSpeedFactor = Mathf.Lerp(1f, .15f, Mathf.InverseLerp(0, 45, Mathf.Abs(Mathf.DeltaAngle(0, transform.rotation.eulerAngles.y))));
				float s = speed*headingSpeedFactor;
				rigidbody.velocity = (transform.TransformDirection(Vector3.forward * s * speedMultiplier));
			}
			else
			{
				base.FixedUpdate();
				
				// The coroutine sets the pursuit flag before its first yield, so pursuit starts
				// only once.
				if ( transform.position.z - playerZ < 55f)
				{
					StopCoroutine("ChangeLaneHelper");
					StopCoroutine("DriftHelper");
					StartCoroutine("PursueMotorcycleHelper");
				}
			}
		}
		
		// Also runs after a crash, so wrecked cars hide once they are 30 units behind the player.
		if ( playerZ - transform.position.z > 30f )
		{
			Hide();
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		int collisionLayer = collision.gameObject.layer;
        if ( collisionLayer == Layers.Roadside || collisionLayer == Layers.Traffic || collisionLayer == Layers.Construction ) {
			if ( alive ) {
            	Crash(collisionLayer);
				}
		}
    }
			
	protected override void Hide()
	{
		HighwayGameManager.i.inPursuit = false;
		
		base.Hide();
		
		for(int i = 0; i < topLights.Length; i++)
		{
			topLights[i].enabled = false;
		}
	}
	
	public void Crash(int layer)
	{
		crashed = true;
		rigidbody.angularVelocity = Vector3.zero;
		// Torque about the right axis uses one of four strengths, so the car pitches one way or
		// the other.
		float[] torqueValues = new float[]{6500f, -6500f, 3000f, -3000f};
		rigidbody.AddTorque(transform.right * torqueValues[Random.Range(0, torqueValues.Length)]);

		HighwayGameManager.i.inPursuit = false;
	}
	
	void SetColliderMaterial(Transform trans, PhysicMaterial mat)
	{
		if ( trans.collider )
		{
			trans.collider.material = mat;
		}
		
		foreach(Transform child in trans)
		{
			if ( child.collider )
			{
				child.collider.material = mat;
			}
			
			SetColliderMaterial(child, mat);
		}
	}
	
	public override void EmergencyVehicleIncoming()
	{
		// nothing!
	}
}
