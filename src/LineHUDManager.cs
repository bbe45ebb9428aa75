/*
 * Animates up to five HUD text lines in an immediate-mode GUI scaled to a 320-unit screen height.
 * ShowLine stores text in a slot and restarts a sequence that slides and fades the five slots in
 * one after another, holds them for five seconds, then slides and fades them out the same way.
 * Only slot 0 is drawn, right-aligned and shifted by its offset.
 */
using UnityEngine;
using System.Collections;

public class LineHUDManager : MonoBehaviour {
	public Font font;
	public Color fontColor;
	private GUIStyle textStyle;
	
	float[] lineOffsets = new float[5];
	float[] lineOpacities = new float[5];
	string[] scoreLines = new string[5];
	
	private static LineHUDManager s_Instance = null;
	public static LineHUDManager instance {
	    get {
	        if (s_Instance == null) {
	            s_Instance = FindObjectOfType(typeof(LineHUDManager)) as LineHUDManager;
	            if (s_Instance == null)
	                Debug.Log("Error: There needs to be exactly one LineHUDManager in the scene.");
	        }
	        return s_Instance;
	    }
	}
	
	void OnDisable()
	{
		s_Instance = null;
	}
	
	void OnEnable()
	{
		s_Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		textStyle = new GUIStyle();
		textStyle.font = font;
		textStyle.normal.textColor = fontColor;
		textStyle.alignment = TextAnchor.UpperRight;
	}
	
	public void ShowLine(int index, string line)
	{
		// index must be 0 to 4, or the array write throws.
		scoreLines[index] = line;
		// Stopping by name cancels only the sequence; LineHelper coroutines it has already started
		// keep running and keep writing their slots.
		StopCoroutine("ScoreHelper");
		StartCoroutine("ScoreHelper");
	}

	IEnumerator ScoreHelper()
	{
		for(int i=0; i<5; i++)
		{
			StartCoroutine(LineHelper(i, 0, 1, -100, 0));
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(5);
		
		for(int i=0; i<5; i++)
		{
			StartCoroutine(LineHelper(i, 1, 0, 0, -100));
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator LineHelper(int i, float startOpacity, float endOpacity, float startOffset, float endOffset)
	{
		float timer = 0;
		float length = 1;
		
		while(timer < length)
		{
			lineOpacities[i] = Mathfx.Berp(startOpacity, endOpacity, (timer/length));
			lineOffsets[i] = Mathfx.Berp(startOffset, endOffset, (timer/length));
			// Steps by the fixed timestep on each rendered frame, so a fixed timestep of 0.02
			// makes each slide last 50 frames whatever the frame rate.
			timer += Time.fixedDeltaTime;
			yield return null;
		}
		
		lineOpacities[i] = endOpacity;
		lineOffsets[i] = endOffset;
	}

	void OnGUI()
	{
		float guiScale = Screen.height / 320.0f;
		GUI.matrix = Matrix4x4x.ScaleAtOrigin(Vector3.zero, Vector3.one*guiScale);
		if(lineOpacities[0] > 0.001f || lineOpacities[4] > 0.001f)
		{
			GUI.color = new Color(1, 1, 1, lineOpacities[0]);
			GUI.matrix = Matrix4x4x.ScaleAtOrigin(Vector3.zero, Vector3.one*guiScale) * Matrix4x4x.Translate(Vector3.right*lineOffsets[0]);
			GUI.Label(new Rect(-36, 240, 480, 32), scoreLines[0], textStyle);
			GUI.color = Color.white;
		}

		GUI.matrix = Matrix4x4x.ScaleAtOrigin(Vector3.zero, Vector3.one*guiScale);
	}
}
