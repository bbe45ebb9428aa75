/*
 * UIButton that shows itself only while the game asks for a back button, is not paused and is not
 * in EndGame, and hides otherwise; i returns the enabled instance or searches the scene for one.
 */
using UnityEngine;

public class GameBackButton : UIButton
{
	private static GameBackButton s_Instance = null;

	public static GameBackButton i
	{
		get{
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(GameBackButton)) as GameBackButton;

				if(s_Instance == null) {
					Debug.Log("Error: There needs to be exactly one GameBackButton in the scene.");
				}
			}

			return s_Instance;
		}
	}
	
	void OnDisable() {
		s_Instance = null;
	}
	
	void OnEnable() {
		s_Instance = this;
	}

  void Update ()
  {
    bool visible = GameManager.i.ShouldShowBackButton && !GameManager.i.Paused && GameManager.i.GameState != GameState.EndGame;

    if (visible && !this.Visible)
      this.Show ();
    else if (!visible && this.Visible)
      this.Hide (true);
  }

}
