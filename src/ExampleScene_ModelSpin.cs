/*
 * Spins the object from single-touch drags on its own collider, which is found by raycasting from
 * Input.mousePosition each frame: finger movement sets the rotation speeds, which are applied
 * around world axes and damped by 0.95 per frame until nearly still.
 */
using UnityEngine;

public class ExampleScene_ModelSpin : MonoBehaviour {

	public float rotationRate = 0.2f;
	private Vector2 lastTouchPos;
	private int staticTouchCount;
	private float rotationSpeedX = 0;
	private float rotationSpeedY = 0;
	private bool touchSpinActive = false;
	private float rotationDampening = 0.95f;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		runTouches();
	}
	
	private int counter = 0;
	
	void runTouches() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit)) {
			if (hit.collider == this.gameObject.collider && Input.touchCount == 1) { 									// Collider of this GameObject
				Touch touch = Input.touches[0];
				touchSpinActive = true;
				if(touch.phase == TouchPhase.Moved) {
					staticTouchCount = 0;
					// Speed is the drag since the last frame in pixels times rotationRate: a
					// 30-pixel move to the right with rate 0.2 yaws 6 degrees per frame.
					rotationSpeedX = (touch.position.x - lastTouchPos.x)*rotationRate;
					rotationSpeedY = (touch.position.y - lastTouchPos.y)*rotationRate;
					lastTouchPos.x = touch.position.x;
					lastTouchPos.y = touch.position.y;
				} else if (touch.phase == TouchPhase.Began) {
					lastTouchPos.x = touch.position.x;
					lastTouchPos.y = touch.position.y;						
				} else if (touch.phase == TouchPhase.Stationary) {
					staticTouchCount++;
					if (staticTouchCount > 1) {
						touchSpinActive = false;
					}
				} else if (touch.phase == TouchPhase.Ended) {
					// Lifting straight after a move leaves the count at 0, so the spin coasts on;
					// pausing first stops it.
					if (staticTouchCount > 0) {
						staticTouchCount = 0;
						touchSpinActive = false;
					}
				}
			}
		}

		// Handle new movements

		if(touchSpinActive) {
			transform.Rotate(-rotationSpeedY, rotationSpeedX, 0, Space.World);
			rotationSpeedX *= rotationDampening;
			rotationSpeedY *= rotationDampening;
			// Stops once both speeds are under about 0.22 in size; a speed of 6 decays below that
			// in about 65 frames.
			if(rotationSpeedX*rotationSpeedX < 0.05 && rotationSpeedY*rotationSpeedY < 0.05) {
				touchSpinActive = false;
			}
		}
	}
	
	void runMouse() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			if(hit.collider == this.gameObject.collider && Input.GetMouseButton(0)) {			// Collider of this GameObject
				Debug.Log ("HIT"+counter);
				counter = counter + 1;
				transform.Rotate(Input.GetAxis("Mouse X")*500*Time.deltaTime, Input.GetAxis("Mouse Y")*500*Time.deltaTime,0,Space.Self);
			}
		}		
	}
}
