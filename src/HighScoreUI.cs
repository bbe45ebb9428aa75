/*
 * Shows a panel with the best local score for the current game type and the character icon stored
 * with that score. Show slides the panel in along local x from an offset of 2, and BeatScore
 * slides it out and then hides it. The static i property finds the panel in the scene on first
 * use, and OnEnable and OnDisable keep the cached reference in step with the active instance. If
 * the score table has no entry for the key, Show hides the panel at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighScoreUI : UIScreen
{
	private static HighScoreUI s_Instance = null;
	public static HighScoreUI i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (HighScoreUI)) as HighScoreUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one HighScoreUI in the scene.");
			}
			return s_Instance;
		}
	}
	
	public Renderer pictureRenderer;
	public CCText text;
	
	public int record;
	
	Vector3 startPos;

	public override void OnDisable()
	{
		s_Instance = null;
	}
	
	public override void OnEnable()
	{
		s_Instance = this;
	}
	
	public override void Awake()
	{
		base.Awake();
		
		startPos = transform.localPosition;
	}
	
	public override void Show()
	{
		base.Show();
		
		transform.localPosition = startPos;
		StartCoroutine(Animate(2));
		
		// The score table key depends on the game type, and any type other than Arcade uses the
		// fugitive key.
		string id = (GameManager.i.GameType == GameType.Arcade) ? "CLOSE_CALLS" : "CLOSE_CALLS_FUGITIVE";
		
		if ( LocalHighScoreManager.i.LocalScoresDict.ContainsKey(id) && LocalHighScoreManager.i.LocalScoresDict[id].Count >= 1 ) 
		{
			LocalScore my = LocalHighScoreManager.i.LocalScoresDict[id][0];
			record = my.score;
			
			text.Text = my.score.ToString();
			
			// Metadata holds the character id as text, and null or empty metadata falls back to id
			// 1000.
			int charId = (my.metadata != null && my.metadata != string.Empty ? int.Parse(my.metadata) : 1000);
			Texture2D tex = CharacterManager.i.IconTexture(charId);
			pictureRenderer.material.mainTexture = tex;
		}
		else
		{
			Hide();
		}
	}
	
	IEnumerator Animate( float inOffset )
	{
		float timer = 0;
		float length = 0.9f;
		while(timer < length)
		{
			transform.localPosition = new Vector3(Mathfx.Berp(startPos.x + inOffset, startPos.x, timer/length), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = startPos;
    }
	
	public override void Hide()
	{
		base.Hide();
	}
	public void BeatScore()
	{
		// Only a visible panel animates out, so calling this while hidden does nothing.
		if ( !Visible ) { return; }
		
		StartCoroutine(AnimateOut(2f));
	}
	
	IEnumerator AnimateOut( float outOffset )
    {
		float timer = 0;
		float length = 0.9f;
		while(timer < length)
		{
			transform.localPosition = new Vector3(Mathfx.Berp(startPos.x, startPos.x + outOffset, timer/length), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		Hide();
    }
}
