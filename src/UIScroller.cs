/*
 * Drags mainObject within clamped ranges around its starting local position, keeps it moving with
 * momentum after release, and can spring it back from the edges. OnDrag receives gestures from the
 * DragRecognizer added in Awake and moves the object directly while the finger moves. Update eases
 * a velocity toward the drag speed and, once the finger lifts, moves the object by that velocity.
 * Show and Hide switch the whole mechanism on and off.
 */
using UnityEngine;

public class UIScroller : MonoBehaviour
{
	public GameObject mainObject;
	
	protected bool visible;
	
	private bool dragging;
	
	private DragRecognizer dragRecognizer;
	private FingerGestures.Finger draggingFinger;
	private DragGesture dragGesture;
	
	private Vector3 startPos;
	
	private Camera uiCamera;
	
	/// <summary>
	/// These are offsets from startPos; a range of (0, 0) locks that axis and turns off its
	/// spring-back.
	/// </summary>
	public Rangef scrollXRange = new Rangef(0.0f, 0.0f);
	public Rangef scrollYRange = new Rangef(0.0f, 0.0f);
	
	public float dragAcceleration = 40.0f;
	public float dragDeceleration = 10.0f;
	public float sensitivity = 8.0f;
	public float springBackVelocity;
	
	private Vector2 velocity = Vector2.zero;
	
	private Collider inputBlocker;
	
	private float acceleration;
	
	public bool Visible { get { return visible; } }
	
	void Awake()
	{
		startPos = mainObject.transform.localPosition;
		
		uiCamera = GameObject.FindWithTag("UICamera").camera;
		inputBlocker = GameCamera.i.inputBlocker;
		
		dragRecognizer = gameObject.AddComponent<DragRecognizer>();
		dragRecognizer.enabled = false;
		
		mainObject.collider.enabled = false;
		
		Hide();
	}
    
	void OnDrag(DragGesture gesture)
	{
		if(gesture.Phase == ContinuousGesturePhase.Started)
		{
			Ray touchRay = uiCamera.ScreenPointToRay(gesture.Fingers[0].Position);
			
			RaycastHit hitDetails;
			LayerMask layerMask = 1 << mainObject.layer;
			
			// This is the collider that an open Dialog enables, so drags that begin while a dialog
			// is showing are ignored.
			if(inputBlocker.enabled)
			{
				return;
			}
			
			if(!mainObject.collider.Raycast(touchRay, out hitDetails, float.PositiveInfinity))
			{
				return;
			}
		}
		
		if(gesture.Phase == ContinuousGesturePhase.Started)
		{
			dragging = true;
			draggingFinger = gesture.Fingers[0];
			
			dragGesture = gesture;
		}
		else if(dragging)
		{
			if(gesture.Phase == ContinuousGesturePhase.Updated)
			{
				Vector3 lastPos = WorldPointFor2D(draggingFinger.PreviousPosition);
				Vector3 pos = WorldPointFor2D(draggingFinger.Position);
				
				// WorldPointFor2D returns Vector3.zero when its ray misses the collider, so a
				// finger off the object skips the move for that frame.
				if(pos != Vector3.zero && lastPos != Vector3.zero)
				{
					Move(pos - lastPos);
				}
			}
			else
			{
				dragging = false;
			}
		}
	}
	
	public void Show()
	{
		mainObject.transform.localPosition = startPos;
		
		dragRecognizer.enabled = true;
		mainObject.collider.enabled = true;
		
		visible = true;
		
		SetVelocity(0.0f, 0.0f);
	}
	
	public void Hide()
	{
		dragRecognizer.enabled = false;
		mainObject.collider.enabled = false;
		
		visible = false;
		
		SetVelocity(0.0f, 0.0f);
	}
	
	void Move(Vector3 offset)
	{
		Vector3 newPosition = mainObject.transform.localPosition;
		newPosition += offset;
		
		// For example, with startPos.x 0 and scrollXRange (-3, 0), an x of -4 is clamped to -3.
		// The z value is pinned to startPos.z.
		newPosition.x = Mathf.Clamp(newPosition.x, startPos.x + scrollXRange.min, startPos.x + scrollXRange.max);
		newPosition.y = Mathf.Clamp(newPosition.y, startPos.y + scrollYRange.min, startPos.y + scrollYRange.max);
		newPosition.z = startPos.z;
		
		mainObject.transform.localPosition = newPosition;
	}
	
	void Update()
	{
		if(!dragRecognizer.enabled)
		{
			return;
		}
		
		Vector2 targetVelocity = Vector2.zero;
		
		acceleration = dragDeceleration;
		
		if(dragging)
		{
			// While dragging, Update does not move the object; it only builds velocity from the
			// finger's motion, so releasing carries that momentum on.
			targetVelocity = sensitivity*dragGesture.DeltaMove;
			
			acceleration = dragAcceleration;
		}		
		
        // With deltaTime 0.02 and dragDeceleration 10, t is 0.2, so a coasting velocity keeps 80%
        // of itself each frame.
        velocity = Vector2.Lerp(velocity, targetVelocity, Time.deltaTime * acceleration);
		
		Vector2 offset = Time.deltaTime * velocity;
	
		if(!dragging)
		{
			Move(offset.x * Vector3.right + offset.y * Vector3.up);
		}
		
		if(!dragging && springBackVelocity > 0.0f)
		{
			float range = 0.2f;
			
			if(scrollXRange.min != 0.0f || scrollXRange.max != 0.0f)
			{
				// Within 0.01 of an edge and still moving outward, the velocity is replaced by
				// springBackVelocity pointing inward, with the other axis zeroed.
				if(mainObject.transform.localPosition.x < (startPos.x + scrollXRange.min + 0.01f) && velocity.x < 0.0f)
				{
					SetVelocity(springBackVelocity, 0.0f);
				}
				else if(mainObject.transform.localPosition.x > (startPos.x + scrollXRange.max - 0.01f) && velocity.x > 0.0f)
				{
					SetVelocity(-springBackVelocity, 0.0f);
				}
			}
			
			if(scrollYRange.min != 0.0f || scrollYRange.max != 0.0f)
			{
				if(mainObject.transform.localPosition.y < (startPos.y + scrollYRange.min + 0.01f) && velocity.y < 0.0f)
				{
					SetVelocity(0.0f, springBackVelocity);
				}
				else if(mainObject.transform.localPosition.y > (startPos.y + scrollYRange.max - 0.01f) && velocity.y > 0.0f)
				{
					SetVelocity(0.0f, -springBackVelocity);
				}
			}
		}
	}
	
	public void SetVelocity(float x, float y)
	{
		velocity = new Vector3(x, y, 0.0f);
	}
	
	Vector3 WorldPointFor2D(Vector2 pos)
	{
		Ray touchRay = uiCamera.ScreenPointToRay(pos);
		
		RaycastHit hitDetails;
		LayerMask layerMask = 1 << mainObject.layer;
		
		if(mainObject.collider.Raycast(touchRay, out hitDetails, float.PositiveInfinity))
		{
			// Get the point
			
			return hitDetails.point;
		}
		
		return Vector3.zero;
	}
}
