/*
 * A score label made of a background, a score text and a spinning ring. Show slides it in along x
 * and activates its parts. Hide either slides it out or deactivates the parts at once. SetScore
 * writes the number, shrinks the text for longer scores and pulses the ring.
 */
using UnityEngine;
using System.Collections;

public class ScoreUI : MonoBehaviour
{
	public GameObject background;
	public Transform spinningText;
	public TextMesh scoreText;

	public Color singleplayerColor;
	public Color multiplayerMainColor;
	public Color multiplayerAltColor;
	public Texture2D[] multiplayerTextures;
	float startScale;
	
	Vector3 textScale;
	
	IEnumerator Start()
	{
		startScale = spinningText.localScale.x;
		
		yield return null;
		yield return null;
		yield return null;
		// SetScore should follow this capture, since before it textScale is zero and a score of 10
		// or more would scale the text to zero.
		textScale = scoreText.transform.localScale;
	}
	
	public void SetColor(Color col)
	{
		background.renderer.material.SetColor("_Color", col);
	}
	
	/// <summary>
	/// Multiplayer marks each player's label with its own picture: 0 for this player, 1 for the
	/// opponent.
	/// </summary>
	public void SetMPTexture(int index)
	{
		background.renderer.material.mainTexture = multiplayerTextures[index];
	}
	
	void Update()
	{
		// The angle grows by 10 degrees per second since level load, so one full turn takes 36
		// seconds.
		spinningText.rotation = Quaternion.Euler(0, 180, Time.timeSinceLevelLoad * 10);
	}
	
	public void SetScore(int score)
	{
		// Scores of 10 to 999 use three quarters of the captured scale and 1000 or more use half;
		// below 10 the current scale is left as it is, so the text stays shrunk after a larger
		// score.
		if (score >= 1000) {
			scoreText.transform.localScale = new Vector3(textScale.x * 0.5f, textScale.y * 0.5f, textScale.z * 0.5f);
		} else if (score >= 100) {
			scoreText.transform.localScale = new Vector3(textScale.x * 0.75f, textScale.y * 0.75f, textScale.z * 0.75f);
		} else if (score >= 10) {
			scoreText.transform.localScale = new Vector3(textScale.x * 0.75f, textScale.y * 0.75f, textScale.z * 0.75f);
		}
	
		scoreText.text = score.ToString();
		// Each call starts another pulse, which runs alongside any pulse still going.
		StartCoroutine(BerpHelper());
	}
	
	public void Reset()
	{
		scoreText.text = "0";
	}
	
	IEnumerator BerpHelper()
	{
		float timer = 0;
		float length = 0.5f;
		
		while(timer < length)
		{
			float scale = Mathfx.Berp(1.5f, 1, (timer/length));
			spinningText.localScale = Vector3.one * scale * startScale;
			timer += Time.deltaTime;
			yield return null;
		}
		
		spinningText.localScale = Vector3.one * startScale;
	}
	
	IEnumerator Animate(float inOffset, float outOffset)
	{
		float timer = 0;
		float length = 0.9f;
		
		Vector3 startPos = transform.position;
		
		while(timer < length)
		{
			transform.position = new Vector3(Mathfx.Berp(startPos.x+inOffset, startPos.x+outOffset, (timer/length)), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.position = new Vector3(startPos.x+outOffset, startPos.y, startPos.z);
	}
	
	public void Show(float offset)
	{
		StartCoroutine(Animate(offset, 0));
		background.SetActiveRecursively(true);
		spinningText.gameObject.SetActiveRecursively(true);
		scoreText.gameObject.SetActiveRecursively(true);
	}
	
	public void ShowRing()
	{
		spinningText.gameObject.SetActiveRecursively(true);
	}
	
	public void Hide(bool hideImmediately, float offset)
	{
		if (!hideImmediately)
		{
			// Slides out only; the parts stay active.
			StartCoroutine(Animate(0, offset));
		}
		else
		{
			background.SetActiveRecursively(false);
			spinningText.gameObject.SetActiveRecursively(false);
			scoreText.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void HideRing()
	{
		spinningText.gameObject.SetActiveRecursively(false);
	}
}
