/*
 * Turns touch, keyboard, joypad and controller input into motorcycle commands each frame while the
 * game is active. In Arcade and Fugitive, unless crashing, the left half of the screen taunts and
 * the right half boosts. In ArcadeMultiplayer the same halves brake and accelerate. Tilt steering
 * runs for every game type.
 */
using UnityEngine;

public class MotorcycleInput : MonoBehaviour {

	public Motorcycle motorcycle;
	
	float turnValue;
	
	void Update () {
		
		if ( !GameManager.i.GameActive )
		{ return; }
		
		GameType gameType = GameManager.i.GameType;
		GameState gameState = GameManager.i.GameState;
		switch(gameType)
		{
		case(GameType.Arcade):
		case(GameType.Fugitive):
		{
			// Boost, and the multiplayer brake and accelerate flags, are reset every frame, so
			// they stay true only while input is held.
			motorcycle.isBoosting = false;

			if (gameState != GameState.Crashing){
				// Because && binds tighter than ||, a touch needs both the half-screen check and
				// the 80% height check, while any listed key or button alone is enough.
				if (Inputx.InputDown() && Inputx.InputPosition().x < Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * .8f || 
					Input.GetKey(KeyCode.Q) || JoypadManager.ButtonDown(0) || Controller.i.GetButton("A")  || Controller.i.GetButton("X")
				)
					{
						int rndval = UnityEngine.Random.Range(0, 3);
						 
						// With the third-person camera the taunt is always 1, not a random 0 to 2.
						if (GameCamera.i.CameraType == CameraType.Third) 
							rndval = 1;
						
						motorcycle.Taunt(rndval);
				}
				
				if (Inputx.InputDown() && Inputx.InputPosition().x > Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * 0.8f || 
						Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space) || JoypadManager.ButtonDown(1) || Controller.i.GetButton("B")  || Controller.i.GetButton("A")
					)
				{
					motorcycle.isBoosting = true;
				}
			}
			break;
		}
		case(GameType.ArcadeMultiplayer):
		{
			motorcycle.isBraking = false;
			motorcycle.isAccelerating = false;
			if (Inputx.InputDown() && Inputx.InputPosition().x < Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * 0.8f || 
					Input.GetKey(KeyCode.Q) || Controller.i.GetButton("A")  || JoypadManager.ButtonDown(0) || Controller.i.GetButton("X")
					)
				{
					motorcycle.isBraking = true;
				}
				
				if (Inputx.InputDown() && Inputx.InputPosition().x > Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * 0.8f || 
						Input.GetKey(KeyCode.E) || Controller.i.GetButton("B")  || JoypadManager.ButtonDown(1) || Controller.i.GetButton("A")
				){
					motorcycle.isAccelerating = true;
				}
			break;
		}
		
		}
		
		// Tilt is scaled by 1.3 on iPad and 1.1 elsewhere, then eased with a 0.75 lerp; for
		// example, from 0 with tilt 0.5 on iPad the turn value becomes 0.4875.
		float accelMultiplier = DeviceManager.i.IsiPad() ? 1.3f : 1.1f;
		turnValue = Mathf.Lerp(turnValue, Input.acceleration.x*accelMultiplier, 0.75f);
		motorcycle.Turn(turnValue);
	}
}
