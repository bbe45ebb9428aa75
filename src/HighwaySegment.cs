/*
 * Represents one pooled highway piece that Highway shows and hides. Show and Hide set the visible
 * flag, the spawner's isactive flag and the GameObject's active state together. Each Show rebuilds
 * the roadside signs at random spacing up to the end transform's z and randomly toggles the
 * overpass sign and lane.
 */
using UnityEngine;
using System.Linq;

public class HighwaySegment : MonoBehaviour
{
	public HighwaySegmentType type;
	
	public Transform end;
	public Spawner spawner;
	public GameObject overpassSign;
	public GameObject overpassLane;
	
	public Transform signsTransform;
	public GameObject[] roadsideSignPrefabs;
	public float signsYOffset;
	
	public RoadPath leftLanePath;
	public RoadPath rightLanePath;
	
	bool visible;
	Highway highway;
	
	public bool Visible {
		get { return visible; }
	}
	
	public Highway Highway {
		get { return highway; }
		set { highway = value; }
	}
	
	void Awake ()
	{
		// pre-shaded all the road objects if on low quality settings
		if ( QualitySettings.GetQualityLevel() == 0 || QualitySettings.GetQualityLevel() == 1 ) // "Fastest"
		{
			Transform[] roads = (from c in GetComponentsInChildren<Transform>() where c.gameObject.tag == "Road" select c).ToArray();
			foreach(Transform trans in roads)
			{
				trans.renderer.material.shader = Shader.Find("BAG/Unlit Detail");
			}
		}
		
		// Pool copies start hidden, so Highway.Show decides which one appears first.
		Hide();
	}
	
	public void Show()
	{
		visible = true;
		spawner.isactive = true;
		gameObject.SetActive(true);
		
		// Signs from an earlier Show are cleared, so reuse does not pile them up.
		foreach(Transform child in signsTransform)
		{
			Destroy(child.gameObject);
		}
		
		// The first sign lands 0 to 150 units past the segment origin and later ones 300 to 500
		// apart; for example, origin z 0 and end z 1000 give two to four signs.
		float signZ = transform.position.z + Random.Range(0f, 150f);
		int previousSignIndex = -1;
		while(signZ < end.position.z)
		{
			int index = Random.Range(0, roadsideSignPrefabs.Length);
			// Rerolls so neighbouring signs never share a prefab, unless only one prefab exists.
			while(previousSignIndex == index && roadsideSignPrefabs.Length > 1)
			{
				index = Random.Range(0, roadsideSignPrefabs.Length);
			}
			previousSignIndex = index;
			
			GameObject g = Instantiate(roadsideSignPrefabs[index]);
			g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y + signsYOffset, signZ);

			g.transform.parent = signsTransform;
			
			signZ += Random.Range(300f,500f);
		}
		
		if ( overpassSign ) {
			// The overpass sign shows with 1-in-2 odds and the overpass lane with 1-in-3.
			Screenx.SetVisibility(overpassSign.transform, Random.Range(0, 2) == 0);
		}
		
		if ( overpassLane ) {
			Screenx.SetVisibility(overpassLane.transform, Random.Range(0, 3) == 0);
		}
	}
	
	public void Hide()
	{
		visible = false;
		spawner.isactive = false;
		gameObject.SetActive(false);
	}
	
	public static float Width()
	{
		return 28f;
	}
	
	public bool IsCurrent()
	{
		return visible && spawner.isactive;
	}
	
	void OnDestroy()
	{
		Destroy(gameObject);
	}
}
