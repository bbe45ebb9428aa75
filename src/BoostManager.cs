using UnityEngine;

/// <summary>
/// Boost tanks owned and the fill of the one in use. Boosts counts every tank, the one in use
/// included; CurrentBoostTankAmount (0 to 1) is how full that one is, the others being full. With
/// no boosts there is no tank to show. Boosting drains the tank in use and moves on to the next;
/// close calls fill it and, once it overflows, add a tank. Kept in PlayerPrefs: a ride's changes
/// when it ends (SaveBoost), purchases at once.
/// </summary>
public class BoostManager : SingletonScript<BoostManager>
{
	// Seconds of boost in one full tank.
	public float tankSeconds = 3.0f;
	// Part of a tank earned by one close call.
	public float earnedPerCloseCall = 0.1f;
	// Tanks a new player starts with.
	public int startingBoosts = 3;

	int boosts;
	public int Boosts { get { return boosts; } }

	float tank;
	public float CurrentBoostTankAmount { get { return boosts > 0 ? tank : 0.0f; } }

	void Awake()
	{
		boosts = PlayerPrefs.GetInt("Boosts", startingBoosts);
		// The fill is kept in thousandths.
		tank = PlayerPrefs.GetInt("BoostTank", 1000) / 1000.0f;
		if (boosts > 0 && tank <= 0)
			tank = 1.0f;
	}

	public bool IsBoostAvailable()
	{
		return boosts > 0;
	}

	// Called every physics step while boosting.
	public void UseBoost()
	{
		if (boosts <= 0) return;

		tank -= Time.deltaTime / tankSeconds;
		if (tank <= 0)
		{
			boosts--;
			tank = boosts > 0 ? 1.0f : 0.0f;
		}
	}

	// Called for each close call made while not boosting.
	public void EarnBoost()
	{
		if (boosts == 0)
		{
			boosts = 1;
			tank = 0;
		}

		tank += earnedPerCloseCall;
		if (tank > 1.0f)
		{
			boosts++;
			tank -= 1.0f;
		}
	}

	// Adds full tanks. A reward (the free video) says so in a dialog; a bought pack has its own
	// effects in the store.
	public void PurchaseBoosts(int count, bool reward)
	{
		if (boosts == 0)
			tank = 1.0f;
		boosts += count;
		SaveBoost();

		if (reward)
		{
			Dialog dialog = DialogManager.ShowOneButtonDialog("Boost Reward", "Here's " + count.ToString("n0") + " boosts for your video break.", "Continue");
			dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		}
	}

	void CloseDialogEvent(Dialog dialog)
	{
		dialog.Close();
	}

	public void SaveBoost()
	{
		PlayerPrefs.SetInt("Boosts", boosts);
		PlayerPrefs.SetInt("BoostTank", Mathf.RoundToInt(tank * 1000));
		PlayerPrefs.Save();
	}
}
