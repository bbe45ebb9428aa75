/*
 * Captures a half-resolution still from a set of cameras, limited to chosen layers, and later
 * shows it on the end-game screen. Start sizes one RenderTexture and one Texture2D that every
 * capture reuses. TakeScreenshot renders each camera into the RenderTexture and copies the pixels
 * into the texture in the same frame. The GPU upload and the hand-off to EndGameScreen wait in
 * ApplyPixelsHelper until GameManager reports the game inactive. An optional white flash is drawn
 * in OnGUI, and Reset clears the taken and processed flags and cancels a pending timed capture.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Globalization;

public class ScreenshotManager : SingletonScript<ScreenshotManager>
{
	public Texture2D whiteTexture;
	public Camera[] screenshotCameras;
	public LayerMask cullingMask;
	public AudioCrumb screenshotCrumb;

	/// <summary>
	/// Created in Start and reused by every capture. Neither exists when the object destroyed
	/// itself for multiplayer.
	/// </summary>
	RenderTexture renderTexture;
	Texture2D texture;
	int originalCameraMask;
	/// <summary>
	/// True only inside the synchronous body of TakeScreenshot. WhiteFlashHelper waits on it so the
	/// flash starts after the capture.
	/// </summary>
	bool takingScreenshot;
	bool screenshotTaken;
	bool processedScreenshot;
	/// <summary>
	/// Alpha of the full-screen white flash. It falls from 1 to 0 over 0.3 s, and OnGUI draws
	/// nothing at 0.01 or below.
	/// </summary>
	float whiteOverlay;

	public bool ScreenshotTaken { get { return screenshotTaken; } }
	public bool ProcessedScreenshot { get { return processedScreenshot; } }

	void Start()
	{
		if (GameManager.i.MultiplayerGame)
		{
			// In multiplayer the manager removes itself before any buffers are allocated.
			Destroy(gameObject);
			return;
		}

		int width = Screen.width;
		int height = Screen.height;

		if (DeviceManager.i.IsiPad())
		{
			width = 1024;
			height = 768;
		}

		// Captures at half size. For example, a 1920x1080 screen gives 960x540, and an iPad is
		// forced to 1024x768 and gives 512x384.
		width /= 2;
		height /= 2;

		renderTexture = new RenderTexture(width, height, 24);
		texture = new Texture2D(width, height, TextureFormat.ARGB32, false);

		renderTexture.Create();
	}

	void OnDestroy()
	{
		if (renderTexture)
			renderTexture.Release();
	}

	public void TakeScreenshotInSeconds(float time)
	{
		// Started by name so that Reset can cancel it with StopCoroutine("ScreenshotHelper").
		StartCoroutine("ScreenshotHelper", time);
	}

	IEnumerator ScreenshotHelper(float timeUntilScreenshot)
	{
		yield return new WaitForSeconds(timeUntilScreenshot);

		// Skips the capture if the game ended during the wait.
		if (!GameManager.i.GameActive)
			yield break;

		TakeScreenshot(true);
	}

	public void TakeScreenshot(bool silently = true)
	{
		if (!silently)
		{
			screenshotCrumb.Play();
			// The helper yields while takingScreenshot is true, so the fade begins only after the
			// capture below finishes.
			StartCoroutine(WhiteFlashHelper());
		}

		takingScreenshot = true;

		foreach (Camera camera in screenshotCameras)
		{
			LayerMask previousCullingMask = camera.cullingMask;

			// Renders only layers in both the camera's own mask and the configured mask. The
			// camera's mask is restored right after.
			camera.cullingMask = previousCullingMask & cullingMask;
			camera.targetTexture = renderTexture;
			camera.Render();
			// Clearing the target sends the camera back to the screen for normal frames.
			camera.targetTexture = null;
			camera.cullingMask = previousCullingMask;
		}

		// ReadPixels reads from the active RenderTexture, so it must be set before the read and
		// cleared after.
		RenderTexture.active = renderTexture;
		texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0, false);
		RenderTexture.active = null;
		renderTexture.DiscardContents();

		takingScreenshot = false;
		screenshotTaken = true;

		Debugx.Log("screenshot taken");

		// ReadPixels only fills the CPU copy, and Apply is deferred until the game is no longer
		// active.
		StartCoroutine(ApplyPixelsHelper());
	}

	IEnumerator ApplyPixelsHelper()
	{
		while (GameManager.i.GameActive)
		{
			yield return null;
		}

		texture.Apply();

		EndGameScreen.i.screenshotRenderer.sharedMaterial.mainTexture = texture;
		processedScreenshot = true;

		Debugx.Log("screenshot processed");
	}

	void SavePhotoButtonPressed()
	{
		byte[] bytes = texture.EncodeToPNG();
		string path = Application.persistentDataPath + "/crashphoto.png";
		var culture = CultureInfo.CreateSpecificCulture("en-US");
		var format = culture.DateTimeFormat;

		format.DateSeparator = "-";
		format.ShortDatePattern = "yyyy/MM/dd";

		// The "d" format with ShortDatePattern "yyyy/MM/dd" and a "-" separator names the file
		// crashphoto yyyy-MM-dd.png. A second save on the same day overwrites the first.
		path = Application.persistentDataPath + "/crashphoto " + System.DateTime.Now.ToString ("d", format) + ".png";
		File.WriteAllBytes(path, bytes);
		VOManager.i.Play(VOManager.Type.CloseCall);

		GameObject.Find ("Save Photo Button").SetActive(false);
	}

	public void Reset()
	{
		StopCoroutine("ScreenshotHelper");
		screenshotTaken = false;
		processedScreenshot = false;
	}

	IEnumerator WhiteFlashHelper()
	{
		float timer = 0;
		float length = 0.3f;

		while (takingScreenshot)
		{
			yield return null;
		}

		while (timer < length)
		{
			// For example, at timer 0.15 of 0.3 the overlay alpha is 0.5.
			whiteOverlay = Mathf.Lerp(1, 0, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}

		whiteOverlay = 0;
	}

	void OnGUI()
	{
		if (whiteOverlay > 0.01f)
		{
			GUI.matrix = Matrix4x4.identity;
			GUI.color = new Color(1, 1, 1, whiteOverlay);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteTexture);
		}
	}
}
