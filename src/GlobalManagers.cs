using UnityEngine;

public class GlobalManagers : MonoBehaviour {
	public GameObject[] globals;
	private static GlobalManagers instance;
	
	void Awake()
	{
		// If an instance already exists... then destroy ourselves!
		if (instance != null && instance != this)
		{
			Destroy (gameObject);
			return;
		}
		
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		for (int i = 0; i < globals.Length; i++)
		{
			if (globals[i] != null)
			{
				GameObject temp = Instantiate(globals[i]);
				DontDestroyOnLoad(temp);
				// Parenting under this persistent object keeps all the clones together with it
				// across scene loads.
				temp.transform.parent = transform;
				
				// If it's created as a clone, remove the clone part
				if (temp.name.Contains("(Clone)"))
				{
					// Drops the last seven characters, the "(Clone)" suffix that Instantiate
					// appends.
					temp.name = temp.name.Remove(temp.name.Length-7);
				}
			}
		}
	}
}
