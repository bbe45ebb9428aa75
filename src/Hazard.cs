/*
 * Reusable obstacle that Setup hides and disables and Show places at a position and activates.
 * Visibility is applied recursively: renderers are toggled, and rigidbodies stop detecting
 * collisions and turn kinematic while hidden. While enabled, Update measures how far the player,
 * or the ragdoll during a crash, has passed it, and hides it again once that passes 200 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hazard : MonoBehaviour
{
  private List<HazardLight> hazardLights = new List<HazardLight>();

	private Motorcycle player;
	
	public void Setup ()
	{
    SetVisibility(transform, false);
    visible = false;
		reserved = false;

		for (int i = 0; i < hazardLights.Count; i++)
			hazardLights[i].enabled = false;

		this.enabled = false;
	}

	public void Show(Vector3 position, int laneNumber)
	{
		transform.position = position;
		SetVisibility(transform, true);
    visible = true;
    GetComponent<Scorable>().Reset();

		for (int i = 0; i < hazardLights.Count; i++)
			hazardLights[i].enabled = true;

		player = GameManager.i.Player;
		this.enabled = true;
	}

  bool visible = false;

	public bool IsAlive()
	{
		return visible;
	}
	
	void SetVisibility (Transform trans, bool enabled)
	{
		if (trans.renderer)
			trans.renderer.enabled = enabled;
		
		if (trans.rigidbody) {
			trans.rigidbody.detectCollisions = enabled;
			trans.rigidbody.isKinematic = !enabled;
		}
		
		foreach (Transform childTrans in trans)
			SetVisibility(childTrans, enabled);
	}

  void Awake () {
    // At the lowest quality level the lights, inactive ones included, are destroyed instead of
    // listed, so Setup and Show find none to toggle.
    HazardLight[] lights = gameObject.GetComponentsInChildren<HazardLight>(true);

    if (QualitySettings.GetQualityLevel () == 0) {
      for (int i = 0; i < lights.Length; i++)
        Destroy(lights[i].gameObject);
      
      return;
    }

    for (int i = 0; i < lights.Length; i++) {
      lights[i].enabled = false;
      hazardLights.Add(lights[i]);
    }
  }

	void Update ()
	{
		float playerPositionZ = player.transform.position.z;
		
		if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
		  playerPositionZ = player.RiderRagdoll.body.transform.position.z;
		
		// Positive means the player is past the hazard in z: a player at 500 and a hazard at 290
		// give 210, which is over 200, so the hazard is reset.
		float distance = playerPositionZ - transform.position.z;
		
		if (distance > 200.0f)
		{
			Setup();
			return;
		}
	}

	private bool reserved = false;

	public bool IsReserved()
	{
		return reserved;
	}

	public void Reserve()
	{
		reserved = true;
	}

	private MeshRenderer mainRenderer;

	public Renderer MainRenderer() {
		// The field is filled on the first call with the renderer already on the object.
		if (mainRenderer == null)
			mainRenderer = gameObject.GetComponent<MeshRenderer>();
		return mainRenderer;
	}
	
	void OnDestroy() {
		Destroy(this.gameObject);
	}
}
