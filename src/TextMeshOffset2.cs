/*
 * Each LateUpdate, and in the editor as well, places this object at the right edge of the parent
 * text's renderer bounds, centred vertically, plus an offset turned into the parent's axes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshOffset2 : MonoBehaviour {
	public CCText parent;
	public Vector3 offset;
	public bool immediately;
	
	void Start() {
		if (immediately) Offset();
	}

	void LateUpdate() {
		Offset();
	}

	void Offset() {
		if (parent == null) {
			return;
		}
		Vector3 newPos = new Vector3(parent.renderer.bounds.max.x, parent.renderer.bounds.center.y, parent.renderer.bounds.center.z) + parent.transform.TransformDirection(offset);
		if (transform.position != newPos) transform.position = newPos;
	}
}
